/*
 * Base for dockable panels that keep their dock state and hidden flag through ResourceManager and
 * follow one project's change events. StoreToResource and LoadFromResource build the same key from
 * the runtime type name, so each subclass has its own entry and all instances of one subclass
 * share it. Setting Project moves four event subscriptions from the old project to the new one and
 * then calls OnProjectChanged. Subclasses react by overriding the virtual hooks, which do nothing
 * here.
 */
using SOLSAREL.Config;
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace SOLSAREL.AppFrameWork
{



    public class AppPanelBase : DockFormBase
    {
        /// <summary>
        /// Each panel owns its own undo/redo history, separate from other panels.
        /// </summary>
        protected CommandManager CommandMgr { get; } = new CommandManager();

        private JD2Project project;

        public JD2ViewManager ViewManager
        {
            get { return viewManager; }
            set
            {
                viewManager = value;
            }
        }

        public void StoreToResource()
        {
            string id = string.Format("AppPanel.{0}",GetType().Name);
            List<string> l = new List<string>();
            // Order matters: index 0 holds the dock state and index 1 the hidden flag, and
            // LoadFromResource reads them back at those positions.
            l.Add(DockState.ToString());
            l.Add(IsHidden.ToString());
            ResourceManager.StoreObject(id, l);
        }

        public bool LoadFromResource()
        {
            string id = string.Format("AppPanel.{0}", GetType().Name);
            List<string> l = ResourceManager.GetTypedObject<List<string>>(id);
            // Returns true whenever an entry exists, even if neither item parses; an item that
            // fails to parse leaves the current value unchanged.
            if (l != null)
            {
                if (l.Count > 0 && System.Enum.TryParse(l[0], out DockState state))
                {
                    DockState = state;
                }
                if (l.Count > 1 && bool.TryParse(l[1], out bool isHidden))
                {
                    IsHidden = isHidden;
                }
                return true;
            }

            return false;
        }

        #region Project

        public JD2Project Project
        {
            get
            {
                return project;
            }
            set
            {
                // Assigning the same project again does nothing, so handlers are not attached
                // twice and OnProjectChanged does not fire.
                if (value != project)
                {
                    // The old project is detached first so it stops calling into this panel once
                    // it is replaced.
                    if (project != null)
                    {
                        project.ChildAdded -= Project_ItemAdded;
                        project.ChildRemoved -= Project_ItemRemoved;
                        project.ChildChanged -= Project_ChildChanged;
                        project.DescendentChanged -= Project_DescendentChanged;
                    }

                    project = value;

                    if (project != null)
                    {
                        project.ChildAdded += Project_ItemAdded;
                        project.ChildRemoved += Project_ItemRemoved;
                        project.ChildChanged += Project_ChildChanged;
                        project.DescendentChanged += Project_DescendentChanged;
                    }
                    OnProjectChanged();
                }
            }
        }

        protected virtual void Project_DescendentChanged(ItemEventArgs e)
        {
            OnDescendentChanged(e);        
        }

        protected virtual void OnDescendentChanged(ItemEventArgs e)
        {
            // Only DescendentAdded and DescendentRemoved are routed; any other event type is
            // ignored here.
            if (e.EventType == "DescendentAdded")
            {
                OnDescendentAdded(e.Subject);
            }
            else if (e.EventType == "DescendentRemoved")
            {
                OnDescendentRemoved(e.Subject);
            }
        }

        protected virtual void OnDescendentRemoved(JD2Node subject)
        {
         
        }

        protected virtual void OnDescendentAdded(JD2Node subject)
        {
         
        }

        protected virtual void OnProjectChanged()
        {
        }

        protected virtual void Project_ChildChanged(ItemEventArgs obj)
        {
           
        }

        protected virtual void Project_ItemRemoved(JD2Model obj)
        {
        }

        protected virtual void Project_ItemAdded(JD2Model obj)
        {
        }
        #endregion Project

        private JD2ViewManager viewManager;
    }

}
