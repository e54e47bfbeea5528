/*
 * Property-grid drop-down editor for the bending machine. It collects the edited plate, or plates
 * for a multi-selection, from context.Instance, shows BendingMachineSelectCtrl for them, and
 * disposes the control when the drop-down closes.
 */
using GALRERIO.Cad.CoreLib.KFactor;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace GALRERIO.Cad.CoreLib.Plates
{
    class PlateBendingMachineUITypeEditor : UITypeEditor
    {
        UITypeEditorEditStyle edtirStyle = UITypeEditorEditStyle.DropDown;
        public PlateBendingMachineUITypeEditor() : base()
        { }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return this.edtirStyle;
        }

        public override bool IsDropDownResizable
        {
            get
            {
                return false;
            }
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {

            var edSvc = (IWindowsFormsEditorService)provider.GetService(
                typeof(IWindowsFormsEditorService));

            PlateMaterial material = null;

            GALRERIO.Cad.CoreLib.Plates.Plate[] plates = null;
            if (context.Instance is GALRERIO.Cad.CoreLib.Plates.Plate)
            {
                plates = new GALRERIO.Cad.CoreLib.Plates.Plate[] { context.Instance as GALRERIO.Cad.CoreLib.Plates.Plate };
            }
            else if (context.Instance is ModelItem[])
            {
                plates = TypedModelItemCollection<GALRERIO.Cad.CoreLib.Plates.Plate>.ConvertArray(context.Instance as ModelItem[]);
            }
            // Nothing is shown when the editor service is missing or no plates were found.
            if (edSvc != null && plates!=null && plates.Length > 0)
            {
                BendingMachineSelectCtrl ctrl = new BendingMachineSelectCtrl();

                ctrl.Plates = plates;
                var descriptor = context.PropertyDescriptor;
                edSvc.DropDownControl(ctrl);

                ctrl.Dispose();
            }
            // The returned value is not the chosen table; the choice reaches the plates through
            // the control's selection handler.
            return material;
        }
    }
}
