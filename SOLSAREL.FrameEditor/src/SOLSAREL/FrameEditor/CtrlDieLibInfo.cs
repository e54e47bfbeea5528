/*
 * Shows the currently selected bend tool from the shared BendToolsLibrary as text labels plus a
 * profile drawing, and keeps that display current. The constructor subscribes to the library's
 * selection, add and remove events and to unit-system changes; each of those handlers, and the
 * select button, just calls UpdateUI, which rereads the library's Selected tool every time.
 * Dispose removes the same subscriptions.
 */
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelUI;
using SOLSAREL.Units;
using System;
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
    public partial class CtrlDieLibInfo : UserControl
    {
        public CtrlDieLibInfo()
        {
            // InitializeComponent must run first because it creates panelProfileView, which the
            // ProfileView is docked into below.
            InitializeComponent();
            AttachToLib();
            profileView = new GALRERIO.Cad.View.ProfileView
            {
                Dock = DockStyle.Fill
            };
            this.panelProfileView.Controls.Add(profileView);
            GlobalUnitSystem.UnitSystemChanged += GlobalUnitSystem_UnitSystemChanged;
            // UpdateUI calls profileView.ShowProfile, so this first refresh has to come after
            // profileView is created.
            UpdateUI();
        }


        private void GlobalUnitSystem_UnitSystemChanged()
        {
            UpdateUI();
        }

        private void Lib_ToolRemoved(BendTool obj)
        {
            UpdateUI();
        }

        private void Lib_ToolAdded(BendTool obj)
        {
            UpdateUI();
        }

        private void Lib_SelectedChanged()
        {
            UpdateUI();
        }


        double maxProfileSize = -1;
        /// <summary>
        /// Round profiles show diameter and wall, rectangular ones width, height and wall, anything
        /// else just "Generic Profile" with an empty wall label; CLR and stock are shown for every
        /// selected tool. With no selection the labels keep their previous text and only the
        /// drawing is cleared.
        /// </summary>
        private void UpdateUI()
        {
            var tool = BendToolsLibrary.Instance.Selected;
            if (tool != null)
            {
                this.labelName.Text = string.Format("Active Profile : {0}", tool.Name);

                if (tool.IsRoundProfile())
                {
                    this.labelDimension.Text = string.Format("Diameter       : {0}", ToDisplay(tool.OD));
                    this.labelWall.Text = string.Format("Wall           : {0}", ToDisplay(tool.Wall));
                }
                else if (tool.IsRectangularProfile())
                {
                    this.labelDimension.Text = string.Format("Width / Height : {0} / {1}", ToDisplay(tool.Width), ToDisplay(tool.Height));
                    this.labelWall.Text = string.Format("Wall           : {0}", ToDisplay(tool.Wall));
                }
                else
                {
                    this.labelDimension.Text = "Generic Profile";
                    this.labelWall.Text = "";
                }

                this.labelCLR.Text = string.Format("CLR            : {0}", ToDisplay(tool.CLR));
                this.labelStock.Text = string.Format("Stock          : {0}", tool.Stock);
                // Stock is a bool, so the label reads True or False, coloured green or red.
                this.labelStock.ForeColor = tool.Stock ? System.Drawing.Color.Green : System.Drawing.Color.Red;

                var p = tool.GetProfile();
                if (p == null)
                {
                    profileView.ShowProfile(null, false);
                }
                else
                {
                    var max = p.MaxProfileSize;
                    bool recenter = true;
                    profileView.ShowProfile(p, recenter);
                    maxProfileSize = max;
                }
            }
            else
            {
                profileView.ShowProfile(null, false);
            }
        }


        /// <summary>
        /// Formats a length through GlobalUnitSystem and appends the current unit name in square
        /// brackets, so the labels follow the active unit system.
        /// </summary>
        private string ToDisplay(double value)
        {
            string name =GlobalUnitSystem.LengthName();
            return $"{GlobalUnitSystem.ToDisplayLengthString(value, 3)} [{name}]";
        }

        /// <summary>
        /// The library singleton and GlobalUnitSystem are static event sources, so without these
        /// removals they would keep referencing this control and call UpdateUI after it is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DetachFromLib();
            GlobalUnitSystem.UnitSystemChanged -= GlobalUnitSystem_UnitSystemChanged;
            base.Dispose(disposing);
        }

        private void DetachFromLib()
        {
            var lib = BendToolsLibrary.Instance;
            lib.SelectedChanged -= Lib_SelectedChanged;
            lib.ToolAdded -= Lib_ToolAdded;
            lib.ToolRemoved -= Lib_ToolRemoved;
        }

        private void AttachToLib()
        {
            var lib = BendToolsLibrary.Instance;
            lib.SelectedChanged += Lib_SelectedChanged;
            lib.ToolAdded += Lib_ToolAdded;
            lib.ToolRemoved += Lib_ToolRemoved;
        }

        private void buttonSelectActiveDieSet_Click(object sender, EventArgs e)
        {
            // UpdateUI runs after the dialog closes whether or not the selection changed; if it
            // did change, Lib_SelectedChanged may already have refreshed.
            CtrlTubeGrid.ShowDlg();
            UpdateUI();
        }



    }
}
