/*
 * Base control for panels bound to a CAM model and its model view. The Model setter calls
 * DetachFromModel for the old model and AttachToToModel for the new one, so subclasses hook and
 * unhook model events by overriding those two methods and calling base. The ModelView setter moves
 * the SelectionChanged subscription between selection managers, and the panel also listens to
 * global unit-system changes until it is disposed.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.Units;
using System.ComponentModel;
using System.Windows.Forms;

namespace SOLSAREL.CamViewBase
{
    public class ModelPanel : UserControl
    {
        private CamModelViewBase modelView;
        private IContainer components;
        /// <summary>
        /// Reads through ModelView, so it can be used only while a ModelView is set.
        /// </summary>
        protected SelectionMgr SelectionMgr { get => ModelView.SelectionMgr; }
        public ModelPanel()
        {
            this.InitializeComponent();
            // The static event holds a reference to this panel until Dispose removes the handler.
            GlobalUnitSystem.UnitSystemChanged += OnUnitSystemChanged;
        }

        protected virtual void OnUnitSystemChanged()
        {
            
        }

        private CamModelBase model;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CamModelBase Model
        {
            get => model;

            set
            {
                // Assigning the same model again does nothing, so events are never attached twice.
                if (value != model)
                {
                    if (model != null)
                    {
                        DetachFromModel();
                    }

                    model = value;

                    if(model!=null)
                    {
                        AttachToToModel();
                    }
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CamModelViewBase ModelView
        {
            get => modelView;

            set
            {
                // The old manager must be unhooked before modelView is replaced, because
                // SelectionMgr is read through it.
                if (modelView != null)
                {
                    this.SelectionMgr.SelectionChanged -= SelectionMgr_SelectionChanged;
                    modelView = null;
                }

                modelView = value;

                if (modelView != null)
                {
                    this.SelectionMgr.SelectionChanged += SelectionMgr_SelectionChanged;
                }
            }
        }

        protected virtual void DetachFromModel()
        {
            if (Model != null)
            {
                Model.DescendentChanged -= Model_DescendentChanged;
            }
        }
        protected virtual void AttachToToModel()
        {
            if (Model != null)
            {
                Model.DescendentChanged += Model_DescendentChanged;
            }
        }
        protected virtual void Model_DescendentChanged(ItemEventArgs obj)
        {
        }

        protected void ExecuteCommand(UndoCommand cmd)
        {
            ModelView.ExecuteCommand(cmd);
        }

        protected override void Dispose(bool disposing)
        {
            // The unit-system handler is removed on every Dispose call, whether or not disposing
            // is true.
            GlobalUnitSystem.UnitSystemChanged -= OnUnitSystemChanged;

            if (disposing && (components != null))
            {
                components.Dispose();
                if (modelView != null)
                {
                    this.SelectionMgr.SelectionChanged -= SelectionMgr_SelectionChanged;
                    modelView = null;
                }
            }
            base.Dispose(disposing);
        }

        protected virtual void SelectionMgr_SelectionChanged()
        {

        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }

}
