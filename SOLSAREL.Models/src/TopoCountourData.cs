/*
 * For each edge of the outer wire, finds the face of the side shell and the face of the outer
 * shell that share it, and wraps them in EdgeOnFaces. The constructor stores the shells, wires and
 * sampling settings, then runs Calculate, passing this object to each EdgeOnFaces. AllPoints then
 * yields every EdgeOnFaces' Params in outer-wire edge order. UVOnSurface holds local surface
 * properties at a UV point on a face, with a normal that follows the face orientation.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    /// <summary>
    /// 存储拓扑边及其相邻面的信息
    /// </summary>
    public class TopoCountourData
    {
        public double Deflection { get; }
        public int Resolution { get; }

        public OCTopoDS_Shape OutShell { get; }//外侧衬板（Shell）
        public OCTopoDS_Shape SideShell { get; } //侧段衬板 （Shell）
        public OCTopoDS_Wire OuterWire { get; }//外侧衬板外边轮廓
        public OCTopoDS_Wire InnerWire { get; }//外侧衬板内边轮廓


        public IEnumerable<EdgeOnFaces> EdgesOnFaces
        {
            get { return edgesOnFaces; }
        }

        List<EdgeOnFaces> edgesOnFaces = new List<EdgeOnFaces>();

        public TopoCountourData(OCTopoDS_Shape outShell, OCTopoDS_Shape sideShell,
            OCTopoDS_Wire outerWire, OCTopoDS_Wire innerWire,double deflection=0.1,int resolution=2)
        {

            OutShell = outShell;
            SideShell = sideShell;
            OuterWire = outerWire;
            InnerWire = innerWire;
            Deflection = deflection;
            Resolution = resolution;

            // Runs last so that every property is already set when EdgeOnFaces receives this
            // object.
            Calculate();
        }

        /// <summary>
        /// 访问所有边上的参数点
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ParamOnEdge> AllPoints()
        {
            // Lazy via yield; enumeration reads edgesOnFaces as it is at that moment.
            foreach (var eof in edgesOnFaces)
            {
                foreach (var item in eof.Params)
                {
                    yield return item;
                }
            }
        }

        void Calculate()
        {
            OCTopoDS_Wire outwire = this.OuterWire;
            OCTopoDS_Shape sideShell = this.SideShell;
            OCTopoDS_Shape outShell = this.OutShell;

            OCTopTools_IndexedDataMapOfShapeListOfShape sideFacesMap = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            // Maps every edge of the shell to the faces containing it, so outer-wire edges can be
            // looked up by edge below.
            OCTopExp.MapShapesAndAncestors(sideShell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, sideFacesMap);


            OCTopTools_IndexedDataMapOfShapeListOfShape outFacesMap = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            OCTopExp.MapShapesAndAncestors(outShell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, outFacesMap);

            // Only the first ancestor face in each map is used; if an edge has an empty face list,
            // First throws InvalidOperationException.
            foreach (var edge in outwire.EdgesOfWire())
            {
                //这条边相邻的两个面
                var face1 = sideFacesMap.FindFromKey(edge).First().AsFace();
                var face2 = outFacesMap.FindFromKey(edge).First().AsFace();


                EdgeOnFaces edgefaces = new EdgeOnFaces(this, edge, face1, face2);

                edgesOnFaces.Add(edgefaces);
            }

        }




    }

    public class UVOnSurface
    {
        public UVOnSurface(ParamOnEdge parent, OCGeomLProp_SLProps props, OCgp_Pnt2d uv,OCTopoDS_Face face)
        {
            Parent = parent;
            Props = props;
            Uv = uv;
            Face = face;

            Normal = props.Normal();
            // The normal from SLProps belongs to the underlying surface, so it is flipped for a
            // reversed face to point along the face's orientation.
            if (face.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
            {
                Normal.Reverse();
            }
        }

        public ParamOnEdge Parent { get; private set; }
        public OCGeomLProp_SLProps Props { get; private set; }
        public OCgp_Pnt2d Uv { get; private set; }

        public OCgp_Dir Normal { get; private set; }
        public OCTopoDS_Face Face { get; private set; }

    }




}
