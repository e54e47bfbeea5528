/*
 * Shows the model's nest tubes in a detail list view with name, nest length and raw length
 * columns, and keeps the rows in sync through the NestTubes child-added, child-removed and
 * descendant-changed events. AttachToToModel subscribes to these events and fills the list;
 * DetachFromModel unsubscribes. In-place edits of the name or raw length become
 * ChangePropertyCommand objects run through ExecuteCommand. Selecting a row makes that nest tube
 * the active nest. The toolbar deletes the selected tubes or adds a new tube with a raw length the
 * user enters. Lengths are converted between display and internal units with GlobalUnitSystem on
 * both input and output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamViewBase;
using SOLSAREL.Models;
using SOLSAREL.PlasmaTech;
using SOLSAREL.UI.Utils;
using SOLSAREL.Units;
using SOLSAREL.Utils;

namespace SOLSAREL.CamView
{
    public partial class NestTubesUI : TubaCamModelPanel
    {
        /// <summary>
        /// Sub-item indexes that match the designer's column order: Item, Nest Length, Raw Length.
        /// Index 0 is the row's own text.
        /// </summary>
        private static int ID_NAME = 0;        
        private static int ID_LENGTH = 1;
        private static int ID_RAW_LENGTH = 2;

        /// <summary>
        /// Forwards to the attached model, so it can only be used while TubeCamModel is set.
        /// </summary>
        private SOLSAREL.Models.TubeCamNestTubes NestTubes
        {
            get
            {
                return TubeCamModel.NestTubes;
            }
        }       

        public NestTubesUI() :
            base()
        {
            // The designer controls must exist before InitListViewEditors sets their headers and
            // editors.
            InitializeComponent();

            InitListViewEditors();
        }

        /// <summary>
        /// Displayed lengths are converted to text when a row is written, so a unit change must
        /// relabel the headers and rewrite every row.
        /// </summary>
        protected override void OnUnitSystemChanged()
        {
            this.columnHeaderRawLength.Text = String.Format("Raw Length [{0}]", GlobalUnitSystem.LengthName());
            this.columnHeaderNestLength.Text = String.Format("Nest Length [{0}]", GlobalUnitSystem.LengthName());
            UpdateListItems();
        }

        /// <summary>
        /// This overrides the designer's DoubleClickActivation = false. Only the name and
        /// raw-length columns get editors, so the nest-length column is read-only.
        /// </summary>
        private void InitListViewEditors()
        {
            this.columnHeaderRawLength.Text = String.Format("Raw Length [{0}]", GlobalUnitSystem.LengthName());
            this.columnHeaderNestLength.Text = String.Format("Nest Length [{0}]", GlobalUnitSystem.LengthName());

            listViewNestTubes.DoubleClickActivation = true;
            listViewNestTubes.SetEditor(ID_RAW_LENGTH, new TextBox());            
            listViewNestTubes.SetEditor(ID_NAME, new TextBox());           
            listViewNestTubes.SubItemEndEditing += new SubItemEndEditingEventHandler(ListViewNestTubes_SubItemEndEditing);
            listViewNestTubes.Click += new EventHandler(ListViewNestTubes_Click);
        }

        /// <summary>
        /// Every click on the list zooms the nest view to fit and switches the model view to the
        /// nesting view.
        /// </summary>
        private void ListViewNestTubes_Click(object sender, EventArgs e)
        {          
            TubeCamView.NestView.View.ZoomAll();   
            TubeCamView.ShowView(CamModelViewBase.ViewType.Nesting);
        }       

        /// <summary>
        /// Empty text cancels the edit for either column. For raw length, the text is parsed with
        /// double.TryParse, converted from display units, and must give an internal length greater
        /// than zero. Non-numeric text such as "abc", or a length of zero or less, cancels the
        /// edit. Accepted values are set on the tagged nest tube through a command, and that tube
        /// is then activated.
        /// </summary>
        private void ListViewNestTubes_SubItemEndEditing(object sender, SubItemEndEditingEventArgs e)
        {
            SOLSAREL.Models.TubeCamNestTube nestTube = e.Item.Tag as SOLSAREL.Models.TubeCamNestTube;

            string input = e.DisplayText;
            if (string.IsNullOrEmpty(input))
            {
                e.Cancel = true;
                return;
            }
            // Check which subitem is being edited
            if (e.SubItem == ID_RAW_LENGTH)
            {
                // Try to convert the item's text to a double.
                double rawLengthIn;
                if (double.TryParse(input, out rawLengthIn))
                {
                    double rawLengthInternal = GlobalUnitSystem.ToInternalLength(rawLengthIn);

                    if (rawLengthInternal > 0)
                    {
                        ChangePropertyCommand cmd = new ChangePropertyCommand(nestTube, "RawLength", rawLengthInternal);
                        ExecuteCommand(cmd);

                        TubeCamModel.Activate(nestTube);
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else if (e.SubItem == ID_NAME)
            {
                // Any non-empty text is accepted as the new name.
                ChangePropertyCommand cmd = new ChangePropertyCommand(nestTube, "Name", input);
                ExecuteCommand(cmd);
                TubeCamModel.Activate(nestTube);
            }
        }

        /// <summary>
        /// base.AttachToToModel runs first, so TubeCamModel is set before the handlers are attached
        /// and the list is filled.
        /// </summary>
        protected override void AttachToToModel()
        {
            base.AttachToToModel();
            if (TubeCamModel != null)
            {
                NestTubes.ChildAdded += new Action<SOLSAREL.Models.CamNesting>(NestTubes_ChildAdded);
                NestTubes.ChildRemoved += new Action<SOLSAREL.Models.CamNesting>(NestTubes_ChildRemoved);
                NestTubes.DescendentChanged += new Action<ItemEventArgs>(NestTubes_DescendentChanged);

                FillListView();
            }
        }

        protected override void DetachFromModel()
        {
            base.DetachFromModel();
            if (TubeCamModel != null)
            {
                // Removing a freshly created delegate works because C# delegates compare equal by
                // target and method.
                NestTubes.ChildAdded -= new Action<SOLSAREL.Models.CamNesting>(NestTubes_ChildAdded);
                NestTubes.ChildRemoved -= new Action<SOLSAREL.Models.CamNesting>(NestTubes_ChildRemoved);
                NestTubes.DescendentChanged -= new Action<ItemEventArgs>(NestTubes_DescendentChanged);
            }
        }

        /// <summary>
        /// Only changes whose subject is a TubeCamNestTube refresh a row; other subjects are
        /// ignored.
        /// </summary>
        private void NestTubes_DescendentChanged(ItemEventArgs obj)
        {
            SOLSAREL.Models.TubeCamNestTube tube = obj.Subject as SOLSAREL.Models.TubeCamNestTube;
            if (tube != null)
                UpdateListItem(tube);
        }

        private void UpdateListItems()
        {
            foreach (ListViewItem item in listViewNestTubes.Items)
            {
                UpdateListItem(item.Tag as SOLSAREL.Models.TubeCamNestTube);
            }
        }

        private void FillListView()
        {
            foreach (SOLSAREL.Models.TubeCamNestTube tube in NestTubes.Nestings)
            {
                AddListItem(tube);
            }
        }

        /// <summary>
        /// Expects a row tagged with the removed nesting, because item.Remove() is called on the
        /// lookup result without a null check.
        /// </summary>
        private void NestTubes_ChildRemoved(SOLSAREL.Models.CamNesting nestTube)
        {
            ListViewItem item = listViewNestTubes.LookupItemByTag(nestTube);
            item.Remove();
        }

        /// <summary>
        /// AddListItem reads nestTube.Name, so every added child must be a TubeCamNestTube.
        /// </summary>
        private void NestTubes_ChildAdded(SOLSAREL.Models.CamNesting nestTube)
        {            
            AddListItem(nestTube as SOLSAREL.Models.TubeCamNestTube);
        }

        /// <summary>
        /// The two empty sub-items reserve columns 1 and 2, so UpdateListItem can index them. The
        /// tag is set before the update, because UpdateListItem finds the row by its tag.
        /// </summary>
        private void AddListItem(SOLSAREL.Models.TubeCamNestTube nestTube)
        {
            ListViewItem item = new ListViewItem(nestTube.Name);
            item.Tag = nestTube;
            item.SubItems.Add("");            
            item.SubItems.Add("");

            listViewNestTubes.Items.Add(item);            
            
            UpdateListItem(nestTube);
            listViewNestTubes.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
        }
       
        /// <summary>
        /// Rows are found by tag, so a tube with no row is silently skipped. A row turns red when
        /// Length is greater than RawLength, and green otherwise, including when they are equal.
        /// For example, Length 6100 with RawLength 6000 is red. The nest-length column shows
        /// GetNestLength(), not Length. Both lengths are shown to two decimals in display units.
        /// </summary>
        private void UpdateListItem(SOLSAREL.Models.TubeCamNestTube nestTube)
        {
            ListViewItem item = listViewNestTubes.LookupItemByTag(nestTube);
            if (item != null)
            {
                item.SubItems[ID_NAME].Text = nestTube.Name;

                if (nestTube.Length > nestTube.RawLength)
                {
                    item.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    item.ForeColor = System.Drawing.Color.Green;
                }

                item.SubItems[ID_LENGTH].Text = GlobalUnitSystem.ToDisplayLengthString(nestTube.GetNestLength(), 2);
                item.SubItems[ID_RAW_LENGTH].Text = GlobalUnitSystem.ToDisplayLengthString(nestTube.RawLength,2);
            }
        }

        /// <summary>
        /// View updates are wrapped in BeginUpdate and EndUpdate while the active nest changes.
        /// With no row selected, ActiveNest is set to null.
        /// </summary>
        private void listViewNestTubes_SelectedIndexChanged(object sender, EventArgs e)
        {
            TubeCamView.BeginUpdate();           
            NestTubes.ActiveNest = (CamNesting)GetFirstSelected();
            TubeCamModel.Activate(NestTubes.ActiveNest);
            TubeCamView.EndUpdate();
        }

        private SOLSAREL.Models.TubeCamNestTube GetFirstSelected()
        {
            return listViewNestTubes.GetFirstSelectedOrNull<SOLSAREL.Models.TubeCamNestTube>();
        }
        private List<SOLSAREL.Models.TubeCamNestTube> GetSelected()
        {
            return listViewNestTubes.GetSelected<SOLSAREL.Models.TubeCamNestTube>();
        }

        /// <summary>
        /// All selected tubes are removed in one batch. The rows themselves disappear through the
        /// ChildRemoved handler, not here.
        /// </summary>
        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            List<SOLSAREL.Models.TubeCamNestTube> tubes = GetSelected();

            if (tubes.Count > 0)
            {
                SOLSAREL.AppFrameWork.BatchCommand cmd = RemoveCommand.Batch(NestTubes,tubes);
                ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// The suggested value is the machine's maximum tube length in display units, rounded to
        /// two decimals. A cancelled dialog (null) or a value of zero or less adds nothing. The
        /// tube is added with AddChild directly rather than through a command, and its row appears
        /// through the ChildAdded handler.
        /// </summary>
        private void toolStripButtonAddNestTube_Click(object sender, EventArgs e)
        {
            double defaultLengthDB = GlobalUnitSystem.ToDisplayLength(MachineDefaultParams.Instance.MaxTubeLength);
            defaultLengthDB  = Math.Round(defaultLengthDB,2);
                                               
            double? resultDB = InputBox.GetDouble(string.Format("Raw length of tube [{0}]", GlobalUnitSystem.LengthName()),defaultLengthDB);            

            if (!resultDB.HasValue)
               return;

            if (resultDB.Value > 0)
            {               
                double result = GlobalUnitSystem.ToInternalLength(resultDB.Value);

                SOLSAREL.Models.TubeCamNestTube tube = new SOLSAREL.Models.TubeCamNestTube();
                tube.RawLength = result;
                TubeCamModel.NestTubes.AddChild(tube);
            }
        }
    }
}
