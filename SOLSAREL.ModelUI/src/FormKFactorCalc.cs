/*
 * Dialog that works out a bend's K factor from five measured tube values: tube length, outer
 * diameter, center line radius and the two leg lengths. Any edit clears the result area and
 * disables OK. Pressing Calculate runs UpdateTextField, which checks that every box has a value
 * and then runs Calculate to show the K factor and the 90° bend deduction in green or red. OK is
 * enabled only after a calculation whose K factor lies between 0 and 1, and Result then holds that
 * calculation's values for the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;
using SOLSAREL.Models;


namespace SOLSAREL.ModelUI
{
    public partial class FormKFactorCalc : Form
    {
        /// <summary>
        /// Values handed back through Result after a valid calculation; StretchFactor is the ratio
        /// of the achieved radius to the entered center line radius.
        /// </summary>
        public class CalcResult
        {
            public double AchivedCLR;
            public double StretchFactor;
            public double ClR;
            public double Diameter;
        }

        private CalcResult calcResult = null;
        /// <summary>
        /// Maps each input box to the picture shown when that box gets focus; it is filled in the
        /// constructor.
        /// </summary>
        private Dictionary<Control, Image> images = new Dictionary<Control, Image>();
        public FormKFactorCalc(double? clr = null, double? diameter = null)
        {
            InitializeComponent();
            buttonCancel.Text = TR.Translate("Cancel");
            buttonOK.Text = TR.Translate("OK, take over calculated values.");
            buttonCalculate.Text = TR.Translate("Calculate");

            Text = TR.Translate("Calculate K factor");
            unitTextBoxDiam.LabelText = TR.Translate("Outer diamtere of tube");
            unitTextBoxL2.LabelText = TR.Translate("Length of leg 2");
            unitTextBoxL1.LabelText = TR.Translate("Length of leg 1");
            unitTextBoxCLR.LabelText = TR.Translate("Center Line Radius (CLR)");
            unitTextBoxL.LabelText = TR.Translate("Length of tube");
            unitTextBoxCLR.TextChanged += UnitTextBox_TextChanged;
            unitTextBoxDiam.TextChanged += UnitTextBox_TextChanged;
            unitTextBoxL.TextChanged += UnitTextBox_TextChanged;
            unitTextBoxL1.TextChanged += UnitTextBox_TextChanged;
            unitTextBoxL2.TextChanged += UnitTextBox_TextChanged;
            // Optional values from the caller prefill the radius and diameter boxes, while the
            // other boxes start empty with the NaN value set in InitializeComponent.
            if (clr.HasValue)
            {
                unitTextBoxCLR.Value = clr.Value;
            }
            if (diameter.HasValue)
            {
                unitTextBoxDiam.Value = diameter.Value;
            }

            images.Add(unitTextBoxL, Properties.Resources.length_of_tube);
            images.Add(unitTextBoxDiam, Properties.Resources.length_of_tube);
            images.Add(unitTextBoxL1, Properties.Resources.l1);
            images.Add(unitTextBoxL2, Properties.Resources.l1);
            images.Add(unitTextBoxCLR, Properties.Resources.l1);
            unitTextBoxL.Focus();
            // Clears the output and disables OK, so the dialog never opens with OK already
            // enabled.
            ClearTextFields();

        }

        /// <summary>
        /// Ungültiger text wurde in die Textboxen eingegeben
        /// Löscht die alten Values
        /// </summary>
        private void UnitTextBox_TextChanged()
        {
            ClearTextFields();
        }


        /// <summary>
        /// Stays null until the first calculation whose K factor passes the range check.
        /// </summary>
        public CalcResult Result => calcResult;

        private void unitTextBox_ValueChanged()
        {
            ClearTextFields();
        }

        private void ClearTextFields()
        {
            textInfo.Clear();
            buttonOK.Enabled = false;
        }

        private bool CheckValue(UI.Utils.UnitTextBox tb, string errMessage)
        {
            bool result = true;
            // Only emptiness is checked here; whether the values make sense is judged later by the
            // K factor range test in Calculate.
            if (tb.IsEmpty)
            {
                textInfo.Prop(errMessage, "", Color.Red);
                result = false;
            }
            return result;
        }

        private bool Calculate()
        {
            bool result = true;
            var clr = unitTextBoxCLR.Value;
            var lTube = unitTextBoxL.Value;
            var diameter = unitTextBoxDiam.Value;
            var l1 = unitTextBoxL1.Value;
            var l2 = unitTextBoxL2.Value;

            // Example: CLR 10, diameter 4, tube 100 and legs 50 and 50 give an arc of 15.708 and a
            // leg sum of 100 − 15.708 + 24 = 108.292, so the bend deduction is 100 − 108.292 =
            // −8.292.
            var arcLenght = 0.5 * clr * Math.PI;
            var legLenght = lTube - arcLenght + 2 * (clr + 0.5 * diameter);

            var calcLengt = l1 + l2 - legLenght;

            var sl1 = l1 - 0.5 * diameter;
            var sl2 = l2 - 0.5 * diameter;

            // Same example: the straight parts are 48 and 48, so the achieved radius is 2 × (100 −
            // 96 + 20) / π = 15.279 and the stretch factor is 15.279 / 10 = 1.528. KFactorConvert
            // then turns that stretch factor, the radius and the diameter into the K factor.
            var achivedClr = 2 * (lTube - sl1 - sl2 + 2 * clr) / Math.PI;
            var streach = achivedClr / clr;
            var kFactor = KFactorConvert.StretchFactorToKactor(streach, clr, diameter);

            textInfo.Clear();
            textInfo.Spacer();
            // A K factor outside 0 to 1 is printed in red, leaves calcResult as it was, and
            // returns false so UpdateTextField keeps OK disabled.
            if (kFactor > 1.0 || kFactor < 0.0)
            {
                textInfo.Head(TR.Translate("Invalid Values"));                
                textInfo.Prop("K Factor", kFactor, Color.Red); 
                textInfo.PropLenght("90° Bend Deduction", calcLengt, Color.Red);
                result = false;
            }
            else
            {
                calcResult = new CalcResult
                {
                    AchivedCLR = clr,
                    StretchFactor = streach,
                    ClR = clr,
                    Diameter = diameter,
                };
                textInfo.Head(TR.Translate("Calculated Values"));
                textInfo.Prop("K Factor", kFactor, Color.Green);
                textInfo.PropLenght("90° Bend Deduction", calcLengt, Color.Green);
            }

            return result;
        }

        private void UpdateTextField()
        {
            textInfo.Clear();
            textInfo.BeginUpdate();
            textInfo.Spacer();

            bool ok = true;

            textInfo.Head(TR.Translate("Check"));
            // The && chain stops at the first empty box, so only that box's message is printed and
            // Calculate runs only when all five boxes have values.
            ok = ok && CheckValue(unitTextBoxCLR, TR.Translate("Center Line Radius (LCR)"));
            ok = ok && CheckValue(unitTextBoxDiam, TR.Translate("Outer diameter of the tube"));
            ok = ok && CheckValue(unitTextBoxL, TR.Translate("Length of the tube"));
            ok = ok && CheckValue(unitTextBoxL1, TR.Translate("Length of Leg 1"));
            ok = ok && CheckValue(unitTextBoxL2, TR.Translate("Length of Leg 2"));

            if (ok)
            {
                ok = Calculate();
            }
            textInfo.EndUpdate();
            buttonOK.Enabled = ok;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void unitTextBox_Enter(object sender, EventArgs e)
        {
            // Each of the five boxes that uses this handler has an entry in images, so the lookup
            // finds a picture for it.
            pictureBox1.Image = images[sender as Control];
        }

        private void buttonCalculate_Click(object sender, EventArgs e)
        {
            UpdateTextField();
        }
    }
}
