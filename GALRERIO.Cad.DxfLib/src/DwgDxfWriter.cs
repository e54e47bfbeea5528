/*
 * Builds one in-memory DXF model from kernel edges and points, then saves it to a file with Write.
 * AddEdge reads each edge's underlying curve and its parameter range. It turns lines, circles,
 * ellipses and B-splines into matching DXF entities. Any other curve, and B-splines when
 * ExportSplines is false, is sampled into a simplified 2D polyline instead. Every entity goes
 * through AddEntity, which sets the layer and any given colour, line type and weight, creating
 * layers and line types in the model the first time they are used. Deflection and
 * MinimalElementLength, set in the constructor, control how densely curves are sampled and when
 * short arcs become straight lines.
 */
using BELTETRA.OCDotNet;
using WW.Math;
using WW.Math.Geometry;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Drawing;
using System.Collections.Generic;
using System.Linq;
using System;
using GALRERIO.Cad.Utils;
using GALRERIO.Cad.DxfLib.Helpers;
using Drawing = System.Drawing;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.DxfLib
{
    public class DwgDxfWriter
    {
        /// <summary>
        /// scale is the Deflection, both the sampling spacing and the simplification tolerance for
        /// curves turned into polylines. Circles and ellipses shorter than lineScale
        /// (MinimalElementLength) become straight lines.
        /// </summary>
        public DwgDxfWriter(bool exportSplines = true, double scale = 0.05, double lineScale = 0.1)
        {
            // Starts with an empty model; every Add call appends to this same model until Write
            // saves it.
            DxfModel = new DxfModel();
            ExportSplines = exportSplines;
            Deflection = scale;
            MinimalElementLength = lineScale;
        }

        public void Write(string path)
        {
            // Saves everything added so far; more entities can still be added and written again
            // afterwards.
            DxfWriter.Write(path, DxfModel);
        }

        /// <summary>
        /// Creates the layer if needed, then sets only the properties that were passed. A null
        /// colour, Unknown line type or weight -1 leaves the existing value alone, so calling this
        /// again for the same name only updates it.
        /// </summary>
        public void AddLayer(string name, Drawing.Color? color, DwgDxfLineType lineType = DwgDxfLineType.Unknown,
            int lineWeight = -1)
        {
            var layer = GetOrCreateLayer(name);
            if (color != null)
            {
                layer.Color = (Color) (Drawing.Color) color;
            }

            if (lineType != DwgDxfLineType.Unknown)
            {
                layer.LineType = GetOrCreateLineType(lineType);
            }

            if (lineWeight != -1)
            {
                // The weight is narrowed to short, so the caller must pass a value that fits.
                layer.LineWeight = (short) lineWeight;
            }
        }

        /// <summary>
        /// The layer name is the lookup key, so a repeated name returns the same layer object that
        /// AddLayer and AddEntity both change.
        /// </summary>
        DxfLayer GetOrCreateLayer(string name)
        {
            if (!DxfModel.Layers.Contains(name))
            {
                DxfModel.Layers.Add(new DxfLayer(name));
            }

            return DxfModel.Layers[name];
        }

        public void AddEdges(IEnumerable<OCTopoDS_Edge> edges, string layer = "0", Drawing.Color? lineColor = null,
            DwgDxfLineType lineType = DwgDxfLineType.Unknown, int lineWeight = -1)
        {
            // A null sequence is ignored rather than throwing.
            if (edges == null)
            {
                return;
            }

            foreach (var edge in edges)
            {
                AddEdge(edge, layer, lineColor, lineType, lineWeight);
            }
        }

        public void AddEdge(OCTopoDS_Edge edge, string layer, Drawing.Color? lineColor,
            DwgDxfLineType lineType = DwgDxfLineType.Unknown, int lineWeight = -1)
        {
            // The curve comes with the edge's trimmed parameter range, and every case below uses
            // that range. The curve is disposed once the entity has been built.
            using (var curve = OCUtils.GetCurveFromEdge(edge, out var startParam, out var endParam))
            {
                DxfEntity entity = null;
                TypeSwitch.On<OCGeom_Curve>(curve)
                    .Case<OCGeom_Line>(line => { entity = AddLine(line, startParam, endParam); })
                    .Case<OCGeom_Circle>(circle => { entity = AddCircle(circle, startParam, endParam); })
                    .Case<OCGeom_Ellipse>(ellipse => { entity = AddEllipse(ellipse, startParam, endParam); })
                    .Case<OCGeom_BSplineCurve>(bSpline =>
                    {
                        // With ExportSplines off, B-splines are sampled through AddPolyline just
                        // like any curve type that has no case here.
                        entity = ExportSplines ? AddBSpline(bSpline) : AddPolyline(edge, startParam, endParam);
                    })
                    .Default(defaultCurve => { entity = AddPolyline(edge, startParam, endParam); });
                if (entity != null)
                {
                    AddEntity(entity, layer, lineColor, lineType, lineWeight);
                }
            }
        }

        DxfEntity AddLine(OCGeom_Line line, double startParam, double endParam)
        {
            // The line is evaluated at both parameters, so the DXF segment covers only the edge's
            // trimmed part of the unbounded line.
            var start = line.Value(startParam);
            var end = line.Value(endParam);
            return new DxfLine(start.ToCadLibPoint3D(), end.ToCadLibPoint3D());
        }

        DxfEntity AddCircle(OCGeom_Circle circle, double startParam, double endParam)
        {
            var location = circle.Location();
            var start = circle.Value(startParam);
            var end = circle.Value(endParam);
            var length = circle.Lenght(startParam, endParam);
            // Example: with MinimalElementLength 0.1, an arc 0.08 long becomes a straight chord
            // from its start point to its end point.
            if (length < MinimalElementLength)
            {
                // DxfArcs are not flattened by the WireframeGraphicsWriter if the minimal length is smaller than Deflection/2.
                return new DxfLine(start.ToCadLibPoint3D(), end.ToCadLibPoint3D());
            }

            // A full circle needs matching end points and a length equal to the circumference. For
            // example, radius 1 over parameters 0 to 2π gives a length of about 6.283.
            if (start.EqualPoint(end) && length.EqualValue(2 * System.Math.PI * circle.Radius()))
            {
                // Full circle
                return new DxfCircle(location.ToCadLibPoint3D(), circle.Radius());
            }

            // x-axis of dwg-file points to east, rotate radians accordingly
            var degreeToConvert = circle.XAxis().Direction().AngleWithRef(OCGP.XDir(), OCGP.ZDir());
            // If the axis is not within 0.01 of +Z, the parameters are negated and swapped so that
            // start stays below end. For example, 0.5..1.0 becomes -1.0..-0.5.
            if (!circle.Axis().Direction().IsEqual(OCGP.ZDir(), 0.01))
            {
                // Axis of circle does not point upwards. DwgTools convert them incorrectly
                // to dwg. We have to mirror them - that gives a properly rendered arc in dwgdirect but keeps autocad happy
                startParam = -startParam;
                endParam = -endParam;
                GALRERIO.Cad.Utils.Helpers.Swap(ref startParam, ref endParam);
            }

            // Subtracting the signed angle from the global X axis to the circle's X axis measures
            // the angles from global X. Example: if the circle's X axis is turned +π/2, that angle
            // is -π/2, so parameter 0 becomes π/2. No normal is passed, only centre, radius and
            // the two shifted angles.
            return new DxfArc(location.ToCadLibPoint3D(), circle.Radius(), startParam - degreeToConvert, endParam - degreeToConvert);
        }

        DxfEntity AddEllipse(OCGeom_Ellipse ellipse, double startParam, double endParam)
        {
            // The major axis is given as a vector from the centre, whose length is the major
            // radius, as DXF ellipses store it.
            var majorAxisVector = ellipse.XAxis().Direction().Multiply(ellipse.MajorRadius()).ToCadLibVector3D();
            var start = ellipse.Value(startParam);
            var end = ellipse.Value(endParam);
            if (ellipse.Lenght(startParam, endParam) < MinimalElementLength)
            {
                // MnM Tools converts short entities very slow because it does not flatten them with the given deflection tolerance
                return new DxfLine(start.ToCadLibPoint3D(), end.ToCadLibPoint3D());
            }

            // The centre comes from the axis location and the normal from the axis direction. The
            // ratio is minor over major, so radii 2 and 4 give 0.5. The parameters are passed on
            // unchanged.
            return new DxfEllipse(ellipse.Axis().ToCadLibPoint3D(), majorAxisVector,
                ellipse.MinorRadius() / ellipse.MajorRadius(), ellipse.Axis().ToCadLibVector3D(),
                startParam, endParam);
        }

        DxfEntity AddBSpline(OCGeom_BSplineCurve bSpline)
        {
            // The kernel indexes poles, knots and weights from 1, so these loops run from 1 to the
            // count inclusive.
            var dxfBSpline = new DxfSpline(bSpline.Degree());
            for (var i = 1; i <= bSpline.NbPoles(); i++)
            {
                dxfBSpline.ControlPoints.Add(bSpline.Pole(i).ToCadLibPoint3D());
            }

            for (var i = 1; i <= bSpline.NbKnots(); i++)
            {
                // Each distinct knot is repeated by its multiplicity to build the flat knot
                // vector. A knot 0 of multiplicity 4 adds four zeros.
                for (var j = 0; j < bSpline.Multiplicity(i); j++)
                {
                    dxfBSpline.Knots.Add(bSpline.Knot(i));
                }
            }

            if (bSpline.IsRational())
            {
                // Weights are written only for rational curves, one for each pole, so the weight
                // list lines up with the control points.
                for (var i = 1; i <= bSpline.NbPoles(); i++)
                {
                    dxfBSpline.Weights.Add(bSpline.Weight(i));
                }
            }

            dxfBSpline.Closed = bSpline.IsClosed();
            dxfBSpline.IsPeriodic = bSpline.IsPeriodic();
            dxfBSpline.Rational = bSpline.IsRational();

            return dxfBSpline;
        }

        DxfEntity AddPolyline(OCTopoDS_Edge edge, double startParam, double endParam)
        {
            var C = new OCBRepAdaptor_Curve(edge);
            // Taking the larger parameter as start and the smaller as end makes the sampling run
            // upward whatever order the edge gives.
            var start = System.Math.Max(startParam, endParam);
            var end = System.Math.Min(startParam, endParam);
            var edgeLength = OCGCPnts_AbscissaPoint.Length(C, end, start);
            // The step is the parameter spacing that puts samples about 2×Deflection apart along
            // the curve. Example: a range of 0..10, a length of 20 and Deflection 0.05 give 200
            // intervals, so the step is 0.05.
            var flattenStep = (start - end) / (edgeLength / (2 * Deflection));
            var curve = edge.Curve();
            var pointsList = new List<OCgp_Pnt>();
            // The loop stops before the upper parameter, which is added next, so the endpoint is
            // always included even when the range is not a whole number of steps.
            for (var p = end; p < start; p += flattenStep)
            {
                pointsList.Add(curve.Value(p));
            }

            pointsList.Add(curve.Value(start));

            // Douglas–Peucker drops the points that lie within Deflection of the simplified line,
            // so Deflection serves both as the sampling spacing and as the tolerance.
            var simplifiedPoints = PolylineSimplify.DouglasPeuckerSimplify(pointsList.ToArray(), Deflection);

            // The conversion keeps only X and Y, so the output lies flat in the XY plane.
            return (simplifiedPoints).ToDxfPolyline2D();
        }

        public void AddPoints(IEnumerable<OCgp_Pnt> points, string layer, Drawing.Color? lineColor = null,
            DwgDxfLineType lineType = DwgDxfLineType.Unknown, int lineWeight = -1)
        {
            if (points == null)
            {
                return;
            }

            foreach (var point in points)
            {
                AddPoint(point, layer, lineColor, lineType, lineWeight);
            }
        }

        public void AddPoint(OCgp_Pnt point, string layer, Drawing.Color? lineColor = null,
            DwgDxfLineType lineType = DwgDxfLineType.Unknown, int lineWeight = -1)
        {
            // A null point is skipped without adding anything.
            if (point == null)
            {
                return;
            }

            var dxfPoint = new DxfPoint(point.ToCadLibPoint3D());
            AddEntity(dxfPoint, layer, lineColor, lineType, lineWeight);
        }

        public void AddEntity(DxfEntity entity, string layer, Drawing.Color? lineColor = null,
            DwgDxfLineType lineType = DwgDxfLineType.Unknown, int lineWeight = -1)
        {
            {
                // The layer is created on demand, so any name works here even if AddLayer was
                // never called for it.
                entity.Layer = GetOrCreateLayer(layer);
                if (lineColor != null)
                {
                    entity.Color = EntityColor.CreateFrom((Color) (Drawing.Color) lineColor);
                }

                if (lineType != DwgDxfLineType.Unknown)
                {
                    entity.LineType = GetOrCreateLineType(lineType);
                }

                if (lineWeight != -1)
                {
                    entity.LineWeight = (short) lineWeight;
                }

                // The entity is added even when no optional property was set; it then takes the
                // layer's settings.
                DxfModel.Entities.Add(entity);
            }
        }

        DxfLineType GetOrCreateLineType(DwgDxfLineType lineType)
        {
            // Looks up, or builds and registers, a line type named after the enum value
            // (e.g. "Dashed") with an empty pattern array.
            var name = lineType.ToString();
            if (!DxfModel.LineTypes.Contains(name))
            {
                DxfModel.LineTypes.Add(new DxfLineType(name, Array.Empty<double>()));
            }

            return DxfModel.LineTypes[name];
        }

        /// <summary>
        /// The model can be replaced. Later Add calls and Write then use the new model, and layers
        /// and line types created earlier stay in the old one.
        /// </summary>
        public DxfModel DxfModel { get; set; }
        public bool ExportSplines { get; set; }
        public double Deflection { get; set; }
        public double MinimalElementLength { get; set; }
    }
}
