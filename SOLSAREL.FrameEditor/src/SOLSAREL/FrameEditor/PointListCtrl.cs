/*
 * Shows a list of 3D points as an editable grid of X, Y and Z text cells in the current display
 * length unit, with a check box per row that marks the row as an offset from the previous point.
 * SetPoints fills the grid from absolute points, and GetPoints and GetActivePoint read them back
 * in internal units, summing offsets up the chain of relative rows. A RowTag on each row, also
 * kept in a dictionary keyed by point, carries the relative flag across rebuilds. An UpdateCounter
 * brackets programmatic changes so that grid events raised meanwhile fire no PointsChanged or
 * ActivePointChanged and do not re-enter the relative conversion.
 */
using GALRERIO.Cad.CCUtils;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using SOLSAREL.Units;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
	public partial class PointListCtrl : UserControl
	{
		public PointListCtrl()
		{
			InitializeComponent();
			UpdateColumnHeaders();

			// Removed again in Dispose, since the subscription holds a reference to this control.
			GlobalUnitSystem.UnitSystemChanged += GlobalUnitSystem_UnitSystemChanged;
		}

		private void GlobalUnitSystem_UnitSystemChanged()
		{
			// A hidden control skips the refresh, so its cells stay formatted in the old unit
			// until SetPoints is called again.
			if (!Visible)
				return;

			updateCounter.BeginUpdate();
			UpdateColumnHeaders();

			// Rebuilding from the stored absolute points reformats every cell in the new unit, so
			// each point keeps its position while its displayed numbers change.
			if (points != null)
				SetPoints(points);

			updateCounter.EndUpdate();

			// Called after EndUpdate because DisableFirstCheckBox does nothing while an update is
			// in progress.
			DisableFirstCheckBox();
		}

		protected override void Dispose(bool disposing)
		{
			GlobalUnitSystem.UnitSystemChanged -= GlobalUnitSystem_UnitSystemChanged;
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void UpdateColumnHeaders()
		{
			X.HeaderText = String.Format("X [{0}]", GlobalUnitSystem.LengthName());
			Y.HeaderText = String.Format("Y [{0}]", GlobalUnitSystem.LengthName());
			Z.HeaderText = String.Format("Z [{0}]", GlobalUnitSystem.LengthName());
		}

		public bool ApplyEnabled { get => buttonApply.Enabled; set => buttonApply.Enabled = value; }
		public bool AllowAddRow { get => pointsGrid.AllowUserToAddRows; set => pointsGrid.AllowUserToAddRows = value; }

		internal BELTETRA.OCDotNet.OCgp_Pnt GetActivePoint()
		{
			var row = pointsGrid.CurrentRow;
			if (row == null)
				return null;

			return GetPoint(row.Index);
		}

		private class RowTag
		{
			public BELTETRA.OCDotNet.OCgp_Pnt Point;
			public bool IsRelative;
			public int Index;
		}

		/// <summary>
		/// Tags are keyed by point value rather than by row, so a point that reappears in a new
		/// list gets back its relative flag.
		/// </summary>
		private Dictionary<BELTETRA.OCDotNet.OCgp_Pnt, RowTag> tags = new Dictionary<BELTETRA.OCDotNet.OCgp_Pnt, RowTag>(new EqualityComparerPoint());

		/// <summary>
		/// Returns the tag stored for an equal point, or creates one holding a copy of p and the
		/// given index. A new tag copies IsRelative from any existing tag with the same index, so a
		/// row whose point changed keeps its check box state; if several tags match, the last one
		/// enumerated wins.
		/// </summary>
		private RowTag GetPointTag(int index, BELTETRA.OCDotNet.OCgp_Pnt p)
		{
			RowTag t = null;

			if (tags.ContainsKey(p))
				t = tags[p];

			if (t == null)
			{
				t = new RowTag() { IsRelative = false, Point = new BELTETRA.OCDotNet.OCgp_Pnt(p), Index = index };

				foreach (var kvp in tags)
                {
					if (kvp.Value.Index == index)
						t.IsRelative = kvp.Value.IsRelative;
                }

				tags.Add(p, t);
			}

			return t;
		}

		private class EqualityComparerPoint : IEqualityComparer<BELTETRA.OCDotNet.OCgp_Pnt>
		{
			public bool Equals(BELTETRA.OCDotNet.OCgp_Pnt x, BELTETRA.OCDotNet.OCgp_Pnt y)
			{
				return x.EqualPoint(y);
			}

			/// <summary>
			/// A constant hash sends every lookup through Equals, so key matching depends only on
			/// EqualPoint.
			/// </summary>
			public int GetHashCode(BELTETRA.OCDotNet.OCgp_Pnt obj)
			{
				return 0;
			}
		}

		private List<BELTETRA.OCDotNet.OCgp_Pnt> points = new List<BELTETRA.OCDotNet.OCgp_Pnt>();

		/// <summary>
		/// Collects absolute points from the top and stops at the first row whose three coordinate
		/// cells do not all parse, such as an empty new-row placeholder; no rows after it are
		/// returned.
		/// </summary>
		internal List<BELTETRA.OCDotNet.OCgp_Pnt> GetPoints()
		{
			var pts = new List<BELTETRA.OCDotNet.OCgp_Pnt>();

			foreach (DataGridViewRow r in pointsGrid.Rows)
			{
				if (!IsValidRow(r.Index))
					break;

				pts.Add(GetPoint(r.Index));
			}

			return pts;
		}

		/// <summary>
		/// Builds the absolute point of a row in internal units. For a relative row the cells hold
		/// an offset added to the previous row's absolute point, found recursively: rows (1,2,3),
		/// relative (1,0,0) and relative (0,1,0) give (1,2,3), (2,2,3) and (2,3,3). A relative row
		/// below an unparsable row yields null.
		/// </summary>
		private BELTETRA.OCDotNet.OCgp_Pnt GetPoint(int rowIndex)
		{
			if (!IsValidRow(rowIndex))
				return null;

			if (!IsInRange(rowIndex))
				return null;

			var ptxyz = GetRowXYZ(rowIndex);

			var p = new BELTETRA.OCDotNet.OCgp_Pnt(ptxyz);
			bool isRelative = IsRowRelative(rowIndex);
			// Attaches a tag to a row that has none yet, such as one typed in by the user.
			var t = GetRowTag(rowIndex, p);

			if (rowIndex > 0
				 && isRelative)
			{
				var prev = GetPoint(rowIndex - 1);
				if (prev == null)
					return null;
				p = new BELTETRA.OCDotNet.OCgp_Pnt(prev.XYZ().Added(ptxyz.XYZ()));
			}

			return p;
		}

		private bool IsInRange(int rowIndex)
		{
			return rowIndex >= 0 && rowIndex < pointsGrid.RowCount;
		}

		private UpdateCounter updateCounter = new UpdateCounter();

		public void SetPoints(List<BELTETRA.OCDotNet.OCgp_Pnt> pts)
		{
			updateCounter.BeginUpdate();

			var currentRow = GetCurrentRow();

			// The list is copied, so later changes to the caller's list do not alter what a unit
			// change redisplays.
			points = new List<BELTETRA.OCDotNet.OCgp_Pnt>(pts);
			pointsGrid.Rows.Clear();

			int i = 0;

			foreach (var p in points)
			{
				pointsGrid.Rows.Add();
				var r = pointsGrid.Rows[i];

				var t = GetPointTag(i, p);
				if (i == 0) // first one can't be relative
				{
					// This also clears the flag in the shared stored tag, so the point stays
					// absolute if it later appears at another index.
					t.IsRelative = false;
				}

				double x = p.X();
				double y = p.Y();
				double z = p.Z();

				// Stored points are absolute, so a relative row shows its difference from the
				// previous point: previous (10,0,0) and current (12,1,0) display as (2,1,0).
				if (t.IsRelative)
                {
					var p1 = points[i - 1];
					x -= p1.X();
					y -= p1.Y();
					z -= p1.Z();
				}

				SetRow(i, t.IsRelative, x, y, z);
				r.Tag = t;
				++i;
			}
			updateCounter.EndUpdate();

			// Grid events raised while rebuilding were suppressed, so the first-row lock and the
			// change notification are applied here, once, after EndUpdate.
			DisableFirstCheckBox();

			RaisePointsChanged();

			// The selection is restored by index, not by point, and is dropped if the new list is
			// shorter.
			SetCurrentRow(currentRow);
		}

		/// <summary>
		/// Row 0 has no previous point to be relative to, so its check box is greyed, cleared and
		/// made read-only. The update bracket keeps the resulting CellValueChanged from reaching
		/// UpdateRelative.
		/// </summary>
		private void DisableFirstCheckBox()
		{
			if (!HasRows())
				return;

			if (updateCounter.IsInUpdate)
				return;

			updateCounter.BeginUpdate();
			var r = pointsGrid.Rows[0];
			r.Cells[0].Style.BackColor = Color.LightGray;
			r.Cells[0].Value = false;
			r.Cells[0].ReadOnly = true;

			updateCounter.EndUpdate();
		}

		private bool HasRows()
		{
			return pointsGrid.RowCount > 0;
		}

		private int GetCurrentRow()
		{
			if (!HasCurrentRow())
				return -1;

			return pointsGrid.CurrentRow.Index;
		}

		private bool HasCurrentRow()
		{
			return pointsGrid.CurrentRow != null;
		}

		private void SetCurrentRow(int rowIndex)
		{
			if (IsInRange(rowIndex))
				pointsGrid.CurrentCell = pointsGrid.Rows[rowIndex].Cells[0];
		}

		public event Action PointsChanged;
		public event Action ActivePointChanged;

		internal void SetActivePoint(BELTETRA.OCDotNet.OCgp_Pnt point)
		{
			if (point == null)
				return;

			foreach (DataGridViewRow r in pointsGrid.Rows)
			{
				var t = r.Tag as RowTag;
				// Rows without a RowTag, such as the new-row placeholder, are skipped.
				if (t != null && t.Point.EqualPoint(point))
				{
					pointsGrid.CurrentCell = r.Cells[0];
					return;
				}
			}
		}

		private void SetRow(int index, bool relative, double x, double y, double z)
		{
			// Values arrive in internal units and are written as display-unit strings with three
			// decimals, which IsValidRow and GetRowXYZ parse back.
			int digitsAfterComma = 3;
			string xs = GlobalUnitSystem.ToDisplayLengthString(x, digitsAfterComma);
			string ys = GlobalUnitSystem.ToDisplayLengthString(y, digitsAfterComma);
			string zs = GlobalUnitSystem.ToDisplayLengthString(z, digitsAfterComma);
			pointsGrid.Rows[index].SetValues(new object[] { relative, xs, ys, zs });
		}

		/// <summary>
		/// Without a point, a row that has no tag yields null.
		/// </summary>
		private RowTag GetRowTag(int index, BELTETRA.OCDotNet.OCgp_Pnt point=null)
		{
			var r = pointsGrid.Rows[index];
			var t = r.Tag as RowTag;
			if (t == null && point != null)
			{
				t = GetPointTag(index, point);
				r.Tag = t;
			}
			return t;
		}

		private void RaisePointsChanged()
		{
			if (updateCounter.IsInUpdate)
				return;

			PointsChanged?.Invoke();
		}

		public void Clear()
		{
			pointsGrid.Rows.Clear();
		}

		/// <summary>
		/// Valid only when all three coordinate cells hold strings that parse as doubles; null or
		/// non-string values fail.
		/// </summary>
		private bool IsValidRow(int index)
		{
			if (!IsInRange(index))
				return false;

			var r = pointsGrid.Rows[index];

			return double.TryParse(r.Cells[1].Value as string, out _)
				&& double.TryParse(r.Cells[2].Value as string, out _)
				&& double.TryParse(r.Cells[3].Value as string, out _);
		}

		private BELTETRA.OCDotNet.OCgp_Pnt GetRowXYZ(int index)
		{
			if (!IsValidRow(index))
				return null;

			var r = pointsGrid.Rows[index];
			double x = Double.Parse(r.Cells[1].Value as string);
			double y = Double.Parse(r.Cells[2].Value as string);
			double z = Double.Parse(r.Cells[3].Value as string);

			// convert input values to internal units
			x = GlobalUnitSystem.ToInternalLength(x);
			y = GlobalUnitSystem.ToInternalLength(y);
			z = GlobalUnitSystem.ToInternalLength(z);

			return new BELTETRA.OCDotNet.OCgp_Pnt(x, y, z);
		}

		/// <summary>
		/// Runs after a row's check box was toggled, so the new state is already in the cell while
		/// the numbers are still in the old form. They are rewritten so the absolute point stays
		/// the same, which is why no PointsChanged is raised. Row 0 and rows whose previous point
		/// cannot be built are left unchanged.
		/// </summary>
		private void UpdateRelative(int rowIndex)
        {
			if (!IsInRange(rowIndex))
				return;

			if (!IsValidRow(rowIndex))
				return;

			if (updateCounter.IsInUpdate)
				return;

			bool relative = IsRowRelative(rowIndex);
			var t = GetRowTag(rowIndex);
			if (GetPoint(rowIndex - 1) == null)
				return;

			updateCounter.BeginUpdate();

			var p0 = GetPoint(rowIndex - 1);
			var p = GetRowXYZ(rowIndex);

			// With previous point (10,0,0), checking a row showing (12,1,0) rewrites it as
			// (2,1,0), and unchecking turns it back into (12,1,0).
			if (!relative)
			{
				// p is relative; so compute absolute postion
				t.IsRelative = relative;
				var x = p0.X() + p.X();
				var y = p0.Y() + p.Y(); ;
				var z = p0.Z() + p.Z();
				SetRow(rowIndex, t.IsRelative, x, y, z);
			}
			else
			{
				// p is absolute;compute relative position
				t.IsRelative = relative;
				var x = p.X() - p0.X(); ;
				var y = p.Y() - p0.Y(); ;
				var z = p.Z() - p0.Z();
				SetRow(rowIndex, t.IsRelative, x, y, z);
			}

			updateCounter.EndUpdate();
		}

		private bool IsRowRelative(int rowIndex)
		{
			var r = pointsGrid.Rows[rowIndex];
			var c = r.Cells[0];
			var cell = r.Cells[0] as DataGridViewCheckBoxCell;
            // A new row's check box cell starts with no value and counts as absolute.
            if (cell.Value == null)
            {
				return false;
            }
			return (bool)(cell.Value);
		}

		private void dataGridView1_CurrentCellChanged(object sender, EventArgs e)
		{
			// Selection changes caused by clearing and refilling the grid inside an update are not
			// reported.
			if (!updateCounter.IsInUpdate)
				ActivePointChanged?.Invoke();
		}

		private void pointsGrid_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			DisableFirstCheckBox();
		}

		private void pointsGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Commits a check box click at once, so CellValueChanged fires on the click rather
			// than when the cell loses focus.
			pointsGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		/// <summary>
		/// A coordinate edit notifies listeners only once the whole row parses; a check box change
		/// converts the row between absolute and offset form instead.
		/// </summary>
		private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (updateCounter.IsInUpdate)
				return;

			if (e.ColumnIndex > 0)
			{
				if (IsValidRow(e.RowIndex))
					RaisePointsChanged();
			}
			else
			{
				UpdateRelative(e.RowIndex);
			}
		}
	}
}
