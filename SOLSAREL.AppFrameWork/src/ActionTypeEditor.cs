using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;

namespace SOLSAREL.AppFrameWork
{
    /// <summary>
    /// ActionTypeEditor speciifics how a UITypeEditorEditStyle is edited.
    /// </summary>
    public class ActionTypeEditor : UITypeEditor
    {
        /// <summary>
        /// Gets the editing style of the Edit method.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal style makes the grid show a button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Edits the specified value using the editor style indicated by GetEditStyle.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [RefreshPropertiesAttribute(RefreshProperties.Repaint)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null)
                return null;

            // Only descriptors built by PropertiesBuilder carry a callback; any other descriptor
            // does nothing.
            var propertyDescriptor = context.PropertyDescriptor as CustomPropertyDescriptor;
            if (propertyDescriptor != null && propertyDescriptor.PropertyInfo.ActionCallback != null)
            {
                propertyDescriptor.PropertyInfo.ActionCallback();
            }


            // The return value is always null whether or not the callback ran.
            return null;



        }



    }
}
