/*
 * Reads a CAD drawing through the WW.Cad library and turns its visible model-space geometry into
 * OCDotNet edges and points, which it collects in Entities. Read loads the model and takes the
 * active viewport's direction and transform. It then builds the DrawContext that every later
 * layer, colour, line-type and weight lookup depends on, so no other member works before Read has
 * run. ReadEntity filters by visibility and dispatches on entity type; block inserts feed
 * transformed clones back into ReadEntity. Each curve ends in an Add* builder, which wraps the
 * geometry in an edge, copies style from the source entity and appends the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GALRERIO.Cad.Utils;
using WW.Cad.Base;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.InventorDrawing;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using BELTETRA.OCDotNet;
using WW.Cad.IO;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.DxfLib.Helpers;

namespace GALRERIO.Cad.DxfLib
{
    public class DwgDxfReader
    {
        /// <summary>
        /// The file that Read loads; it can be changed before Read is called again.
        /// </summary>
        public string Path { get; set; }
        public DxfModel DxfModel { get; private set; }
        public WW.Cad.Drawing.DrawContext DrawContext { get; private set; }
        /// <summary>
        /// Replaced with a new list at the start of every Read, so results never build up across
        /// calls; it is null until Read has run.
        /// </summary>
        public List<DwgDxfEntity> Entities { get; private set; }
        /// <summary>
        /// View direction of the active viewport, or world +Z when the model has no active
        /// viewport.
        /// </summary>
        public OCgp_Dir Direction { get; private set; }
        public DwgDxfReader(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Returns the result of ReadEntities, which is true whenever no exception escapes. A
        /// failed edge build or a spline that cannot be fitted throws out of here rather than
        /// returning false.
        /// </summary>
        public bool Read()
        {
            Entities = new List<DwgDxfEntity>();
            DxfModel = CadReader.Read(Path);
            var vPort = DxfModel.VPorts.GetActiveVPort();
            Matrix4D xfm;
            // With no active viewport, the drawing is read with the identity transform and a +Z
            // view direction.
            if (vPort != null)
            {
                Direction = vPort.Direction.ToOccDir();
                xfm = vPort.GetTransform(new Size2D(1, 1));
            }
            else
            {
                Direction = OCgp.DZ();
                xfm = Matrix4D.Identity;
            }
            // This context carries the viewport transform. Every Get* helper resolves layer,
            // colour, line type and weight against it, so it must be set before ReadEntities runs.
            DrawContext = new WW.Cad.Drawing.DrawContext.Wireframe.ModelSpace(DxfModel, WW.Cad.Drawing.GraphicsConfig.AcadLikeWithBlackBackground, xfm);
            // Only model-space entities are read; other layouts are not visited.
            return ReadEntities(DxfModel.ModelLayout.Entities);
        }

        /// <summary>
        /// The layer lookup goes through DrawContext, so it depends on Read having built that
        /// context first.
        /// </summary>
        private DxfLayer GetLayer(DxfEntity entity)
        {
            return   entity.GetLayer(DrawContext);
        }

        private DwgDxfLineType GetLineType(DxfEntity entity)
        {
            DxfLineType xLineType = entity.GetLineType(DrawContext);
            if (xLineType == null)
            {
                return DwgDxfLineType.Unknown;
            }
            // A line type with more than one pattern element counts as dashed. One with zero or
            // one element is reported as solid, and a missing line type as Unknown.
            if (xLineType.Elements.Count > 1)
            {
                return DwgDxfLineType.Dashed;
            }
            return DwgDxfLineType.Solid;
        }

        private int GetLineWeight(DxfEntity entity)
        {
            return entity.GetLineWeight(DrawContext);
        }

        private System.Drawing.Color GetColor(DxfEntity entity)
        {
            // The resolved colour goes through the classic indexed palette, so colour indices
            // become ARGB values before the cast.
            return (System.Drawing.Color)entity.GetEntityColor(DrawContext).ToArgbColor(DxfIndexedColorSet.AcadClassicIndexedColors);
        }

        private bool ReadEntities(DxfEntityCollection entities)
        {
            foreach (var entity in entities)
            {
                // The layer is resolved outside ReadEntity so that ReadDxfInsert can pass the
                // effective layer of block contents through the same path.
                DxfLayer layer = GetLayer(entity);

                ReadEntity(entity, layer);
            }
            return true;
        }

        private void ReadEntity(DxfEntity entity, DxfLayer layer)
        {
            if (!IsVisible(entity, layer))
            {
                return;
            }

            // Dispatch on runtime type. Text and multiline text are both turned into outline
            // polylines, and entity types not listed fall through to ReadUnknown and produce
            // nothing.
            TypeSwitch.On<DxfEntity>(entity)
                .Case<DxfCircle>(ReadDxfCircle)
                .Case<DxfEllipse>(ReadDxfEllipse)
                .Case<DxfInsert>(ReadDxfInsert)
                .Case<DxfLine>(ReadDxfLine)
                .Case<DxfLwPolyline>(ReadDxfLwPolyline)
                .Case<DxfMText>(RenderAsPolylines)
                .Case<DxfPoint>(ReadDxfPoint)
                .Case<DxfPolyline2D>(ReadDxfPolyline2D)
                .Case<DxfPolyline3D>(ReadDxfPolyline3D)
                .Case<DxfPolyline2DSpline>(ReadDxfPolyline2DSpline)
                .Case<DxfSpline>(ReadDxfSpline)
                .Case<DxfText>(RenderAsPolylines)
                .Default(ReadUnknown);
        }

        private bool IsVisible(DxfEntity entity, DxfLayer layer)
        {
            if (!entity.Visible)
            {
                return false;
            }
            if (layer.Frozen)
            {
                return false;
            }
            // Inserts skip the layer on/off test, so an insert on a switched-off layer still
            // expands its block, and its contents are then tested against their own effective
            // layer. Frozen layers hide inserts as well.
            if (!(entity is DxfInsert) && !layer.Enabled)
            {
                return false;
            }
            // Block references of this type are never read.
            if (entity is DxfIDBlockReference)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Entity types with no case above are dropped without output.
        /// </summary>
        private void ReadUnknown(DxfEntity entity)
        {
        }

        private void ReadDxfCircle(DxfCircle circle)
        {
            // The centre is stored in the entity's object coordinate system, so it is mapped to
            // world coordinates. The circle plane uses the entity Z axis as its normal and that
            // system's X axis as the zero-angle direction.
            Matrix4D toWCSTransform = DxfUtil.GetToWCSTransform(circle.ZAxis);
            var dir = circle.ZAxis.ToOccDir();
            var dir2 = DxfUtil.GetToWcsTransformXAxis(circle.ZAxis).ToOccDir();
            OCgp_Circ g = new OCgp_Circ(new OCgp_Ax2((toWCSTransform * circle.Center).ToOccPnt(), dir, dir2), circle.Radius);

            // An arc arrives here as a kind of circle; its start and end angles become parameters
            // on g.
            if (circle is DxfArc)
            {
                DxfArc arc = (DxfArc)circle;
                // Example: start 0 and end 7 rad give angle 7 and remainder 7 − 2π ≈ 0.717, so the
                // arc ends at 2π, one full turn.
                double angle = arc.EndAngle - arc.StartAngle;
                double remainder = System.Math.Max(0, angle - 2 * System.Math.PI); // When an end angle is provided that is causing rotation greater that 360 degrees we need to remove full circles.
                AddCirc(g, arc.StartAngle, (arc.EndAngle - remainder), arc);
            }
            else
            {
                AddCirc(g, circle);
            }
        }

        private void ReadDxfEllipse(DxfEllipse ellipse)
        {
            // The major axis end point is a vector relative to the centre: its direction sets the
            // ellipse's X axis and its length sets the major radius.
            var normal = ellipse.ZAxis.ToOccDir();
            var point = ellipse.Center.ToOccPnt();
            var termDir = ellipse.MajorAxisEndPoint.ToOccDir();
            var ax2 = new OCgp_Ax2(point, normal, termDir);

            double majorRadius = ellipse.MajorAxisEndPoint.GetLength();
            // Example: a major axis vector (3, 4, 0) gives major radius 5, and a ratio of 0.4
            // gives minor radius 2.
            double minorRadius = majorRadius * ellipse.MinorToMajorRatio;

            var elips = new OCgp_Elips(ax2, majorRadius, minorRadius);

            // Parameters go straight to the edge builder and are clipped to at most one full turn
            // from the start, as arc angles are.
            double angle = ellipse.EndParameter - ellipse.StartParameter;
            double remainder = System.Math.Max(0, angle - 2 * System.Math.PI); // When an end angle is provided that is causing rotation greater that 360 degrees we need to remove full circles.
            AddElips(elips, ellipse.StartParameter, (ellipse.EndParameter - remainder), ellipse);
        }

        private void ReadDxfInsert(DxfInsert insert)
        {
            // An insert with no resolved block yields nothing.
            if (insert.Block == null)
            {
                return;
            }
            DxfBlock block = insert.Block;
            // Block entities are cloned inside the same model, so transforming them leaves the
            // shared block definition unchanged.
            CloneContext cloneContext = new CloneContext(DxfModel, DxfModel, ReferenceResolutionType.CloneMissing);
            Matrix4D[,] blockInsertionTransformations = insert.BlockInsertionTransformations;
            int upperBound = blockInsertionTransformations.GetUpperBound(0);
            int upperBound2 = blockInsertionTransformations.GetUpperBound(1);

            // Each cell of the insertion array (a single cell for a plain insert) gets its own
            // copy of every block entity. The copy is placed by the block's base transformation
            // followed by that cell's transform.
            for (int i = blockInsertionTransformations.GetLowerBound(0); i <= upperBound; i++)
            {
                for (int j = blockInsertionTransformations.GetLowerBound(1); j <= upperBound2; j++)
                {
                    Matrix4D matrix4D = blockInsertionTransformations[i, j] * block.BaseTransformation;
                    foreach (DxfEntity entity in block.Entities)
                    {
                        WW.Cad.Drawing.TransformConfig transformConfig = new WW.Cad.Drawing.TransformConfig();
                        DxfEntity dxfEntity = (DxfEntity)entity.Clone(cloneContext);
                        dxfEntity.TransformMe(transformConfig, matrix4D);
                        // Block content takes its layer relative to the insert's layer. Nested
                        // inserts recurse through ReadEntity and ReadDxfInsert in the same way.
                        DxfLayer layer = GetLayer(dxfEntity).GetEffectiveLayer(insert.Layer);
                        ReadEntity(dxfEntity, layer);
                    }
                }
            }
            // References among the clones are resolved only after every copy has been made and
            // read.
            cloneContext.ResolveReferences();
        }

        private void ReadDxfLine(DxfLine line)
        {
            OCgp_Pnt start = line.Start.ToOccPnt();
            OCgp_Pnt end = line.End.ToOccPnt();
            // Zero-length lines are dropped before the edge builder sees them.
            if (start.EqualPoint(end))
            {
                return;
            }
            AddLine(start, end, line);
        }

        private void ReadDxfLwPolyline(DxfLwPolyline lwPolyline)
        {
            Matrix4D ecs2WorldMatrix = DxfUtil.GetToWCSTransform(lwPolyline.ZAxis);
            int count = lwPolyline.Vertices.Count;
            OCgp_Pnt[] vertices = new OCgp_Pnt[count];
            double[] bulges = new double[count];
            for (int i = 0; i < lwPolyline.Vertices.Count; i++)
            {
                // Lightweight polyline vertices are 2D in the object coordinate system, so
                // Elevation supplies Z before the mapping to world coordinates.
                vertices[i] = (ecs2WorldMatrix * new Point3D(lwPolyline.Vertices[i].Position.X, lwPolyline.Vertices[i].Position.Y, lwPolyline.Elevation)).ToOccPnt();
                bulges[i] = lwPolyline.Vertices[i].Bulge;
            }
            // Bulges turn about the entity's own Z axis, so the arcs are built around it; a
            // mirrored (-Z) axis thereby reverses their direction as seen from world +Z.
            CreatePolyline(lwPolyline, vertices, bulges, lwPolyline.Closed, lwPolyline.ZAxis.ToOccDir());
        }

        private void RenderAsPolylines(DxfEntity entity)
        {
            // Text geometry is drawn through a separate context that has default graphics settings
            // and an identity transform rather than DrawContext. pFactory collects the result.
            var pFactory = new PolylineFactory();
            WW.Cad.Drawing.GraphicsConfig graphicsConfig = new WW.Cad.Drawing.GraphicsConfig();
            var drawContext = new WW.Cad.Drawing.DrawContext.Wireframe.ModelSpace(DxfModel, graphicsConfig, Matrix4D.Identity);
            entity.Draw(drawContext, pFactory);

            foreach (var polyline in pFactory.PolylineList)
            {
                int count = polyline.Count;
                OCgp_Pnt[] occPoints = new OCgp_Pnt[count];
                double[] bulges = new double[count];
                for (int i = 0; i < count; i++)
                {
                    occPoints[i] = polyline[i].ToPoint3D().ToOccPnt();
                    // Outline points are joined only by straight segments, so every bulge is zero.
                    bulges[i] = 0;
                }
                CreatePolyline(entity, occPoints, bulges, polyline.Closed);
            }
        }

        private void ReadDxfPoint(DxfPoint point)
        {
            AddPoint(point.Position.ToOccPnt(), point);
        }

        private void ReadDxfPolyline2DSpline(DxfPolyline2DSpline polyline2DSpline)
        {
            // Only the approximation points are read. They are used as given, without an
            // object-to-world mapping, and with the default +Z normal for their bulges.
            int count = polyline2DSpline.ApproximationPoints.Count;
            OCgp_Pnt[] vertices = new OCgp_Pnt[count];
            double[] bulges = new double[count];
            for (int i = 0; i < count; i++)
            {
                vertices[i] = (polyline2DSpline.ApproximationPoints[i]).Position.ToOccPnt();
                bulges[i] = polyline2DSpline.ApproximationPoints[i].Bulge;
            }
            CreatePolyline(polyline2DSpline, vertices, bulges, polyline2DSpline.Closed);
        }

        private void ReadDxfPolyline2D(DxfPolyline2D polyline2D)
        {
            // Vertex positions are in the entity's object coordinate system and are mapped to
            // world coordinates. The entity Z axis becomes the bulge normal, as for lightweight
            // polylines.
            Matrix4D ecs2WorldMatrix = DxfUtil.GetToWCSTransform(polyline2D.ZAxis);
            int count = polyline2D.Vertices.Count;
            OCgp_Pnt[] vertices = new OCgp_Pnt[count];
            double[] bulges = new double[count];
            for (int i = 0; i < count; i++)
            {
                vertices[i] = (ecs2WorldMatrix * polyline2D.Vertices[i].Position).ToOccPnt();
                bulges[i] = polyline2D.Vertices[i].Bulge;
            }
            CreatePolyline(polyline2D, vertices, bulges, polyline2D.Closed, polyline2D.ZAxis.ToOccDir());
        }

        private void ReadDxfPolyline3D(DxfPolyline3D polyline3D)
        {
            // 3D polyline segments are always straight, so every bulge is zero and the points stay
            // in world coordinates.
            int count = polyline3D.Vertices.Count;
            OCgp_Pnt[] vertices = new OCgp_Pnt[count];
            double[] bulges = new double[count];
            for (int i = 0; i < count; i++)
            {
                vertices[i] = (polyline3D.Vertices[i]).Position.ToOccPnt();
                bulges[i] = 0.0;
            }
            CreatePolyline(polyline3D, vertices, bulges, polyline3D.Closed);
        }

        private void ReadDxfSpline(DxfSpline spline)
        {
            // When fit points exist, the control points are first recomputed from them; a failed
            // fit throws and ends the whole Read.
            if (spline.FitPoints.Count > 0 && !spline.UpdateSplineFromFitPoints())
            {
                throw new Exception("Cannot fit curve");
            }
            AddSpline(spline);
        }

        private void AddSpline(DxfSpline spline)
        {
            int degree = spline.Degree;
            int knotCount = spline.Knots.Count;
            int controlPointCount = spline.ControlPoints.Count;
            int weightCount = spline.Weights.Count;
            // Malformed splines are rejected with an exception before any geometry is built. A
            // valid definition needs knots = control points + degree + 1; for example, 5 control
            // points of degree 3 need 9 knots.
            if (degree < 1 || degree > 25)
            {
                throw new Exception("Wrong degree: " + degree);
            }
            if (knotCount < 2)
            {
                throw new Exception("Knot count error: " + knotCount);
            }
            if (knotCount != controlPointCount + degree + 1)
            {
                throw new Exception("Invalid spline definition");
            }
            // Knots are collapsed into distinct values with multiplicities, and MultiplierComparer
            // treats values within 0.001 as equal. Example: knots 0,0,0,0,1,2,2,2,2 become 0×4,
            // 1×1 and 2×4, so both arrays below have three entries.
            Dictionary<double, int> dictionary = new Dictionary<double, int>(new MultiplierComparer());
            for (int i = 0; i < knotCount; i++)
            {
                double key = spline.Knots[i];
                if (dictionary.ContainsKey(key))
                {
                    dictionary[key]++;
                }
                else
                {
                    dictionary.Add(key, 1);
                }
            }
            // These arrays are indexed from 1, hence the +1 offsets below; the using blocks
            // release them after the edge is built.
            using (OCTColgp_Array1OfPnt ctrlPoints = new OCTColgp_Array1OfPnt(1, controlPointCount))
            using (OCTColStd_Array1OfReal knots = new OCTColStd_Array1OfReal(1, dictionary.Count))
            using (OCTColStd_Array1OfInteger mults = new OCTColStd_Array1OfInteger(1, dictionary.Count))
            {
                for (int j = 0; j < controlPointCount; j++)
                {
                    ctrlPoints.SetValue(j + 1, spline.ControlPoints[j].ToOccPnt());
                }
                for (int k = 0; k < dictionary.Count; k++)
                {
                    knots.SetValue((k + 1), dictionary.ElementAt(k).Key);
                    mults.SetValue((k + 1), dictionary.ElementAt(k).Value);
                }
                // A rational spline needs exactly one weight per control point.
                if (spline.Rational)
                {
                    if (controlPointCount != weightCount)
                    {
                        throw new Exception("Wrong ctrlPoints/Weights count");
                    }
                    using (OCTColStd_Array1OfReal weights = new OCTColStd_Array1OfReal(1, weightCount))
                    {
                        for (int l = 0; l < weightCount; l++)
                        {
                            weights.SetValue((l + 1), spline.Weights[l]);
                        }
                        using (var occBSplineCurve = new OCGeom_BSplineCurve(ctrlPoints, weights, knots, mults, degree, false))
                        {
                            AddBSplineCurve(occBSplineCurve, spline);
                            return;
                        }
                    }
                }
                else
                {
                    using (var occBSplineCurve = new OCGeom_BSplineCurve(ctrlPoints, knots, mults, degree, false))
                    {
                        AddBSplineCurve(occBSplineCurve, spline);
                        return;
                    }
                }
            }
        }

        private void AddEdge(OCgp_Pnt firstPnt, OCgp_Pnt secondPnt, double bulge, DxfEntity entity, OCgp_Dir normal)
        {
            // Endpoints closer than 0.001 produce no edge; this also drops degenerate arc
            // segments.
            if (firstPnt.IsEqual(secondPnt, 0.001))
            {
                return;
            }
            // A bulge within 0.001 of zero is treated as a straight segment.
            if (System.Math.Abs(bulge) > 0.001)
            {
                // Arcs are always built counter-clockwise about normal, so a negative (clockwise)
                // bulge is handled by swapping the endpoints.
                if (bulge < 0.0)
                {
                    GALRERIO.Cad.Utils.Helpers.Swap(ref firstPnt, ref secondPnt);
                }
                double num = 0.0;
                // Bulge = tan(θ/4) for included angle θ, so num3 recovers θ and num is the
                // distance from the chord midpoint to the centre. At |bulge| = 1 the arc is a
                // semicircle, the centre lies on the midpoint and num stays 0. Example: chord 2
                // and bulge 0.5 give θ ≈ 1.855 rad, half chord 1 and num = 1 / tan(0.927) ≈ 0.75,
                // so the radius is ≈ 1.25 when the offset is perpendicular to the chord.
                if (!System.Math.Abs(bulge).EqualValue(1.0))
                {
                    double num2 = 0.5 * firstPnt.Distance(secondPnt);
                    double num3 = System.Math.Atan(System.Math.Abs(bulge)) * 4.0;
                    num = num2 / System.Math.Tan(0.5 * num3);
                }
                // The offset runs along the chord direction crossed with the normal, which is
                // perpendicular to both, and is scaled by num.
                OCgp_Vec direction = TopoExtensions.Multiply(TopoExtensions.Direction(secondPnt, firstPnt).Crossed(normal), num);
                OCgp_Pnt point = new OCgp_Pnt(secondPnt.XYZ().Added(firstPnt.XYZ()).Multiplied(0.5)).Translated(direction);
                double radius = point.Distance(secondPnt);
                // Bulged arcs turn counter-clockwise about the polyline's normal, which assumes the
                // points lie in a plane perpendicular to it.
                OCgp_Circ circ = new OCgp_Circ(new OCgp_Ax2(point, normal), radius);
                // The arc is trimmed on the full circle between the two endpoints.
                AddCirc(circ, firstPnt, secondPnt, entity);
                return;
            }
            AddLine(firstPnt, secondPnt, entity);
        }

        private void CreatePolyline(DxfEntity entity, OCgp_Pnt[] vertices, double[] bulges, bool closed, OCgp_Dir normal = null)
        {
            // Callers that pass no normal get world +Z.
            normal = normal ?? OCgp.DZ();
            var length = vertices.Length;
            // Segment i runs from vertex i to vertex i + 1 and uses bulges[i], so n vertices give
            // n − 1 segments.
            for (int i = 0; i < length - 1; i++)
            {
                AddEdge(vertices[i], vertices[i + 1], bulges[i], entity, normal);
            }
            if (closed)
            {
                // The closing segment, from the last vertex back to the first, uses the last
                // vertex's bulge.
                AddEdge(vertices[length - 1], vertices[0], bulges[length - 1], entity, normal);
            }
        }

        /// <summary>
        /// Every curve builder ends here: the edge is wrapped, style is copied from the source
        /// entity, and the result is appended to Entities.
        /// </summary>
        private void AddEdge(OCTopoDS_Edge edge, DxfEntity entity)
        {
            var dwgEdge = new DwgDxfEdge(edge);
            SetEntityDetails(dwgEdge, entity);
            Entities.Add(dwgEdge);
        }


        /// <summary>
        /// Full circle: the edge covers the whole curve, with no parameter range.
        /// </summary>
        private void AddCirc(OCgp_Circ circ, DxfEntity entity)
        {
            using (OCBRepBuilderAPI_MakeEdge edge = new OCBRepBuilderAPI_MakeEdge(circ))
            {
                // Each builder throws on failure instead of skipping, so one bad entity ends Read
                // with an exception.
                if (!edge.IsDone())
                {
                    throw new Exception("OCBRepBuilderAPI_MakeEdge is not done");
                }

                AddEdge(edge.Edge(), entity);
            }
        }

        /// <summary>
        /// Trims the ellipse between the two parameters, which are angles on its own axes.
        /// </summary>
        private void AddElips(OCgp_Elips elips, double startParameter, double endParameter, DxfEntity entity)
        {
            using (var edge = new OCBRepBuilderAPI_MakeEdge(elips, startParameter, endParameter))
            {
                if (!edge.IsDone())
                {
                    throw new Exception("OCBRepBuilderAPI_MakeEdge is not done");
                }

                AddEdge(edge.Edge(), entity);
            }
        }

        private void AddCirc(OCgp_Circ circ, double startParameter, double endParameter, DxfEntity entity)
        {
            using (OCBRepBuilderAPI_MakeEdge edge = new OCBRepBuilderAPI_MakeEdge(circ, startParameter, endParameter))
            {
                if (!edge.IsDone())
                {
                    throw new Exception("OCBRepBuilderAPI_MakeEdge is not done");
                }

                AddEdge(edge.Edge(), entity);
            }
        }

        /// <summary>
        /// The endpoints select which part of the circle becomes the edge.
        /// </summary>
        private void AddCirc(OCgp_Circ circ, OCgp_Pnt firstPnt, OCgp_Pnt secondPnt, DxfEntity entity)
        {
            using (OCBRepBuilderAPI_MakeEdge edge = new OCBRepBuilderAPI_MakeEdge(circ, firstPnt, secondPnt))
            {
                if (!edge.IsDone())
                {
                    throw new Exception("OCBRepBuilderAPI_MakeEdge is not done");
                }

                AddEdge(edge.Edge(), entity);
            }
        }

        private void AddLine(OCgp_Pnt firstPnt, OCgp_Pnt secondPnt, DxfEntity entity)
        {
            using (OCBRepBuilderAPI_MakeEdge edge = new OCBRepBuilderAPI_MakeEdge(firstPnt, secondPnt))
            {
                if (!edge.IsDone())
                {
                    throw new Exception("OCBRepBuilderAPI_MakeEdge is not done");
                }

                AddEdge(edge.Edge(), entity);
            }
        }

        private void AddBSplineCurve(OCGeom_BSplineCurve bSplineCurve, DxfEntity entity)
        {
            using (OCBRepBuilderAPI_MakeEdge edge = new OCBRepBuilderAPI_MakeEdge(bSplineCurve))
            {
                if (!edge.IsDone())
                {
                    throw new Exception("OCBRepBuilderAPI_MakeEdge is not done");
                }

                AddEdge(edge.Edge(), entity);
            }
        }

        /// <summary>
        /// Points skip the edge builders but get the same style details.
        /// </summary>
        private void AddPoint(OCgp_Pnt point, DxfEntity entity)
        {
            var dwgPoint = new DwgDxfPoint(point);
            SetEntityDetails(dwgPoint, entity);
            Entities.Add(dwgPoint);
        }

        private void SetEntityDetails(DwgDxfEntity dwgDxfEntity, DxfEntity dxfEntity)
        {
            // Style is resolved from the given source entity against DrawContext; for block
            // content this is the transformed clone.
            dwgDxfEntity.Layer = GetLayer(dxfEntity).Name;
            dwgDxfEntity.LineColor = GetColor(dxfEntity);
            dwgDxfEntity.LineType = GetLineType(dxfEntity);
            dwgDxfEntity.LineWeight = GetLineWeight(dxfEntity);
        }

    }
}
