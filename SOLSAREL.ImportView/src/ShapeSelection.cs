/*
 * Manages picking of sub-shapes of one OCC shape in a View3D. Setting Shape or the SelectionType
 * flags runs ShowSelectableItems, which draws the enabled vertices, edges, wires and faces in gray
 * through an ObjectVisualizer and installs matching type filters on the view's interactive
 * context. Activate hooks the view's mouse events. While active, mouse moves recolor the first
 * picked AIS shape aqua, and a mouse press reports its shape type in a message box. FirstSelected
 * and the filters follow the same type order, so lower-dimension types win when several are
 * picked. DeActivate drops the filters, visuals and shape and unhooks the events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;

namespace SOLSAREL.ImportView
{
    public class ShapeSelection
    {
        #region Private data

        private View3D view;
        private ObjectVisualizer visualizer;
        private OCPrs3d_Drawer drawer;
        /// <summary>
        /// These filters are static, so every ShapeSelection instance shares them, and
        /// GetSelectableShapeFilters hands out these same objects rather than new ones.
        /// </summary>
        private static OCStdSelect_ShapeTypeFilter FT_VERTEX =
            new OCStdSelect_ShapeTypeFilter(OCTopAbs_ShapeEnum.TopAbs_VERTEX);
        private static OCStdSelect_ShapeTypeFilter FT_EDGE =
            new OCStdSelect_ShapeTypeFilter(OCTopAbs_ShapeEnum.TopAbs_EDGE);
        private static OCStdSelect_ShapeTypeFilter FT_WIRE =
            new OCStdSelect_ShapeTypeFilter(OCTopAbs_ShapeEnum.TopAbs_WIRE);
        private static OCStdSelect_ShapeTypeFilter FT_FACE =
            new OCStdSelect_ShapeTypeFilter(OCTopAbs_ShapeEnum.TopAbs_FACE);
        private static OCStdSelect_ShapeTypeFilter FT_SHELL =
            new OCStdSelect_ShapeTypeFilter(OCTopAbs_ShapeEnum.TopAbs_SHELL);
        private static OCStdSelect_ShapeTypeFilter FT_SOLID =
            new OCStdSelect_ShapeTypeFilter(OCTopAbs_ShapeEnum.TopAbs_SOLID);

        /// <summary>
        /// Defaults to Vertex only, so a new instance offers vertex picking until SelectionType is
        /// set.
        /// </summary>
        private ShapeSelectionType shapeSelection = ShapeSelectionType.Vertex;
        private OCAIS_InteractiveContext Context { get { return view.Context; } }
        private VisualNode RootNode { get { return visualizer.RootNode; } }
        /// <summary>
        /// Holds the current shape and the vertex, edge, wire and face lists that
        /// ShowSelectableItems draws.
        /// </summary>
        private ShapeMaps shapeMaps = new ShapeMaps();

        #endregion

        /// <summary>
        /// Values are powers of two so they can be OR-ed together in SelectionType, e.g. Edge |
        /// Face = 10; IsSelectable tests each bit.
        /// </summary>
        public enum ShapeSelectionType
        {
            None = 0,
            Vertex = 1,
            Edge = 2,
            Wire = 4,
            Face = 8,
            Shell = 16,
            Solid = 32,
        }

        public ShapeSelection(View3D view)
        {
            // The drawer gets an aqua solid line of width 5 and opaque aqua shading.
            drawer = new OCPrs3d_Drawer();
            drawer.SetLineAspect(new OCPrs3d_LineAspect(OCColors.ToOCCColor(System.Drawing.Color.Aqua), OCAspect_TypeOfLine.Aspect_TOL_SOLID, 5));
            var shadingAspect = new OCPrs3d_ShadingAspect();
            shadingAspect.SetColor(OCColors.ToOCCColor(System.Drawing.Color.Aqua));
            shadingAspect.SetTransparency(0);
            drawer.SetShadingAspect(shadingAspect);

            this.view = view;
            this.visualizer = new ObjectVisualizer(view);
        }

        /// <summary>
        /// Guards Activate and DeActivate so the mouse handlers are subscribed at most once and
        /// only removed when they were added.
        /// </summary>
        private bool isActive;

        public void Activate()
        {
            if (!isActive)
            {
                isActive = true;
                view.MouseDown += View_MouseDown;
                view.MouseMove += View_MouseMove;
                view.MouseUp += View_MouseUp;
                // Clearing the shape also runs ShowSelectableItems, which drops any visuals and
                // filters left from an earlier session.
                this.Shape = null;
            }
        }

        public void DeActivate()
        {
            if (isActive)
            {
                isActive = false;
                // Filters are installed on the view's context, not on this object, so they have to
                // be removed here explicitly.
                Context.RemoveFilters();
                visualizer.RemoveAll();
                this.Shape = null;
                view.MouseDown -= View_MouseDown;
                view.MouseMove -= View_MouseMove;
                view.MouseUp -= View_MouseUp;
            }
        }

        private void View_MouseUp(object sender, MouseEventArgs e)
        {
        }

        private void View_MouseMove(object sender, MouseEventArgs e)
        {
            // Refreshes the context's selection state before FirstSelected reads it below.
            view.Context.UpdateSelected();
            view.BeginUpdate();
            var Gray = OCColors.ToOCCColor(System.Drawing.Color.Gray);
            var Aqua = OCColors.ToOCCColor(System.Drawing.Color.Aqua);
            // Every drawn sub-shape is first reset to gray at 0.8 transparency, so only the
            // current pick ends up highlighted aqua.
            foreach (var ais in RootNode.AisShapes)
            {
                ais.SetColor(OCColors.ToOCCColor(System.Drawing.Color.Gray));
                ais.SetTransparency(0.8);
            }
            var firstSelect = this.FirstSelected();
            if (firstSelect != null)
            {
                firstSelect.SetColor(Aqua);
                firstSelect.SetTransparency(0.8);
                firstSelect.SetToUpdate();
            }
            view.EndUpdate();
        }

        private OCAIS_Shape FirstSelected()
        {
            // Filters are tried in the order Vertex, Edge, Wire, Face, Shell, Solid, and the first
            // type with any selected AIS wins. For example, with SelectionType Vertex | Face and
            // both a vertex and a face picked, the vertex is returned. Returns null if nothing of
            // an enabled type is selected.
            foreach (var t in GetSelectableShapeFilters())
            {
                var list = view.GetSelectedAisOfType(t.Type()).ToList();
                if (list.Count > 0)
                {
                    return list.First();
                }
            }
            return null;
        }

        private void View_MouseDown(object sender, MouseEventArgs e)
        {
            var selected = FirstSelected();
            if (selected != null)
            {
                // Shows the TopAbs type of the picked shape, e.g. TopAbs_EDGE.
                System.Windows.Forms.MessageBox.Show("Selected: " + selected.Shape().ShapeType());
            }
        }

        #region Shape Selection

        public ShapeSelectionType SelectionType
        {
            get { return shapeSelection; }
            set
            {
                // The rebuild runs only on an actual change; assigning the same flags again does
                // nothing.
                if (shapeSelection != value)
                {
                    shapeSelection = value;
                    ShowSelectableItems();
                }
            }
        }

        public OCTopoDS_Shape Shape
        {
            get { return shapeMaps.Shape; }
            set
            {
                // Unlike SelectionType, every assignment rebuilds the visuals, even with the same
                // shape; assigning null leaves nothing drawn and no filters.
                shapeMaps.Shape = value;
                ShowSelectableItems();
            }
        }

        private void ShowSelectableItems()
        {
            // Old visuals and filters are always removed first, so a null shape ends with nothing
            // drawn and no filters on the context.
            visualizer.RemoveAll();
            Context.RemoveFilters();
            if (shapeMaps.Shape != null)
            {
                view.BeginUpdate();
                if (IsSelectable(ShapeSelectionType.Vertex))
                {
                    // Vertices are drawn as gray ring markers at scale 1.
                    var a = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1,
                        OCColors.GetOCCColor(System.Drawing.Color.Gray), 1);
                    foreach (var v in shapeMaps.Vertices)
                    {
                        RootNode.AddVertex(v, a);
                    }
                }
                if (IsSelectable(ShapeSelectionType.Edge))
                {
                    foreach (var t in shapeMaps.Edges)
                    {
                        RootNode.AddEdge(t,
                            System.Drawing.Color.Gray, 2);
                    }
                }
                if (IsSelectable(ShapeSelectionType.Wire))
                {
                    foreach (var t in shapeMaps.Wires)
                    {
                        RootNode.AddWire(t,
                            System.Drawing.Color.Gray, 2);
                    }
                }
                // Only vertices, edges, wires and faces get visuals; the Shell and Solid bits add
                // filters below but draw nothing of their own.
                if (IsSelectable(ShapeSelectionType.Face))
                {
                    foreach (var t in shapeMaps.Faces)
                    {
                        RootNode.AddShape(t,
                            System.Drawing.Color.Gray, 0.8);
                    }
                }
                // Filters are rebuilt from the same flags, so the context only lets shapes of the
                // enabled types be picked.
                Context.RemoveFilters();
                foreach (var f in GetSelectableShapeFilters())
                {
                    Context.AddFilter(f);
                }

                RootNode.Show();
                view.EndUpdate();
            }
        }

        private IEnumerable<OCStdSelect_ShapeTypeFilter> GetSelectableShapeFilters()
        {
            
            if (IsSelectable(ShapeSelectionType.Vertex))
            {
                yield return FT_VERTEX;
            }
            if (IsSelectable(ShapeSelectionType.Edge))
            {
                yield return FT_EDGE;
            }
            if (IsSelectable(ShapeSelectionType.Wire))
            {
                yield return FT_WIRE;
            }
            if (IsSelectable(ShapeSelectionType.Face))
            {
                yield return FT_FACE;
            }
            if (IsSelectable(ShapeSelectionType.Shell))
            {
                yield return FT_SHELL;
            }
            if (IsSelectable(ShapeSelectionType.Solid))
            {
                yield return FT_SOLID;
            }

        }

        /// <summary>
        /// Tests that every bit of typ is set. For example, SelectionType Edge | Face = 10 gives 10
        /// &amp; 2 = 2 for Edge (true) and 10 &amp; 4 = 0 for Wire (false); None (0) always passes.
        /// </summary>
        private bool IsSelectable(ShapeSelectionType typ)
        {
            return (SelectionType & typ) == typ;
        }

        #endregion

    }
}
