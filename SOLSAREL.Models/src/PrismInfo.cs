/*
 * Holders for prism measurements and planar cross sections. PrismInfo stores a shape with its axes
 * and its extents, and derives CenterEdge from them. CrossSectionInfo stores one section taken at
 * a distance along the prism, with its center, axes, center line, wires and face.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
using CGpp = BELTETRA.OCDotNet.OCgp_Pnt;
using Cgv = BELTETRA.OCDotNet.OCgp_Vec;
using CRv = BELTETRA.OCDotNet.OCgp_Ax2;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Produced by ProfileDetection.GetPrismInfo. There, Axis sits at the shape's lowest extent
    /// along the axis direction, and AxisAtMid also sits at the centre of the other two extents.
    /// </summary>
    public class PrismInfo
    {
        public PrismInfo(OCTopoDS_Shape shape, OCgp_Ax2 axis,OCgp_Ax2 axisAtMid, double width, double height, double length)
        {
            Shape=shape;
            Axis = axis;
            AxisAtMid = axisAtMid;
            Width = width;
            Height = height;
            Length = length;
            CGpp start = Axis.Location();
            Cgv v = Axis.Direction().ToVec(Length);
            CGpp end = start.Translated(v);
            // The edge runs from Axis's location along its direction for Length; for example,
            // origin (0,0,0), direction +Z and Length 50 give an edge to (0,0,50).
            CenterEdge = start.MakeEdgeTo(end);
        }

        public OCTopoDS_Shape Shape { get; }

        public OCgp_Ax2 AxisAtMid { get; }

        public OCgp_Ax2 Axis { get; }

        public double Width { get; }

        public double Height { get; }

        public double Length { get; }

        public OCTopoDS_Edge CenterEdge { get; }
    }

    /// <summary>
    /// In ProfileDetection.CrossSection, axisCenter receives the mid axis moved to the section
    /// center on the base plane, and axisAtX receives the mid axis located at the section center
    /// itself.
    /// </summary>
    public class CrossSectionInfo
    {
        public CrossSectionInfo(PrismInfo prismInfo, OCgp_Ax2 axisCenter, OCgp_Ax2 axisAtX, double locationX, OCgp_Pnt locationCenter, OCTopoDS_Edge centerLine, IReadOnlyList<OCTopoDS_Wire> crossWires,OCTopoDS_Face crossface)
        {
            PrismInfo = prismInfo;
            AxisCenter = axisCenter;
            AxisAtX = axisAtX;
            XValue = locationX;
            LocationCenter = locationCenter;
            CenterEdge = centerLine;
            Wires = crossWires;
            Face = crossface;
        }

        public PrismInfo PrismInfo { get; }

        public OCgp_Ax2 AxisCenter { get; }

        public OCgp_Ax2 AxisAtX { get; }
        public double XValue { get; }
        public OCgp_Pnt LocationCenter { get; }

        public OCTopoDS_Edge CenterEdge { get; }

        public IReadOnlyList<OCTopoDS_Wire> Wires { get; }

        public OCTopoDS_Face Face { get; }

        /// <summary>
        /// Wires can be empty when the section found no edges or failed.
        /// </summary>
        public bool HasWires()
        {
            return Wires.Count > 0;
        }
    }
}
