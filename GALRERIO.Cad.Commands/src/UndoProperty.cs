/*
 * Holds one value whose changes go through a CommandManager, so that setting Value becomes an
 * undoable step. Setting Value to a different value creates a private PropertyCommand that swaps
 * the stored value with its own; execute, undo and redo all repeat that swap and call the change
 * handler with the property name. Without a manager, the value is set directly and no handler is
 * called. SetValue writes the value with neither history nor notification.
 */
using System;

namespace GALRERIO.Cad.Commands
{
    public class UndoProperty<T>
    {
        private T currentValue;
        /// <summary>
        /// A nested generic with its own parameter; it is only created as PropertyCommand&lt;T&gt;,
        /// so PT is T, and it can reach the outer instance's private fields.
        /// </summary>
        private class PropertyCommand<PT> : BaseCommand 
        {
            private UndoProperty<PT> parent;
            private PT newValue;
            public PropertyCommand(CommandManager manager,PT newValue, UndoProperty<PT> parent):base(manager)
            {
                this.newValue = newValue;
                this.parent = parent;
            }
                

            /// <summary>
            /// One swap serves both directions: with current 3 and the command holding 5, execute
            /// makes current 5 and stores 3, and undo makes current 3 and stores 5 again.
            /// </summary>
            private void SwapValues()
            {
                PT oldValue = parent.currentValue;
                parent.currentValue = newValue;
                newValue = oldValue;
                // The handler runs after the value has already changed.
                parent.RaisePropChangeEvent(); 
            }

            public override bool Execute()
            {
                SwapValues();
                return true;
            }

            public override void Unexecute()
            {
                SwapValues();
               
            }

            public override string Description
            {
                get { return parent.propertyName; }
            }

            public string PropertyName
            {
                get { return parent.propertyName; }
            }
        }

        public UndoProperty(CommandManager manager, string propertyName)
            : this(manager, default(T), propertyName, null)
        {
          
        }

        public UndoProperty(CommandManager manager, string propertyName, PropertyChangedHandler h)
            : this(manager, default(T), propertyName, h)
        {

        }

        public UndoProperty(CommandManager manager, T value, string propertyName, PropertyChangedHandler h)
        {
            currentValue = value;
            // Subscribes the handler's Invoke method; with a null handler there is no
            // notification.
            if (h != null) handler += h.Invoke;
            CommandManager = manager;
            this.propertyName = propertyName;
        }

        /// <summary>
        /// Write-only; it bypasses the history and the handler.
        /// </summary>
        public T SetValue
        {
            set
            {
                currentValue = value;
            }
        }

        private void RaisePropChangeEvent()
        {
            if (handler != null) handler(propertyName);
        }

        public T Value 
        {
            get
            {
                return currentValue;
            }
            set
            {
              
                // Equal values are ignored, so no empty undo steps are recorded. A null value is
                // compared without calling Equals on it, and for a value type the null branch is
                // never taken.
                if (value == null ? currentValue != null : !value.Equals(currentValue))
                {
                    if (CommandManager != null)
                    {
                        var cmd = new PropertyCommand<T>(CommandManager, value, this);
                        // Recorded with undo enabled; the swap, the handler call and the manager's
                        // events all happen inside this call.
                        CommandManager.ExecuteCommand(cmd);
                    }
                    else
                        currentValue = value;
                }
            }
        }

        private string propertyName;
        /// <summary>
        /// Called with the property name only, not with the old or new value.
        /// </summary>
        private event PropertyChangedHandler handler;
        public CommandManager CommandManager{get;set;}
    }
}
