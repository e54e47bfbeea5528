/*
 * Gives CAM panels typed access to their base ModelPanel's Model and ModelView as TubeCamModel and
 * TubeCamModelView.
 */
using System.Windows.Forms;
using System.ComponentModel;

using SOLSAREL.CamViewBase;
using SOLSAREL.Models;

namespace SOLSAREL.CamView
{
    public class TubaCamModelPanel : CamViewBase.ModelPanel
    {
        public TubaCamModelPanel()
        {
        }

        /// <summary>
        /// The getter uses an as-cast, so it returns null when the base Model is not a
        /// TubeCamModel. The attributes keep the property out of designer serialization and the
        /// property grid.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal TubeCamModel TubeCamModel
        {
            get 
            {
                return this.Model as TubeCamModel;
            }
            set
            {
                this.Model = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal TubeCamModelView TubeCamView
        {
            // Also returns null when the base ModelView is not a TubeCamModelView.
            get
            {
                return this.ModelView as TubeCamModelView;
            }
            set
            {
                this.ModelView = value;
            }
        }
    }
}
