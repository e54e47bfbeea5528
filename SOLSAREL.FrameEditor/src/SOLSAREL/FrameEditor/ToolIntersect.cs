/*
 * Finds points where the centre lines of selected frames meet and adds them as vertices. Whenever
 * the selection changes, every pair of selected FEFrames is tested part by part: each pair of
 * centre-line edges goes through an OCCT curve-to-curve extremum search, and coinciding closest
 * points are shown as black rings. Apply recomputes the same list and adds one vertex per point
 * through a single batch command.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using SOLSAREL.Models;
using VelviZa.FrameEditor;
using VelviZa.FrameEditor.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using GALRERIO.Cad.View.Visualizers;
using static BELTETRA.OCDotNet.Foundation.OCCExtensions;
using BELTETRA.OCDotNet;

namespace SOLSAREL.FrameEditor
{
    class ToolIntersect : FETool
    {

        public ToolIntersect(IViewToolContext context) : base(context)
        {
            Name = TR.Translate("Intersections");
            Id = "ToolIntersect";
            ToolCategory.TabName = CategoryNames.Geometry;
            ToolCategory.PanelName = CategoryNames.Lines;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.LinePP;
            InitPanel();
        }

        private System.Windows.Forms.Button buttonStartSelect;
        private System.Windows.Forms.Button applyButton;

        private void InitPanel()
        {
            MakeToolPanel(AppContext.Images);
            buttonStartSelect = uiBuilder.AddButton("Select tubes", StartSelect, ImageIndices.PointFromStart);
            applyButton = uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply);
        }

        protected override void OnSelectionManagerChanged()
        {
            base.OnSelectionManagerChanged();
            UpdateVisuals();
        }

        private List<OCgp_Pnt> GetAllIntersections()
        {
            // Each unordered pair of frames is tested once, because j starts after i; three frames
            // give the pairs (0,1), (0,2) and (1,2). Points are not merged, so a point found by
            // several pairs appears more than once.
            List<OCgp_Pnt> RST = new List<OCgp_Pnt>();
            var frames = SelectionMgr.ItemsOfType<FEFrame>().ToList();
            for (int i = 0; i < frames.Count; i++)
            {
                var frame1 = frames[i];
                for (int j = i + 1; j < frames.Count; j++)
                {
                    var frame2 = frames[j];
                    var points = GetInterSections(frame1, frame2);
                    RST.AddRange(points);
                }
            }
            return RST;
        }

        /// <summary>
        /// The node is cleared and redrawn each time, so markers from an earlier selection do not
        /// remain.
        /// </summary>
        void UpdateVisuals()
        {
            var parentNode = GetOrCreateVisuals("VISUALS");
            parentNode.Clear();

            var points = GetAllIntersections();
            foreach (var pnt in points)
            {
                parentNode.AddPoint(pnt, ASPECT_RING_BLACK);
            }
            parentNode.Show();
        }

        /// <summary>
        /// Tests every part of frame1 against every part of frame2 and keeps the non-null results,
        /// at most one per pair of parts.
        /// </summary>
        List<OCgp_Pnt> GetInterSections(FEFrame frame1, FEFrame frame2)
        {
            List<OCgp_Pnt> RST = new List<OCgp_Pnt>();
            foreach (var part1 in frame1.AllParts())
            {
                foreach (var part2 in frame2.AllParts())
                {
                    var p = GetInterSection(part1, part2);
                    if (p != null)
                    {
                        RST.Add(p);
                    }
                }
            }

            return RST;
        }

        OCgp_Pnt GetInterSection(FETubePart part1, FETubePart part2)
        {
            var edge1 = part1.GetCenterLineEdge();
            var edge2 = part2.GetCenterLineEdge();
            // Parts that have no centre-line edge yield no point.
            if (edge1 == null || edge2 == null)
            {
                return null;
            }
            var pnt = Intersection(edge1, edge2);
            return pnt;
        }

        /// <summary>
        /// Runs Extrema_ECC on the two edge curves. An extremum counts only when its two end points
        /// pass EqualPoint, and among those the one with the smallest distance is returned. The
        /// result is null when the search does not finish or no extremum touches.
        /// </summary>
        static OCgp_Pnt Intersection(OCTopoDS_Edge edge1, OCTopoDS_Edge edge2)
        {
            if (edge1 == null || edge2 == null) return null;

            var c1 = new OCBRepAdaptor_Curve(edge1);
            var c2 = new OCBRepAdaptor_Curve(edge2);
            OCgp_Pnt RST = null;


            var ecc = new OCExtrema_ECC(c1, c2);
            ecc.Perform();

            if (!ecc.IsDone()) return null;

            var len = 0.0;
            var n = ecc.NbExt();
            // Extrema indices are 1-based and run from 1 to NbExt.
            for (int i = 1; i <= n; i++)
            {
                var p1 = new OCExtrema_POnCurv();
                var p2 = new OCExtrema_POnCurv();

                ecc.Points(i, p1, p2);
                var pnt1 = p1.Value();
                var pnt2 = p2.Value();
                var dis = pnt1.Distance(pnt2);
                if (pnt1.EqualPoint(pnt2))
                {
                    if (RST == null || dis < len)
                    {
                        len = dis;
                        RST = pnt1;
                    }
                }
            }
            return RST;
        }

        private void Apply()
        {
            var points = GetAllIntersections();
            if (points.Count > 0)
            {
                // One BatchCommand wraps all the vertex additions, so they run as a single
                // command.
                var cmd = new SOLSAREL.AppFrameWork.BatchCommand("Add intersections");
                foreach (var pnt in points)
                {
                    var vertex = TopoCast.ToVertex(pnt);
                    var cmd1 = MakeAddShapeCmd(vertex);
                    cmd.AddCommand(cmd1);
                }
                ExecuteCommand(cmd);
                RemoveAllVisuals();
            }

        }

       

        private void StartSelect()
        {

        }
    }
}
