/*
 * Shows the bends of a tube as a plain-text table in a rich text control: a header row, one row
 * per bend in the tube's bend order, and a Flip row wherever the bend location changes. Rows are
 * first built as string arrays so column widths can be measured across all of them. Each cell is
 * then padded with spaces and the lines are appended, with the header in bold.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.Utils;
using SOLSAREL.Model.UI;
using SOLSAREL.Models;
using SOLSAREL.Units;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VelviZa.Unbending
{
    public partial class CtrlBendTable : UserControl
    {
        RichTextInfoControl textEdit;
        public CtrlBendTable()
        {
            InitializeComponent();

            this.textEdit = new RichTextInfoControl();
            this.textEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textEdit.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textEdit.WordWrap = false;
            Controls.Add(textEdit);
        }


        public void Update(FEBendedTube bTube)
        {
            // Clearing comes before the null check, so passing null leaves an empty table.
            this.textEdit.Clear();
            if (bTube == null)
                return;

            textEdit.BeginUpdate();

            List<string[]> rows = new List<string[]>();
            rows.Add(MakeHeader());

            // Starts at Start, so a flip row appears before the first bend only if that bend is
            // not measured from the start. For example, locations Start, End, End, Start give flip
            // rows before the second and fourth bends.
            BendLocation prevLocation = BendLocation.Start;
            foreach (FETubeBendPart bend in bTube.OrderedBends())
            {
                if (prevLocation != bend.BendParameters.BendLocation)
                {
                    rows.Add(MakeFlipRow());
                    prevLocation = bend.BendParameters.BendLocation;
                }
                rows.Add(MakeRow(bend));
            }


            int[] sizes = CalColumnsSize(rows);

            for (int i = 0; i < rows.Count; i++)
            {
                string[] cols = rows[i];
                string row = "";
                for (int j = 0; j < cols.Length; j++)
                {
                    int size = sizes[j];
                    // With a column width of 5, padding to 8 yields 7 characters, which leaves at
                    // least two spaces after the longest entry.
                    row += PadString(cols[j], size + 3, ' ');
                }

                if (i == 0)
                    textEdit.AppendLine(row, Color.Black, RichTextInfoControl.FontRegularBold);
                else
                    textEdit.AppendLine(row, Color.Black, RichTextInfoControl.FontRegular);
            }
            textEdit.EndUpdate();
        }

        private string[] MakeFlipRow()
        {
            List<string> row = new List<string> { "", "", TR.Translate("Flip"), "", "", "" };
            return row.ToArray();
        }

        /// <summary>
        /// Appends c until the text is size - 1 characters long, and returns text of that length or
        /// longer unchanged. For example, "12" with size 8 becomes "12" followed by five spaces.
        /// </summary>
        private string PadString(string s, int size, char c)
        {
            string text = s;
            for (int i = s.Length + 1; i < size; i++)
            {
                text += c;
            }
            return text;
        }

        private int[] CalColumnsSize(List<string[]> rows)
        {
            // The header row sets the column count, and every row built here has six cells.
            int[] sizes = new int[rows.First().Length];

            for (int i = 0; i < rows.Count; i++)
            {
                for (int j = 0; j < rows[i].Length; j++)
                {
                    string text = rows[i][j];
                    if (text.Length > sizes[j])
                    {
                        sizes[j] = text.Length;
                    }
                }
            }

            return sizes;
        }

        private string[] MakeHeader()
        {
            List<string> row = new List<string>
            {
                TR.Translate("Order"),
                TR.Translate("Bend"),
                string.Format(TR.Translate("Location [{0}]"),GlobalUnitSystem.LengthName()),
                TR.Translate("Bend Angle [deg]"),
                TR.Translate("Tilt Angle [deg]"),
                TR.Translate("Orientation")

            };
            return row.ToArray();

        }
        private string[] MakeRow(FETubeBendPart bend)
        {
            // Order and bend index are shown 1-based, and both angles are converted to degrees and
            // rounded to two decimals.
            List<string> row = new List<string>
            {
                (bend.BendParameters.BendOrder + 1).ToString(),
                (bend.GetBendIndex() + 1).ToString(),
                GlobalUnitSystem.ToDisplayLengthString(bend.GetToolPostion(), 2),
                Round(UnitConversion.ToDeg(bend.GetAngle())),
                Round(UnitConversion.ToDeg(bend.BendParameters.TiltAngle))
            };
            string bendDirClockWise = TR.Translate("From start");
            // Any location other than Center or End is shown as From start.
            if (bend.BendParameters.BendLocation == BendLocation.Center)
                bendDirClockWise = TR.Translate("From center");
            else
            if (bend.BendParameters.BendLocation == BendLocation.End)
                bendDirClockWise = TR.Translate("From end");
            row.Add(bendDirClockWise);
            return row.ToArray();
        }

        private string Round(double value)
        {
            return System.Math.Round(value, 2).ToString();
        }
    }
}
