/*
 * Changes one named aspect of a dimension item (color, offset, angle, text or visibility) as an
 * undoable step. Execute saves the current value before applying the new one. Unexecute restores
 * the saved value and stores the value it replaces in the new-value field, so a redo reapplies it.
 * A string selects the aspect, and the description reports the aspect with both values.
 */
using System;
using System.Linq;

namespace GALRERIO.Cad.Commands
{
    using GALRERIO.Cad.CoreLib;
    using BELTETRA.OCDotNet;
    using CCUtils;
    using Translator;

    public class LengthDimensionCommand : BaseCommand
    {
        /// <summary>
        /// aspectName must match one of the case labels exactly. Any other name makes Execute do
        /// nothing yet still return true, so an empty step lands on the undo stack.
        /// </summary>
        public LengthDimensionCommand(CommandManager manager, DimensionItem dimension, string aspectName, object newValue)
            : base(manager)
        {
            _aspectName = aspectName;
            _newValue = newValue;
            _target = dimension;
        }


        public override bool Execute()
        {
            switch (_aspectName)
            {
                case "Color":
                    _oldValue = _target.Color;
                    // Accepts either a System.Drawing.Color or an OCQuantity_NameOfColor, which
                    // OCColors.GetColor converts; any other type throws InvalidCastException.
                    _target.Color = _newValue is System.Drawing.Color ? (System.Drawing.Color)_newValue : OCColors.GetColor((OCQuantity_NameOfColor)_newValue);
                    break;
                case "Offset":
                    _oldValue = _target.Offset;
                    // This is an unboxing cast, so newValue must be a boxed double: a boxed int
                    // such as 5 throws instead of becoming 5.0.
                    _target.Offset = (double)_newValue;
                    break;
                case "Angle":
                    _oldValue = _target.Angle;
                    _target.Angle = (double)_newValue;
                    break;
                case "Text":
                    _oldValue = _target.Text;
                    // The as cast turns a non-string value into null text instead of throwing.
                    _target.Text = _newValue as string;
                    break;
                case "Visible":
                    _oldValue = _target.Visible ;
                    // newValue must be a boxed bool.
                    _target.Visible = (bool)_newValue ;
                    break;
            }
            return true;
        }

        public override void Unexecute()
        {
            switch(_aspectName)
            {
                case "Color": 
                    // After undo, _newValue for Color holds a System.Drawing.Color. Execute
                    // accepts either that or an OC color name, so redo applies it directly.
                    _newValue =  _target.Color; 
                    _target.Color = (System.Drawing.Color)_oldValue; break;
                case "Offset": 
                    // The live value is read into _newValue before restoring, so on redo Execute
                    // applies the undone value and saves the restored one again as _oldValue.
                    _newValue =  _target.Offset; 
                    _target.Offset = (double)_oldValue;  break;
                case "Angle":
                    _newValue = _target.Angle;
                    _target.Angle = (double) _oldValue;  break;
                case "Text": 
                    _newValue =  _target.Text; 
                    _target.Text = _oldValue as string;  break;
                case "Visible":
                    _newValue = _target.Visible;
                    _target.Visible = (bool)_oldValue; break;
            }
        }

        public override string Description
        {
            get
            {
                // Before Execute has run, _oldValue is null and appears as an empty string in the
                // message.
                return TR.Translate(String.Format("Dimension {0} Changed from {1} to {2}", _aspectName, _oldValue, _newValue));
            }
        }
        /// <summary>
        /// Holds the value to apply next; undo overwrites it with the value it replaces.
        /// </summary>
        private object _newValue;
        private object _oldValue;
        private string _aspectName;
        private DimensionItem _target;
    }
}
