/*
 * Base for frame-editor view tools. It turns picked interactive objects and mouse positions into
 * document items, vertices, edges, tube parts, points and faces, and it builds new edges and
 * rectangles and adds them to the document as undo commands. Picking works in two ways. One scans
 * the selected-object list for an OCAIS_Shape of a wanted topology type. The other casts the view
 * line through the mouse point and compares screen-pixel distances against a threshold. GetPoint
 * combines them: vertex snapping first, then grid snapping, then echoing the result to the form.
 * The FEToolContext taken in the constructor supplies the task, the form and the snap settings.
 */
using System;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.FrameEditor;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using SOLSAREL.Utils;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace VelviZa.FrameEditor.Tools
{
    public class FEToolBase : ViewTool
    {
        #region Aspect

        /// <summary>
        /// Shared ring-marker point aspects in red, blue and black. The last argument is the marker
        /// scale: 4 for most, 5 and 2 for the larger and smaller black variants. The fields are
        /// static, so every tool uses the same instances.
        /// </summary>
        public static OCPrs3d_PointAspect  ASPECT_RING_RED = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.GetOCCColor(Color.Red), 4);
        public static OCPrs3d_PointAspect ASPECT_RING_BLUE = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.GetOCCColor(Color.Blue), 4);
        public static OCPrs3d_PointAspect ASPECT_RING_BLACK = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.GetOCCColor(Color.Black), 4);
        public static OCPrs3d_PointAspect ASPECT_RING_BLACK5 = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.GetOCCColor(Color.Black), 5);

        public static OCPrs3d_PointAspect ASPECT_RING_BLACK2 = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.GetOCCColor(Color.Black),2);
        #endregion

        /// <summary>
        /// Pixel threshold for both IsNearViewLine overloads; a hit needs a distance strictly below
        /// it. It is static, so changing it affects every tool. GetPoint and GetNearXYZPoints use
        /// their own literals, 8 and 12, instead.
        /// </summary>
        protected static int PixelSelectCriteria = 8;

        public FEToolBase(IViewToolContext context) : base(context)

        {
            // This must be assigned before FrameUpdater is built, because SingleThreadTask reads
            // FEToolContext.
            FEToolContext = context as FEToolContext;
            FrameUpdater = new FEFrameUpdater(SingleThreadTask, CommandManager);
        }

        protected FEFrameUpdater FrameUpdater { get; }

        SingleThreadTask SingleThreadTask
        {
            get { return FEToolContext.Task; }
        }

        FEToolContext FEToolContext { get; }

        protected FormFrameEditor FormFrameEditor
        {
            get { return FEToolContext.FormFrameEditor; }
        }

        /// <summary>
        /// Null whenever the tool model is not an FEDocument.
        /// </summary>
        public FEDocument Document => ToolContext.Model as FEDocument;

        public FEItem LookupEdgeItem(IEnumerable<OCAIS_InteractiveObject> aisObjects)
        {
            return LookupDocItem(aisObjects, OCTopAbs_ShapeEnum.TopAbs_EDGE);
        }

        public FEItem LookupVertexItem(IEnumerable<OCAIS_InteractiveObject> aisObjects)
        {
            return LookupDocItem(aisObjects, OCTopAbs_ShapeEnum.TopAbs_VERTEX);
        }

        /// <summary>
        /// Lazily yields, in selection order, the document item mapped to each OCAIS_Shape of any
        /// type. Objects with no item are skipped, and duplicates are not removed.
        /// </summary>
        public IEnumerable<FEItem> LookupAllItems(IEnumerable<OCAIS_InteractiveObject> aisObjects)
        {
            foreach (var aisObject in aisObjects)
            {
                if (aisObject is OCAIS_Shape)
                {
                    var aisShape = aisObject as OCAIS_Shape;
                    aisShape.Shape();
                    var item = Document.LookupByShape(aisShape.Shape());
                    if (item != null)
                        yield return item;
                }
            }
        }

        public override void OnViewMouseDown(MouseListenerParams param)
        {
            base.OnViewMouseDown(param);
        }

        public override void OnMouseListenerClose()
        {
            base.OnMouseListenerClose();
        }

        /// <summary>
        /// Brackets the command with Document.BeginUpdate and EndUpdate so everything the command
        /// changes falls inside one update. joinWithPrevious is passed unchanged to CommandManager.
        /// </summary>
        protected void ExecuteCommand(UndoCommand cmd, bool joinWithPrevious = false)
        {
            Document.BeginUpdate();
            CommandManager.ExecuteCommand(cmd, joinWithPrevious);
            Document.EndUpdate();
        }

        /// <summary>
        /// 最终寻找一条弯曲的钢管，如果在弯曲处点击，PickedParts里面也会包含部分钢管
        /// </summary>
        public FEItem LookupTubeItem(MouseListenerParams param)
        {
            // A bent tube takes precedence. The single part is returned only when no FEBendedTube
            // is mapped to the first picked solid, compound or shell.
            FEItem bendTube = LookupBendedTube(param);
            if (bendTube == null)
            {
                bendTube = LookupTubePart(param);
            }

            return bendTube;
        }

        public FETubePart LookupTubePart(MouseListenerParams param)
        {
            // The as-cast gives null when the item found for the first solid or compound is not an
            // FETubePart.
            var shape = LookupShape(param.SelectedObjects, OCTopAbs_ShapeEnum.TopAbs_SOLID, OCTopAbs_ShapeEnum.TopAbs_COMPOUND);
            return Document.LookupByShape(shape) as FETubePart;
        }

        /// <summary>
        /// 不用OCC的方法，OCC的有bug
        /// </summary>
        protected FETubePart GetNearPart(FEBendedTube bendTube, MouseListenerParams param)
        {
            // Checks every part's center-line curve, within its own parameter range, against the
            // view line through the mouse. It keeps the part with the smallest closest-point
            // distance. For example, parts at squared distances 4 and 1 give the second part.
            // Parts with no extremum are skipped, and the result is null if none has one.
            FETubePart point = null;
            double lastDistance = 0;
            OCGeom_Line viewLine = View.GetViewLine(param.ScreenPoint.X, param.ScreenPoint.Y);
            foreach (var tubePart in bendTube.Parts)
            {
                OCgp_Pnt p1 = null;
                OCgp_Pnt p2 = null;
                double first, last;
                var line = tubePart.GetCenterLineEdge().Curve(out first, out last);
                // The view line is searched 100000 units either side of its origin, so geometry
                // whose closest approach lies farther along the line is not found.
                double expend = 1000 * 100;
                if (ExtremaCurveCurve(line, viewLine, first, last, -expend, expend, out p1, out p2))
                {
                    // Squared distance is enough for ranking and avoids a square root.
                    var dis = p1.SquareDistance(p2);

                    // The point == null test makes the first hit win unconditionally, so the
                    // initial lastDistance of 0 never blocks it.
                    if (point == null || dis < lastDistance)
                    {
                        point = tubePart;
                        lastDistance = dis;
                    }
                }
            }

            return point;
        }

        /// <summary>
        /// Runs GeomAPI_ExtremaCurveCurve on both curves limited to the given parameter ranges.
        /// When at least one extremum exists, it fills p1 on c1 and p2 on c2 with the nearest pair
        /// and returns true. Otherwise both stay null and it returns false.
        /// </summary>
        static bool ExtremaCurveCurve(OCGeom_Curve c1, OCGeom_Curve c2, double U1min, double U1max, double U2min, double U2max, out OCgp_Pnt p1, out OCgp_Pnt p2)
        {
            bool theIsFound = false;
            p1 = null;
            p2 = null;
            OCGeomAPI_ExtremaCurveCurve extrema = new OCGeomAPI_ExtremaCurveCurve(c1, c2, U1min, U1max, U2min, U2max);
            if (extrema.NbExtrema() > 0)
            {
                p1 = new OCgp_Pnt();
                p2 = new OCgp_Pnt();
                extrema.NearestPoints(p1, p2);

                theIsFound = true;
            }

            return theIsFound;
        }

        public FEBendedTube LookupBendedTube(MouseListenerParams param)
        {
            // Shells are accepted here but not in LookupTubePart. The first selected object
            // matching any of the three types decides the result.
            var shape = LookupShape(param.SelectedObjects, 
            OCTopAbs_ShapeEnum.TopAbs_SOLID, 
            OCTopAbs_ShapeEnum.TopAbs_COMPOUND,OCTopAbs_ShapeEnum.TopAbs_SHELL);
            return Document.LookupByShape<FEBendedTube>(shape);
        }

        /// <summary>
        /// Returns the first selected object whose shape has exactly this type and has a document
        /// item. Objects of the right type without an item are skipped, and an empty selection
        /// gives null.
        /// </summary>
        public FEItem LookupDocItem(IEnumerable<OCAIS_InteractiveObject> aisObjects, OCTopAbs_ShapeEnum shapeType)
        {
            foreach (var aisObject in aisObjects)
            {
                if (aisObject is OCAIS_Shape)
                {
                    var aisShape = aisObject as OCAIS_Shape;
                    if (aisShape.Shape().ShapeType() == shapeType)
                    {
                        var item = Document.LookupByShape(aisShape.Shape());
                        if (item != null)
                            return item;
                    }
                }
            }

            return null;
        }

        #region create


        /// <summary>
        /// Returns null for a missing point or for points within 0.001 of each other, so no edge is
        /// attempted between coincident points.
        /// </summary>
        public static OCTopoDS_Edge MakeEdge(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            if (p1 == null || p2 == null)
                return null;
            if (p1.IsEqual(p2, 0.001))
                return null;
            OCBRepBuilderAPI_MakeEdge makeEdge = new OCBRepBuilderAPI_MakeEdge(p1, p2);
            return makeEdge.Edge();
        }

        public OCgp_Pnt GetIntersectionWithWorkplane(Point screenPoint)
        {
            var viewLine = View.GetViewLine(screenPoint.X, screenPoint.Y);
            // Callers treat a null result as no intersection with the workplane.
            return ToolContext.Grid.GetIntersection(viewLine);
        }

        protected OCTopoDS_Edge MakeEdge(OCgp_Pnt2d p1, OCgp_Pnt2d p2)
        {
            if (p1 == null || p2 == null)
                return null;

            // Both points go through To3D and reuse the 3D overload, so the same null and 0.001
            // coincidence rules apply.
            return MakeEdge(p1.To3D(), p2.To3D());
        }

        #endregion create

        public override bool SnapToGrid()
        {
            return FormFrameEditor.SnapToGrid();
        }

        public override bool SnapToVertex()
        {
            return FormFrameEditor.SnapToVertex();
        }

        public override void EchoPoint(OCgp_Pnt point)
        {
            FormFrameEditor.EchoPoint(point);
        }

        /// <summary>
        /// Resolves the clicked point in priority order, and each step runs only if the previous
        /// ones found nothing. With vertex snapping on, it tries an AIS point within 8 pixels, then
        /// a document vertex near the view line, then a selected vertex shape. With grid snapping
        /// on and the grid visible, it then tries the grid point. The result, even when null, is
        /// echoed before it is returned.
        /// </summary>
        public override OCgp_Pnt GetPoint(MouseListenerParams param)
        {
            OCgp_Pnt point = null;
            if (SnapToVertex())
            {
                // The radius 8 is a literal here rather than PixelSelectCriteria.
                point = View.NearAisPoint(param.ScreenPoint, 8);
                if (point == null)
                {
                    var vertex = GetDocumentVertex(param);
                    if (vertex != null)
                    {
                        point = vertex.ToPoint();
                    }
                }
                if (point == null)
                {
                    var vertex = LookupAisVertex(param);
                    if (vertex != null)
                    {
                        point = vertex.ToPoint();
                    }
                }
            }

            if (point == null && SnapToGrid() && View.GridDescription.Visible)
            {
                point = GetGridPoint(param);
            }

            EchoPoint(point);
            return point;
        }

        protected OCgp_Pnt GetGridPoint(MouseListenerParams param)
        {
            return
                View.GetGridPoint(param.ScreenPoint.X, param.ScreenPoint.Y);
        }

        /// <summary>
        /// Any selected vertex shape is accepted, whether or not it belongs to the document. Only
        /// when none is selected does it fall back to the nearest document vertex.
        /// </summary>
        protected OCTopoDS_Vertex LookupAisVertex(MouseListenerParams param)
        {
            var shape = LookupAisShape(param.SelectedObjects, OCTopAbs_ShapeEnum.TopAbs_VERTEX);
            if (shape != null)
                return shape.AsVertex();

            return GetDocumentVertex(param);
        }

        /// <summary>
        /// Unlike LookupDocItem, this returns the raw shape without checking that the document
        /// knows it.
        /// </summary>
        public OCTopoDS_Shape LookupAisShape(IEnumerable<OCAIS_InteractiveObject> aisObjects, OCTopAbs_ShapeEnum shapeType)
        {
            foreach (var aisObject in aisObjects)
            {
                if (aisObject is OCAIS_Shape)
                {
                    var aisShape = ((OCAIS_Shape)aisObject).Shape();
                    if (aisShape.ShapeType() == shapeType)
                        return aisShape;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first OCAIS_Shape's shape whatever its type.
        /// </summary>
        public OCTopoDS_Shape LookupFirstShape(IEnumerable<OCAIS_InteractiveObject> aisObjects)
        {
            foreach (var aisObject in aisObjects)
            {
                if (aisObject is OCAIS_Shape)
                    return ((OCAIS_Shape)aisObject).Shape();
            }

            return null;
        }

        /// <summary>
        /// The outer loop runs over the selected objects, so selection order decides and the order
        /// of shapeTypes does not. For example, a selection of [compound, solid] searched for
        /// (SOLID, COMPOUND) returns the compound. An empty shapeTypes array always gives null.
        /// </summary>
        public static OCTopoDS_Shape LookupShape(IEnumerable<OCAIS_InteractiveObject> aisObjects,
            params OCTopAbs_ShapeEnum[] shapeTypes)
        {
            foreach (var aisObject in aisObjects)
            {
                if (aisObject is OCAIS_Shape)
                {
                    var aisShape = ((OCAIS_Shape)aisObject).Shape();
                    foreach (var shapeType in shapeTypes)
                    {
                        if (aisShape.ShapeType() == shapeType)
                            return aisShape;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first selected document vertex only when it lies on the grid plane within
        /// 0.001; otherwise it returns null.
        /// </summary>
        protected OCgp_Pnt GetDocPointOnWorkPlane(OCAIS_InteractiveObject[] slectedObjects)
        {
            var point = GetDocPoint(slectedObjects);
            if (point != null && Grid.IsOn(point, 0.001))
            {
                return point;
            }

            return null;
        }

        protected OCgp_Pnt GetDocPoint(OCAIS_InteractiveObject[] slectedObjects)
        {
            var item = LookupDocItem(slectedObjects, OCTopAbs_ShapeEnum.TopAbs_VERTEX);
            if (item != null)
            {
                return item.Shape.AsVertex().ToPoint();
            }

            return null;
        }

        /// <summary>
        /// Tries three sources in order. A document vertex near the mouse ray that lies on the
        /// plane gives Vertex. Otherwise a selected document vertex on the plane gives Vertex.
        /// Otherwise the view-line intersection with the workplane gives Indicated. If nothing is
        /// found, SelectionType stays Null and OnWorkPlane is left unset.
        /// </summary>
        protected SelectedPoint GetPointOnWorkPlane(MouseListenerParams param)
        {
            SelectedPoint selected = new SelectedPoint()
            {
                SelectionType = SelelectedPointType.Null,
            };
            var vertex = GetDocumentVertex(param);
            if (vertex != null && Grid.IsOn(vertex.ToPoint(), 0.001))
            {
                selected.SelectionType = SelelectedPointType.Vertex;
                selected.Point = vertex.ToPoint();
                // The early return skips the shared block below, so OnWorkPlane is set here
                // directly.
                selected.OnWorkPlane = true;
                return selected;
            }

            selected.Point = GetDocPointOnWorkPlane(param.SelectedObjects);
            if (selected.Point == null)
            {
                selected.Point = GetIntersectionWithWorkplane(param.ScreenPoint);

                if (selected.Point != null)
                {
                    selected.SelectionType = SelelectedPointType.Indicated;
                }
            }
            else
            {
                selected.SelectionType = SelelectedPointType.Vertex;
            }

            // Any non-Null result came from the workplane, so each such result is marked as on it.
            if (selected.SelectionType != SelelectedPointType.Null)
            {
                selected.OnWorkPlane = true;
            }
            return selected;
        }

        /// <summary>
        /// 如果未找到就查找工作平台上的点
        /// </summary>
        protected OCgp_Pnt GetNearPointOnWorkPlane(MouseListenerParams param)
        {
            var vertex = GetDocumentVertex(param);
            if (vertex != null && Grid.IsOn(vertex.ToPoint(), 0.001))
            {
                return vertex.ToPoint();
            }

            var point = GetDocPointOnWorkPlane(param.SelectedObjects);
            if (point == null)
            {
                point = GetIntersectionWithWorkplane(param.ScreenPoint);
            }

            return point;
        }

        protected FEItem GetNearDocumentVertex(MouseListenerParams param)
        {
            return GetNearVertexOfType<FEItem>(param);
        }

        protected T GetNearVertexOfType<T>(MouseListenerParams param) where T : FEItem
        {
            int x = param.ScreenPoint.X;
            int y = param.ScreenPoint.Y;
            return GetNearVertexOfType<T>(x, y);
        }
        /// <summary>
        /// Returns the first vertex item of type T, in the order GetMatch gives, that passes
        /// IsNearViewLine. It does not return the closest one. If two vertices both project within
        /// 8 pixels of the mouse, the earlier one wins even if it is farther away.
        /// </summary>
        T GetNearVertexOfType<T>(int x, int y) where T : FEItem
        {
            var nodes = Document.GetMatch(IsVertex);
            var viewLine = View.GetViewLine(x, y);
            T theFoundVertex = null;
            foreach (FEItem node in nodes)
            {
                if (node is T && node.IsVertex())
                {
                    var thePoint = node.AsVertex().ToPoint();
                    if (IsNearViewLine(viewLine, thePoint))
                    {
                        theFoundVertex = node as T;
                        break;
                    }
                }
            }

            return theFoundVertex;
        }

        FEItem GetNearDocumentVertex(int x, int y)
        {
            return GetNearVertexOfType<FEItem>(x, y);
        }

        /// <summary>
        /// Predicate for GetMatch. Nodes that are not FEItem are rejected.
        /// </summary>
        public static bool IsVertex(JD2Node node)
        {
            var fEItem = node as FEItem;
            return fEItem != null && fEItem.IsVertex();
        }
        /// <summary>
        /// Projects the point onto the view line and converts both to screen coordinates. The test
        /// therefore counts pixels rather than model units.
        /// </summary>
        protected bool IsNearViewLine(OCGeom_Line viewLine, OCgp_Pnt point)
        {
            var projectPoint = OCUtils.ProjectPointOnLine(point, viewLine);
            var p1 = View.ConvertToScreenPoint(point);
            var p2 = View.ConvertToScreenPoint(projectPoint);
            return Distance(p1, p2) < PixelSelectCriteria;
        }

        /// <summary>
        /// Unlike the Deep lookups, this walks only Document.Children. It returns the first edge
        /// within PixelSelectCriteria of the view line, not the nearest edge.
        /// </summary>
        protected FEItem GetNearDocumentEdge(MouseListenerParams param)
        {
            var viewLine = View.GetViewLine(param.ScreenPoint.X, param.ScreenPoint.Y);

            foreach (var item in Document.Children)
            {
                if (item.IsEdge())
                {
                    var edge = item.AsEdge();
                    if (IsNearViewLine(edge, viewLine))
                        return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the closest pair between the edge curve, over its own parameter range, and the
        /// view line, searched ±1e7 along the line. That range is wider than GetNearPart's ±100000.
        /// It returns null when there is no extremum.
        /// </summary>
        public static ProjectEdgeResult ProjectOnViewLine(OCTopoDS_Edge edge, OCGeom_Line viewLine)
        {
            double first, last;
            var curve = edge.Curve(out first, out last);
            OCGeomAPI_ExtremaCurveCurve extrema =
                new OCGeomAPI_ExtremaCurveCurve(curve, viewLine, first, last, -1e7, 1e7);
            if (extrema.NbExtrema() > 0)
            {
                OCgp_Pnt p1 = new OCgp_Pnt();
                OCgp_Pnt p2 = new OCgp_Pnt();
                extrema.NearestPoints(p1, p2);
                return new ProjectEdgeResult() { PointOnEdge = p1, PointOnLine = p2 };
            }

            return null;
        }


        /// <summary>
        /// An edge is near when its closest point and the matching point on the view line are under
        /// PixelSelectCriteria pixels apart on screen.
        /// </summary>
        protected bool IsNearViewLine(OCTopoDS_Edge edge, OCGeom_Line viewLine)
        {
            var projectResult = ProjectOnViewLine(edge, viewLine);
            if (projectResult != null)
            {
                var p1 = View.ConvertToScreenPoint(projectResult.PointOnEdge);
                var p2 = View.ConvertToScreenPoint(projectResult.PointOnLine);
                if (Distance(p1, p2) < PixelSelectCriteria)
                    return true;
            }

            return false;
        }

        #region add

        /// <summary>
        /// Collects the edge plus each endpoint vertex not already in the document into one
        /// BatchCommand. For example, an edge from (0,0,0) to (10,0,0) where (0,0,0) already exists
        /// yields the edge plus one vertex, two commands in total. The batch goes straight to
        /// CommandManager, without ExecuteCommand's BeginUpdate and EndUpdate.
        /// </summary>
        protected bool AddEdgeToDoc(OCTopoDS_Edge edge)
        {
            if (edge != null)
            {
                var cmd = new BatchCommand() { Description = "Add edge" };
                cmd.AddCommand(MakeAddShapeCmd(edge));
                if (!Document.ContainsPoint(edge.FirstVertex().ToPoint()))
                {
                    cmd.AddCommand(MakeAddShapeCmd(edge.FirstVertex()));
                }
                if (!Document.ContainsPoint(edge.LastVertex().ToPoint()))
                {
                    cmd.AddCommand(MakeAddShapeCmd(edge.LastVertex()));
                }
                CommandManager.ExecuteCommand(cmd, false);
            }
            // The return value reports only whether an edge was given, not the outcome of the
            // command.
            return edge != null;
        }

        /// <summary>
        /// Creates the item and its command; nothing is executed here.
        /// </summary>
        protected AddItemCommand MakeAddShapeCmd(OCTopoDS_Shape shape)
        {
            return new AddItemCommand(Document, MakeShapeItem(shape));
        }

        /// <summary>
        /// Lazy: each enumeration builds a fresh set of items and names.
        /// </summary>
        protected IEnumerable<AddItemCommand> MakeAddShapesCmd(IEnumerable<OCTopoDS_Shape> shapes)
        {
            foreach (OCTopoDS_Shape shape in shapes)
            {
                yield return MakeAddShapeCmd(shape);
            }
        }


        protected FEItem MakeShapeItem(OCTopoDS_Shape shape)
        {
            var item = new FEItem();
            item.Shape = shape;
            item.Name = GetShapeName(shape);
            return item;
        }

        /// <summary>
        /// Types are tested in a fixed order with compound solid before compound. Each matched type
        /// gets a unique child name in the document. The fallback "Shape" is translated but not
        /// made unique.
        /// </summary>
        public string GetShapeName(OCTopoDS_Shape shape)

        {
            if (shape.IsVertex())
                return Document.GetUniqueChildName(TR.Translate("Vertex"));
            if (shape.IsEdge())
                return Document.GetUniqueChildName(TR.Translate("Edge"));
            if (shape.IsWire())
                return Document.GetUniqueChildName(TR.Translate("Wire"));
            if (shape.IsFace())
                return Document.GetUniqueChildName(TR.Translate("Face"));
            if (shape.IsSolid())
                return Document.GetUniqueChildName(TR.Translate("Solid"));
            if (shape.IsCompSolid())
                return Document.GetUniqueChildName(TR.Translate("Compound Solid"));
            if (shape.IsCompound())
                return Document.GetUniqueChildName(TR.Translate("Compound"));

            return TR.Translate("Shape");
        }

        protected OCTopoDS_Vertex GetDocumentVertex(MouseListenerParams param)
        {
            var item = GetNearDocumentVertex(param);
            if (item != null)
                return item.AsVertex();

            return null;
        }
        #endregion

        protected void AddClickAction(Control control, Action action)
        {
            // The handler ignores the sender and event arguments and just runs the action.
            control.Click += (o, s) =>
            {
                action();
            };
        }
        /// <summary>
        /// Returns null when no rectangle wire could be built.
        /// </summary>
        protected OCTopoDS_Face MakeRectangleFaceOnGrid(OCgp_Pnt first, OCgp_Pnt second)
        {
            OCTopoDS_Face face = null;
            var wire = MakeRectangleWireOnGrid(first, second);
            if (wire != null)
            {
                face = new OCBRepBuilderAPI_MakeFace(wire).Face();
            }

            return face;
        }

        /// <summary>
        /// Both corners are converted to grid-local coordinates, and width and height are signed
        /// differences. For example, local (10,5) and (4,9) give width -6 and height 4, so the
        /// second corner may lie in any direction from the first. Points within 0.001 give null.
        /// </summary>
        protected OCTopoDS_Wire MakeRectangleWireOnGrid(OCgp_Pnt first, OCgp_Pnt second)
        {
            if (first.IsEqual(second, 0.001))
                return null;

            var p1 = Grid.ToLocal(first);
            var p2 = Grid.ToLocal(second);

            double width = p2.X() - p1.X();
            double height = p2.Y() - p1.Y();
            return MakeRectangleWireOnGrid(first, width, height);
        }

        /// <summary>
        /// Builds the corners in grid-local coordinates and maps each back to global. They are
        /// joined in the order (x1,y1), (x1,y2), (x2,y2), (x2,y1) and back to the start. For
        /// example, corner (0,0) with width 3 and height 2 gives (0,0), (0,2), (3,2), (3,0). A null
        /// corner or a zero width or height gives null.
        /// </summary>
        protected OCTopoDS_Wire MakeRectangleWireOnGrid(OCgp_Pnt corner, double width, double height)
        {
            if (corner == null || width.IsZero() || height.IsZero())
                return null;

            var c = Grid.ToLocal(corner);
            var x1 = c.X();
            var y1 = c.Y();
            var x2 = x1 + width;
            var y2 = y1 + height;


            var p1 = Grid.ToGlobal(new OCgp_Pnt2d(x1, y1));
            var p2 = Grid.ToGlobal(new OCgp_Pnt2d(x1, y2));
            var p3 = Grid.ToGlobal(new OCgp_Pnt2d(x2, y2));
            var p4 = Grid.ToGlobal(new OCgp_Pnt2d(x2, y1));
            var mk = new OCBRepBuilderAPI_MakeWire();
            mk.Add(MakeEdge(p1, p2));
            mk.Add(MakeEdge(p2, p3));
            mk.Add(MakeEdge(p3, p4));
            mk.Add(MakeEdge(p4, p1));
            return mk.Wire();
        }

        /// <summary>
        /// Collects every FEXYZPoint at any depth in the document whose screen position is under 12
        /// pixels from the mouse. The list keeps document order and is not sorted by distance.
        /// </summary>
        protected List<FEXYZPoint> GetNearXYZPoints(MouseListenerParams param)
        {
            List<FEXYZPoint> points = new List<FEXYZPoint>();
            var screenPoint = param.ScreenPoint;
            var fEPoints = Document.ItemsOfTypeDeep<FEXYZPoint>();
            int mm = 12;
            foreach (var item in fEPoints)
            {
                var p = item.GetPoint();
                var p1 = View.ConvertToScreenPoint(p);
                if (Distance(p1, screenPoint) < mm)
                {
                    points.Add(item);
                }
            }

            return points;
        }

        /// <summary>
        /// 获得当前方向上第一个FEItem的face
        /// </summary>
        protected Tuple<T, OCTopoDS_Face> GetSelectedItemFace<T>(MouseListenerParams param, bool planerOnly) where T : FEItem
        {
            // Lin takes the gp_Lin of the view line that ShapeIntersector needs.
            var viewLine = View.GetViewLine(param.ScreenPoint.X, param.ScreenPoint.Y).Lin();
            OCTopoDS_Face theFace = null;
            // FirstMatchDeep stops at the first visible item, with visible ancestors, whose
            // nearest face along the ray is accepted. theFace is captured only on that accepting
            // call.
            T item = Document.FirstMatchDeep(node =>
            {
                var fEItem = node as T;
                if (fEItem != null && fEItem.Shape != null && fEItem.IsVisibleAndAncesters())
                {
                    var intersector = new ShapeIntersector(fEItem.Shape, viewLine);
                    if (intersector.NearFace != null)
                    {
                        var face = intersector.NearFace;
                        // With planerOnly set, a non-planar nearest face rejects the whole item,
                        // and the search moves on to the next item rather than to farther faces of
                        // the same item.
                        if (planerOnly && !(face.Surface() is OCGeom_Plane))
                        {
                        }
                        else
                        {
                            theFace = face;
                            return true;
                        }
                    }
                }
                return false;
            }) as T;

            // Returns null, not a tuple holding nulls, when no item qualifies.
            if (item == null)
                return null;

            return new Tuple<T, OCTopoDS_Face>(item, theFace);
        }
    }
}
