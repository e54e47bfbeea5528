/*
 * Splits the faces of Shape into those lying on a caller-supplied outer reference shape, those on
 * an inner one, and the remaining side faces. Each result is computed on first request and cached.
 * The face sets come from FacesOnShell.FindFacesOnShell, and the assembled shells, bounded wires,
 * ShapeInfo objects, side faces and edge queries are all built from those sets. Shape,
 * InfiniteOuterShell and InfiniteInnerShell must be set before the first query, because the
 * setters only store values and never clear a cache. Paired caches use index 0 for outer and 1 for
 * inner.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib
{
    public class TubeShapeSorter
    {
        private OCTopoDS_Shape _shape;

        public OCTopoDS_Shape Shape
        {
            get { return _shape; }
            // Reassigning only replaces the field; cached faces, shells, wires and the classifier
            // still describe the previous shape.
            set 
            {
                _shape = value;
            }
        }

        /// <summary>
        /// Shells assembled from each side's faces, allocated on first use by
        /// GetInnerOrOuterShellOfShape.
        /// </summary>
        private OCTopoDS_Shell[] _shells;

        private OCTopoDS_Face[] _sideFaces;

        /// <summary>
        /// Cached face sets; a subclass that fills them before the first query skips the
        /// FindFacesOnShell search, because calculation only runs while they are null.
        /// </summary>
        protected OCTopoDS_Face[] _facesOnInnerShell;
        protected OCTopoDS_Face[] _facesOnOuterShell;

        private List<OCTopoDS_Wire>[] _boudedWires = new List<OCTopoDS_Wire>[2];


        private OCBRepClass3d_SolidClassifier _solidClassifier;
        /// <summary>
        /// Classifier for the current Shape, created on first access; it is not rebuilt if Shape
        /// changes later.
        /// </summary>
        public OCBRepClass3d_SolidClassifier SolidClassifier
        {
            get
            {
                if (_solidClassifier==null)
                {
                    _solidClassifier = new OCBRepClass3d_SolidClassifier(Shape);
                }
                return _solidClassifier;
            }
        }

        /// <summary>
        /// Gathers the input shapes and every derived result for both sides into one named
        /// DebugShapes set; calling it fills all the caches as a side effect.
        /// </summary>
        public DebugShapes CreateDebugShapes()
        {
            DebugShapes ds = DebugShapes.New("Tube shape sorter");
            ds.AddShape("Shape", Shape);
            ds.AddShape("InfiniteInnerShell", InfiniteInnerShell);
            ds.AddShape("InfiniteOuterShell", InfiniteOuterShell);
            ds.AddShape("SideFacesCompound", GetSideFacesCompound());
            ds.AddWires("BoundedWires outer", GetBoundedWires(true));
            ds.AddWires("BoundedWires inner", GetBoundedWires(false));
            ds.AddShapes("GetInnerOrOuterFacesOfShape outer", GetInnerOrOuterFacesOfShape(true));
            ds.AddShapes("GetInnerOrOuterFacesOfShape inner", GetInnerOrOuterFacesOfShape(false));
            ds.AddShapes("GetSideFaces", GetSideFaces());
            return ds;
        }

        private  OCTopoDS_Compound _sideFacesCompound;

        public OCTopoDS_Shape InfiniteInnerShell
        {
            get;
            set;
        }

        public OCTopoDS_Shape InfiniteOuterShell
        {
            get;
            set;
        }

        /// <summary>
        /// Extracts wires from the shell assembled for that side, with a fixed tolerance of 0.001,
        /// and caches them; a null result is not cached, so it is recomputed on the next call.
        /// </summary>
        public List<OCTopoDS_Wire> GetBoundedWires(bool outer)
        {
            int index = outer ? 0 : 1;
            if (_boudedWires[index] == null)
            {
                double tol = 0.001;
                _boudedWires[index] = GALRERIO.Cad.CCUtils.OCUtils.GetClosedFreeBoudedWires(GetInnerOrOuterShellOfShape(outer), tol);
            }
            return _boudedWires[index];
        }

        public OCTopoDS_Shape GetInfiniteShell(bool outer)
        {
            if (outer)
            {
                return InfiniteOuterShell;
            }
            else
            {
                return InfiniteInnerShell;
            }
        }

        /// <summary>
        /// On a miss, searches Shape for the faces lying on that side's reference shell and stores
        /// them; if the search yields null, nothing is cached and the search runs again next time.
        /// </summary>
        public OCTopoDS_Face[] GetInnerOrOuterFacesOfShape(bool outer)
        {
            OCTopoDS_Face[] faces = outer ? _facesOnOuterShell : _facesOnInnerShell;
            if (faces == null)
            {
                faces = CalcInnerOrOuterFacesOfShape(outer, Shape);
                if (outer)
                {
                    _facesOnOuterShell = faces;
                }
                else
                {
                    _facesOnInnerShell = faces;
                }
            }
            return outer ? _facesOnOuterShell : _facesOnInnerShell;
        }

        private OCTopoDS_Face[] CalcInnerOrOuterFacesOfShape(bool outer, OCTopoDS_Shape shape)
        {
            return FacesOnShell.FindFacesOnShell(GetInfiniteShell(outer), shape);
        }

        /// <summary>
        /// Walks the face's edges and returns true at the first one that IsPartnerEdgesOnFaces
        /// matches against the faces of the side chosen by the flag, outer or inner.
        /// </summary>
        public bool HasPartnerEdgesOnOuterFaces(OCTopoDS_Face face, bool outer)
        {
            OCTopExp_Explorer faceEdgeExp = new OCTopExp_Explorer(face, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
            GetInnerOrOuterFacesOfShape(outer);
            while (faceEdgeExp.More())
            {
                OCTopoDS_Edge edge = OCTopoDS.Edge(faceEdgeExp.Current());
                if (IsPartnerEdgesOnFaces(edge,outer))
                {
                    return true;
                }
                faceEdgeExp.Next();
            }
            return false;
        }

        public OCTopoDS_Compound GetSideFacesCompound()
        {
            if (_sideFacesCompound == null)
            {
                _sideFacesCompound = CalcSidefaceCompound();
            }
            return _sideFacesCompound;
        }

        /// <summary>
        /// Adds the side faces to one compound with BRep_Builder, leaving the faces themselves
        /// unchanged.
        /// </summary>
        private OCTopoDS_Compound CalcSidefaceCompound()
        {
            OCBRep_Builder builder = new OCBRep_Builder();
            OCTopoDS_Compound compound = new OCTopoDS_Compound();
            builder.MakeCompound(compound);
            foreach (var item in GetSideFaces())
            {
                builder.Add(compound, item);
            }
            return compound;
        }

        public OCTopoDS_Face[] GetSideFaces()
        {
            if (_sideFaces == null)
            {
                _sideFaces = CalculateSideFaces().ToArray();
            }
            return _sideFaces;
        }

        /// <summary>
        /// Starts from the faces OCIt.Faces returns for Shape and drops those IsSame as an outer or
        /// inner face, meaning the same face regardless of orientation. Removal is deferred to a
        /// second loop because a list can't change while foreach walks it.
        /// </summary>
        private List<OCTopoDS_Face> CalculateSideFaces()
        {
            OCTopoDS_Face[] outerFaces = GetInnerOrOuterFacesOfShape(true);
            OCTopoDS_Face[] innerFaces = GetInnerOrOuterFacesOfShape(false);
            var faces = OCIt.Faces(Shape, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
            List<OCTopoDS_Face> sidefaces = new List<OCTopoDS_Face>(faces);
            List<OCTopoDS_Face> toRemove = new List<OCTopoDS_Face>();
            foreach (var item in sidefaces)
            {
                foreach (var item2 in outerFaces)
                {
                    if (item.IsSame(item2))
                    {
                        toRemove.Add(item);
                    }
                }
                foreach (var item2 in innerFaces)
                {
                    if (item.IsSame(item2))
                    {
                        toRemove.Add(item);
                    }
                }
            }
            foreach (var item in toRemove)
            {
                sidefaces.Remove(item);
            }
            return sidefaces;
        }

        /// <summary>
        /// Appends to the caller's list every edge occurrence of shape that IsPartnerOnFaces finds
        /// on the chosen side; the explorer visits an edge once per face using it, so a shared edge
        /// can be added more than once.
        /// </summary>
        public void GetPartnerEdges(OCTopoDS_Shape shape, List<OCTopoDS_Edge> edges, bool outer)
        {
            OCTopExp_Explorer exp = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
            while (exp.More())
            {
                OCTopoDS_Edge edge = OCTopoDS.Edge(exp.Current());
                if (IsPartnerOnFaces(edge, outer))
                {
                    edges.Add(edge);
                }
                exp.Next();
            }
        }

        private ShapeInfo _outerShellInfo;
        /// <summary>
        /// Built from the outer face array; GetInnerOrOuterInfo keeps a separate cache built from
        /// the assembled shell, so the two give distinct ShapeInfo objects.
        /// </summary>
        public ShapeInfo OuterShellInfo
        {
            get
            {
                if (_outerShellInfo == null)
                {
                    _outerShellInfo = new ShapeInfo(GetInnerOrOuterFacesOfShape(true));
                }
                return _outerShellInfo;
            }
        }

        private ShapeInfo _innerShellInfo;
        public ShapeInfo InnerShellInfo
        {
            get
            {
                if (_innerShellInfo == null)
                {
                    _innerShellInfo = new ShapeInfo(GetInnerOrOuterFacesOfShape(false));
                }
                return _innerShellInfo;
            }
        }

        /// <summary>
        /// Matches by TopoDS IsPartner, which accepts the same underlying edge under any location
        /// or orientation; returns at the first hit, and false when the side has no faces.
        /// </summary>
        public bool IsPartnerOnFaces(OCTopoDS_Edge edge,bool outer)
        {
            foreach (var face in GetInnerOrOuterFacesOfShape(outer))
            {
                OCTopExp_Explorer faceEdgeExp = new OCTopExp_Explorer(face, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
                while (faceEdgeExp.More())
                {
                    var face_edge = OCTopoDS.Edge(faceEdgeExp.Current());
                    if (face_edge.IsPartner(edge))
                    {
                        return true;
                    }
                    faceEdgeExp.Next();
                }
            }
            return false;
        }


        private ShapeInfo[] _shellInfo;
        public ShapeInfo GetInnerOrOuterInfo(bool outer)
        {
            if (_shellInfo == null)
            {
                _shellInfo = new ShapeInfo[2];
            }
            int index = outer ? 0 : 1;
            if (_shellInfo[index] == null)
            {
                _shellInfo[index] = new ShapeInfo(GetInnerOrOuterShellOfShape(outer));
            }

            return _shellInfo[index];
        }

        /// <summary>
        /// Lazily assembles and caches the shell for one side; GetBoundedWires and
        /// GetInnerOrOuterInfo both work from this shell.
        /// </summary>
        public OCTopoDS_Shell GetInnerOrOuterShellOfShape(bool outer)
        {
            if (_shells == null)
            {
                _shells = new OCTopoDS_Shell[2];
            }
            int index = outer ? 0 : 1;
            if (_shells[index] == null)
            {
                _shells[index] = CalculateInnerOrOuterShell(outer);
            }
            return _shells[index];
        }

        /// <summary>
        /// Adds the side's faces to an empty shell as they are, with no sewing or orientation
        /// check; an empty face set gives an empty shell.
        /// </summary>
        private OCTopoDS_Shell CalculateInnerOrOuterShell(bool outer)
        {
            var faces = GetInnerOrOuterFacesOfShape(outer);
            OCBRep_Builder builder = new OCBRep_Builder();
            OCTopoDS_Shell shell = new OCTopoDS_Shell();
            builder.MakeShell(shell);
            foreach (var face in faces)
            {
                builder.Add(shell, face);
            }
            return shell;
        }

        /// <summary>
        /// Same walk as IsPartnerOnFaces, but each pair is tested with OCBRepTools.Compare instead
        /// of IsPartner.
        /// </summary>
        public bool IsPartnerEdgesOnFaces(OCTopoDS_Edge edge,bool outer)
        {
            foreach (var face in GetInnerOrOuterFacesOfShape(outer))
            {
                OCTopExp_Explorer faceEdgeExp = new OCTopExp_Explorer(face, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
                while (faceEdgeExp.More())
                {
                    var face_edge = OCTopoDS.Edge(faceEdgeExp.Current());
                    if (OCBRepTools.Compare(face_edge, edge))
                    {
                        return true;
                    }
                    faceEdgeExp.Next();
                }
            }
            return false;
        }

        /// <summary>
        /// Collects each face occurrence of Shape except those with INTERNAL orientation.
        /// </summary>
        public OCTopoDS_Face[] GetAllFaces()
        {
            List<OCTopoDS_Face> fcs = new List<OCTopoDS_Face>();
            OCTopExp_Explorer exp = new OCTopExp_Explorer(Shape, OCTopAbs_ShapeEnum.TopAbs_FACE, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
            while (exp.More())
            {
                if (OCTopoDS.Face(exp.Current()).Orientation()!= (OCTopAbs_Orientation.TopAbs_INTERNAL))
                {
                    fcs.Add(OCTopoDS.Face(exp.Current()));
                }
                exp.Next();
            }
            return fcs.ToArray();      
        }

        /// <summary>
        /// Returns every edge occurrence, so an edge shared by two faces appears twice.
        /// </summary>
        public OCTopoDS_Edge[] GetAllEdges()
        {
            List<OCTopoDS_Edge> edges = new List<OCTopoDS_Edge>();
            OCTopExp_Explorer exp = new OCTopExp_Explorer(Shape, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
            while (exp.More())
            {
                edges.Add(OCTopoDS.Edge(exp.Current()));
                exp.Next();
            }
            return edges.ToArray();
        }

        /// <summary>
        /// Returns the edges that occur only once across the side's faces, which are the edges
        /// where the face set meets other faces or ends.
        /// </summary>
        public OCTopoDS_Edge[] EdgesOnInnerOrOuter(bool outer)
        {
            List<OCTopoDS_Edge> edges = new List<OCTopoDS_Edge>();
            foreach (OCTopoDS_Face face in GetInnerOrOuterFacesOfShape(outer))
            {
                OCTopExp_Explorer exp = new OCTopExp_Explorer(face, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
                while (exp.More())
                {
                    var edge = OCTopoDS.Edge(exp.Current());
                    edges.Add(edge);
                    exp.Next();
                }
            }

            List<OCTopoDS_Edge> toremove = new List<OCTopoDS_Edge>();
            // Every pair found by IsPartner is marked. For example, two adjacent faces with four
            // edges each give 8 collected edges; the shared edge appears twice, both copies are
            // dropped, and 6 remain. A seam edge that occurs twice in one face is dropped the same
            // way.
            for (int i = 0; i < edges.Count; i++)
            {
                OCTopoDS_Edge edgei = edges[i];
                for (int j = i + 1; j < edges.Count; j++)
                {
                    OCTopoDS_Edge edgej = edges[j];
                    if (edgej.IsPartner(edgei))
                    {
                        toremove.Add(edgei);
                        toremove.Add(edgej);
                    }
                }
            }
            foreach (var item in toremove)
            {
                edges.Remove(item);
            }
            return edges.ToArray();
        }
    }
}
