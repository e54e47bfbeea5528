/*
 * Shows the die and bend details of one bend list item in a rich-text panel, with every label
 * passed through the translator. The die section and the bend section are each written only when
 * present, and a missing die gives a warning line instead. All output sits between BeginUpdate and
 * EndUpdate, so the panel is rebuilt in one pass.
 */
using GALRERIO.Cad.CoreLib;
using SOLSAREL.Models;
using GALRERIO.Cad.Utils;
using GALRERIO.Cad.Translator;
using System.Windows.Forms;

namespace VelviZa.Unbending
{
    class PanelBendItem : RichTextInfoControl
    {
        public void UpdateCurrentBendText(BendListItem bendItem)
        {
            // A null item leaves the panel cleared.
            if (bendItem is null)
            {
                Clear();
                return;
            }

            BeginUpdate();
            Clear();
            NameLength = 20;
            Spacer();

            var die = bendItem.BendTool;
            if (die != null)
            {
                Head(TR.Translate("Die info"));
                Prop(TR.Translate("Die name"), die.Name);
                PropLenght(TR.Translate("Achieved CLR"), die.CLR);
                // The profile lines depend on the die's profile shape. Round lists OD and wall,
                // rectangular lists height, width and wall, and any other shape gets only an
                // "Unknown Profile" line.
                if (die.IsRoundProfile())
                {
                    Prop(TR.Translate("Profile type"), "Round");
                    PropLenght(TR.Translate("OD"), die.OD);
                    PropLenght(TR.Translate("Wall"), die.Wall);
                }
                else if (die.IsRectangularProfile())
                {
                    Prop(TR.Translate("Profile type"), "Rectangular");
                    PropLenght(TR.Translate("Height"), die.Height);
                    PropLenght(TR.Translate("Width"), die.Width);
                    PropLenght(TR.Translate("Wall"), die.Wall);
                }
                else
                {
                    Prop(TR.Translate("Unknown Profile"), "");
                }

                Prop(TR.Translate("Material name"), die.MaterialName);
                // The K-factor is derived from the die by KFactorConvert, not read from it.
                Prop(TR.Translate("K-Factor"),
                    KFactorConvert.StretchFactorToKactor(die),
                    3);
                PropLenght(TR.Translate("Lead in"), die.LeadIn);
            }
            else
            {
                PropWarning(TR.Translate("Warning"), TR.Translate("No die tool set"));
            }

            var bend = bendItem.Bend;
            if (bend != null)
            {
                Spacer();
                Head(TR.Translate("Bend info"));
                // BendOrder is shown plus one, so a stored order of 0 reads as 1.
                Prop(TR.Translate("Bend order"), bend.BendParameters.BendOrder + 1.0, 3);
                PropLenght(TR.Translate("Bend radius"), bend.Radius);
                // Angles are converted to degrees with ToDeg before display.
                Prop(TR.Translate("Bend angle"), UnitConversion.ToDeg(bend.GetAngle()), 3);
                Prop(TR.Translate("Tilt angle"), UnitConversion.ToDeg(bend.BendParameters.TiltAngle), 3);
                PropLenght(TR.Translate("Distance from begin"), bend.GetToolPostion());
                // Any location other than End or Center is shown as "From start".
                var loc = TR.Translate("From start");
                if (bend.BendParameters.BendLocation == BendLocation.End)
                    loc = TR.Translate("From end");
                else if (bend.BendParameters.BendLocation == BendLocation.Center)
                    loc = TR.Translate("From center");
                Prop(TR.Translate("Bend location"), loc);
            }
            EndUpdate();
        }
    }
}
