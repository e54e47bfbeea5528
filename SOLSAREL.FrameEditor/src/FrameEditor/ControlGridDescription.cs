/*
 * A user control that edits a GridDescription: it copies the grid's values into its fields, and
 * writes edited fields back to the grid. Control events go through UpdateGrid or direct grid
 * calls, and each change raises GridChanged for listeners. The update counter keeps UpdateUI's own
 * field writes from being treated as user edits and copied back half-finished.
 */
using System;
using System.Windows.Forms;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.UI.Utils;

namespace FrameEditor
{
   public partial class ControlGridDescription : UserControl
   {
      private GridDescription grid;

      /// <summary>
      /// Replacing the grid moves the GridChanged subscription from the old instance to the new
      /// one, so only the current grid drives this control.
      /// </summary>
      public GridDescription Grid
      {
         get
         {
            return this.grid;
         }
         set
         {
            if( value != this.grid )
            {
               if( this.grid != null ) 
               {  
                  this.grid.GridChanged -= Grid_GridChanged;
               }

               this.grid = value;

               if( this.grid != null )
               {
                  this.grid.GridChanged += Grid_GridChanged;
               }

               RaiseGridChanged();
            }

            UpdateUI();
         }
      }

      /// <summary>
      /// The grid reported a change itself, so the fields are refreshed from it and the
      /// notification is passed on.
      /// </summary>
      void Grid_GridChanged( object sender, EventArgs e )
      {
         UpdateUI();
         RaiseGridChanged();
      }

      public event Action GridChanged;

      public event Action SelectOrigin;

      /// <summary>
      /// Nonzero while UpdateUI is filling the fields; the change handlers test it and return
      /// early.
      /// </summary>
      UpdateCounter update = new UpdateCounter();

      public ControlGridDescription()
      {
         // The controls must exist before the Grid setter runs, because that setter calls
         // UpdateUI, which writes into them.
         InitializeComponent();

         Grid = new GridDescription()
         {
            XSize = 4000,
            YSize = 4000,
            XStep = 100,
            YStep = 100
         };

         UpdateUI();
      }

      /// <summary>
      /// The grid is written only when all sizes and steps are above zero. For example, XStep set
      /// to 0 leaves every grid value unchanged, Offset and Rotation included, and raises nothing.
      /// Offset and Rotation are not range-checked.
      /// </summary>
      private void UpdateGrid()
      {
         if( AllValuesOK() )
         {
            this.grid.XSize = unitTextBoxXSize.Value;
            this.grid.YSize = unitTextBoxYSize.Value;
            this.grid.XStep = unitTextBoxXStep.Value;
            this.grid.YStep = unitTextBoxYStep.Value;
            this.grid.Offset = unitTextBoxOffset.Value;
            this.grid.Visible = checkBoxVisible.Checked;
            this.grid.ShowLines = radioButtonLines.Checked;
            this.grid.Rotation = unitTextBoxRotation.Value;
            RaiseGridChanged();
         }
      }

      private bool AllValuesOK()
      {
         if( this.unitTextBoxXSize.Value <= 0 )
         {
            return false;
         }
         if( this.unitTextBoxYSize.Value <= 0 )
         {
            return false;
         }
         if( this.unitTextBoxXStep.Value <= 0 )
         {
            return false;
         }
         if( this.unitTextBoxYStep.Value <= 0 )
         {
            return false;
         }

         return true;
      }

      private void RaiseGridChanged()
      {
         if( GridChanged != null )
         {
            GridChanged();
         }
      }

      /// <summary>
      /// Skipped when no grid is set or when a refresh is already running.
      /// </summary>
      private void UpdateUI()
      {
         if( update.IsInUpdate || grid == null )
         {
            return;
         }

         // Each assignment below can fire a ValueChanged or CheckedChanged handler; because the
         // counter is set, those handlers ignore it.
         update.BeginUpdate();

         this.radioButtonLines.Checked = grid.ShowLines;
         this.radioButtonPoints.Checked = !grid.ShowLines;

         this.unitTextBoxXSize.Value = grid.XSize;
         this.unitTextBoxYSize.Value = grid.YSize;
         this.unitTextBoxXStep.Value = grid.XStep;
         this.unitTextBoxYStep.Value = grid.YStep;
         this.unitTextBoxOffset.Value = grid.Offset;
         this.checkBoxVisible.Checked = grid.Visible;
         this.unitTextBoxRotation.Value = grid.Rotation;

         update.EndUpdate();
      }

      private void textBox_Leave( object sender, EventArgs e )
      {
         UpdateGrid();
      }
      private void buttonSelectOrigin_Click( object sender, EventArgs e )
      {
         if( SelectOrigin != null )
         {
            SelectOrigin();
         }
      }

      private void buttonSetXY_Click( object sender, EventArgs e )
      {
         grid.SetPlaneXY();
         RaiseGridChanged();
      }

      private void buttonYZPLane_Click( object sender, EventArgs e )
      {
         grid.SetPlaneYZ();
         RaiseGridChanged();
      }

      private void buttonZXPLane_Click( object sender, EventArgs e )
      {
         grid.SetPlaneZX();
         RaiseGridChanged();
      }

      private void buttonSetNullOffset_Click( object sender, EventArgs e )
      {
            grid.Offset = 0;
            RaiseGridChanged();
      }

      /// <summary>
      /// Visibility is written directly, not through UpdateGrid, so it still changes while a size
      /// or step field holds an invalid value.
      /// </summary>
      private void checkBoxVisible_CheckedChanged( object sender, EventArgs e )
      {
         if( update.IsInUpdate )
         {
            return;
         }

         grid.Visible = checkBoxVisible.Checked;
         RaiseGridChanged();
      }

      private void unitTextBox_ValueChanged()
      {
         if( update.IsInUpdate )
         {
            return;
         }

         UpdateGrid();
      }

      /// <summary>
      /// Both radio buttons use this handler, so one click can run it twice, once for the button
      /// that clears and once for the one that becomes checked.
      /// </summary>
      private void radioButtonLines_CheckedChanged( object sender, EventArgs e )
      {
         if( update.IsInUpdate )
         {
            return;
         }

         UpdateGrid();
      }

      private void unitTextBoxXSize_Load( object sender, EventArgs e )
      {
      }

      private void unitTextBoxYStep_Load( object sender, EventArgs e )
      {

      }

      private void selectTubeToolStripMenuItem_Click( object sender, EventArgs e )
      {

      }

      private void toolStripButton1_Click( object sender, EventArgs e )
      {
         grid.ResetOrigin();
         RaiseGridChanged();
      }
   }
}
