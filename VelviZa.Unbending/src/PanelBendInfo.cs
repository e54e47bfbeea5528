/*
 * Writes a tube summary into a rich-text info panel: the diameter, the wall thickness when known,
 * and the total length from the model, then every key/value pair of the bend group's properties. A
 * null model or group just empties the text.
 */
using GALRERIO.Cad.CoreLib;
using SOLSAREL.Models;
using System.Windows.Forms;

namespace VelviZa.Unbending
{
    class PanelBendInfo : RichTextInfoControl
    {
        public void UpdateText(BendGroup group, BendedTubeModel model)
        {
            if (model is null || group is null)
            {
                Text = string.Empty;
                return;
            }

            BeginUpdate();
            Text = string.Empty;
            Spacer();
            Head("Tube information");

            PropLenght("Diameter", model.GetTubeDiameter());
            // Wall thickness is skipped when the profile carries no profile info.
            if (model.BendedTube.Profile.ProfileInfo != null)
            {
                PropLenght("Wall thickness", model.BendedTube.Profile.ProfileInfo.Thickness);
            }

            PropLenght("Total length", model.TotalLength());
            Spacer();
            Spacer();
            Head("Animation props");
            foreach (var x in group.Properties)
            {
                Prop(x.Key, x.Value);
            }
            Spacer();
            EndUpdate();
        }
    }
}
