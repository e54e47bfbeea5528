/*
 * A single row in a list of bends: a coloured index label, a combo box that picks where the bend
 * is measured from (start, center or end), and up/down buttons. The control keeps no location
 * field of its own, because BendLocation is read from and written to the combo box text. It
 * reports user actions only through events: clicks on the row raise OnSelected, the buttons raise
 * OnUp and OnDown, and a location change raises StartChanged. The owner handles those events and
 * sets Selected.
 */
using GALRERIO.Cad.Translator;
using SOLSAREL.Model.UI;
using SOLSAREL.Models;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VelviZa.Unbending
{
    public partial class BendListItem :UserControl
    {

        public BendListItem()
        {

            InitializeComponent();
            // Replaces the two entries set up in InitializeComponent with three, adding the center
            // option between start and end.
            comboBoxStartEnd.Items.Clear();
            comboBoxStartEnd.Items.Add(FromStart);
            comboBoxStartEnd.Items.Add(FromCenter);
            comboBoxStartEnd.Items.Add(FromEnd);

            // After Clear the combo box text is empty, and the getter maps that to Start. This
            // assignment therefore sees no change and selects nothing, so the next line makes the
            // selection explicit.
            BendLocation = SOLSAREL.Models.BendLocation.Start;
            comboBoxStartEnd.SelectedItem = FromStart;
            UpdateUI();

        }


        public SOLSAREL.Models.BendLocation BendLocation
        {
            get
            {
                // Matches on the displayed text, so any text that is not one of the three
                // constants falls back to Start.
                switch (comboBoxStartEnd.Text)
                {
                    case FromStart: return SOLSAREL.Models.BendLocation.Start;
                    case FromCenter: return SOLSAREL.Models.BendLocation.Center;
                    case FromEnd: return SOLSAREL.Models.BendLocation.End;

                }
                return SOLSAREL.Models.BendLocation.Start;
            }
            set
            {
                // Only a value different from the current one touches the combo box and raises
                // StartChanged.
                if (value != BendLocation)
                {
                    switch (value)
                    {

                        case SOLSAREL.Models.BendLocation.Start:
                            comboBoxStartEnd.SelectedItem = FromStart;
                            break;
                        case SOLSAREL.Models.BendLocation.Center:
                            comboBoxStartEnd.SelectedItem = FromCenter;
                            break;
                        case SOLSAREL.Models.BendLocation.End:
                            comboBoxStartEnd.SelectedItem = FromEnd;
                            break;
                        default:
                            comboBoxStartEnd.SelectedItem = FromStart;
                            break;
                    }
                    if (StartChanged != null) StartChanged(this);
                }
            }
        }


        public event Action<BendListItem> OnSelected; // Selection changed
        public event Action<BendListItem> StartChanged;
        public event Action<BendListItem> OnUp, OnDown;

        private static Color SelectedColor = Color.Green;
        private static Color UnSelectedColor = Color.DarkGray;
        public const string FromStart = "From start";
        public const string FromCenter = "From center";
        public const string FromEnd = "From end";


        private bool selected;

        /// <summary>
        /// Recolours the index label only when the value actually changes.
        /// </summary>
        public bool Selected
        {
            get { return selected; }
            set
            {
                if (value != selected)
                {
                    selected = value;
                    UpdateUI();
                }
            }
        }

        private FETubeBendPart bend;
        public FETubeBendPart Bend
        {
            get { return bend; }
            set
            {
                bend = value;
            }
        }

        private BendTool bendTool;
        public BendTool BendTool
        {
            get { return bendTool; }
            set
            {
                bendTool = value;
                UpdateUI();
            }
        }

        public void UpdateUI()
        {
            // Green marks the selected row and dark gray marks the rest.
            labelIndex.BackColor = Selected ? SelectedColor : UnSelectedColor;
        }

        private void item_Click(object sender, EventArgs e)
        {
            if (OnSelected != null) OnSelected(this);
        }

        private void buttonUp_Click(object sender, EventArgs e)
        {
            this.OnUp(this);
            UpdateUI();

        }

        private void buttonDown_Click(object sender, EventArgs e)
        {
            this.OnDown(this);
            UpdateUI();
        }

        private void comboBoxStartEnd_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (StartChanged != null) StartChanged(this);
            UpdateUI();
        }
    }


}
