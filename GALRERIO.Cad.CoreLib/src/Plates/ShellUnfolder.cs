/*
 * Flattens a sheet-metal shell made of planar faces joined by cylindrical bend faces. The
 * constructor merges tangent cylindrical faces, wraps each plane as a PlanerPart and each cylinder
 * as a BendPart, links parts that touch, picks the largest plane as the fixed master and builds a
 * parent tree outward from it. IsDone is true only if every check passes. UnfoldShell then walks
 * that tree: it rotates child plates flat, shifts them by each bend length, replaces each bend by
 * a flat strip, and joins everything into one shell and one fused face, from which cutting edges
 * are detected. UnfoldShell starts from MasterPlaner, which the constructor sets only once parts
 * and connections were built.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class ShellUnfolder
    {
        /// <summary>
        /// Largest-area plate, chosen in SetMasterPlane; it stays in place and is the root for
        /// SetParent, UnbendShell and TranslateShell.
        /// </summary>
        public PlanerPart MasterPlaner;
        /// <summary>
        /// Built from the shape after tangent cylindrical faces are unified, not from the shape as
        /// passed in.
        /// </summary>
        public ShapeInfo ShapeInfo;
        private ShapeInfo _unfoldedShapeInfo;
        private OCTopoDS_Shape _unfoldedShape;
        private OCTopoDS_Face _planerFace;
        /// <summary>
        /// Filled only when UnfoldShell succeeds; HasCuttingEdges treats null and empty alike.
        /// </summary>
        private List<OCTopoDS_Edge> _cuttingEdges;

        public OCTopoDS_Face PlanerFace
        {
            get
            {
                return _planerFace;
            }
        }

        public ShapeInfo UnfoldedShapeInfo
        {
            get
            {
                return _unfoldedShapeInfo;
            }
        }

        public OCTopoDS_Shape UnfoldedShape
        {
            get
            {
                return _unfoldedShape;
            }
        }

        public ShellUnfolder(OCTopoDS_Shape shape)
            : this(new ShapeInfo(shape))
        {
        }


        public List<BendPart> BendParts = new List<BendPart>();
        public List<PlanerPart> PlateParts = new List<PlanerPart>();

        public ShellUnfolder(ShapeInfo info)
        {
            this.IsDone = false;

            var shape = info.Shape;

            // 圆柱形面相切统一
            shape = UnifyCylindricalFaces.Unify(shape);

            // The unified shape is wrapped in a new ShapeInfo so that every later step sees the
            // merged cylinders rather than the original faces.
            this.ShapeInfo = new ShapeInfo(shape);

            // Each stage stops at the first failure, leaving IsDone false; BuildConnections also
            // sets MasterPlaner and the parent links that UnfoldShell needs.
            if (!BuildParts(ShapeInfo)) return;

            if (!BuildConnections()) return;

            if (!IsValidShel()) return;

            this.IsDone = true;
        }

        public bool HasCuttingEdges
        {
            get
            {
                return _cuttingEdges != null && _cuttingEdges.Count > 0;
            }
        }

        public List<OCTopoDS_Edge> CuttingEdges
        {
            get
            {
                return _cuttingEdges;
            }
        }

        /// <summary>
        /// Steps run in a fixed order: rotations come before translations, and
        /// ConvertRadiusPartTo2D must fill NewFaceOfBend before BuildFinalPlanerFace collects it.
        /// Returns true only if both the shell and the fused face were built; an exception from
        /// BuildNewPlanerFaceForBend is not caught here.
        /// </summary>
        public bool UnfoldShell()
        {
            // Earlier results are cleared so a failed run leaves no previous shape or face in
            // place.
            _unfoldedShape = null;
            _planerFace = null;

            new DebugShapes("Shape to unfold")
                .AddShape("ShapeInfo.Shape", ShapeInfo.Shape);
            ShowPlateParts("after SetMasterPlane", MasterPlaner, PlateParts, BendParts);

            UnbendShell(this.MasterPlaner);

            ShowPlateParts("after UnbendShell", MasterPlaner, PlateParts, BendParts);

            TranslateShell(this.MasterPlaner);

            ShowPlateParts("after TranslateShell", MasterPlaner, PlateParts, BendParts);

            ConvertRadiusPartTo2D();

            ShowPlateParts("after ConvertRadiusPartTo2D", MasterPlaner, PlateParts, BendParts);

            BuildFinalPlanerFace();

            var result = this.UnfoldedShape != null && this.PlanerFace != null;

            if (result)
            {
                // Cutting edges are searched only when both results exist.
                _cuttingEdges = CuttingLinesForBendedPlate.Detect(this.UnfoldedShape, this.PlanerFace);
            }

            return result;
        }

        private void SetMasterPlane()
        {
            // The strict comparison keeps the first plate when two share the largest area; with no
            // plates MasterPlaner is left unchanged.
            double maxArea = double.MinValue;
            foreach (var planer in this.PlateParts)
            {
                if (planer.FaceInfo.Area > maxArea)
                {
                    maxArea = planer.FaceInfo.Area;
                    this.MasterPlaner = planer;
                }
            }
        }

        /// <summary>
        /// Debug output only; nothing is emitted before a master plane exists. Bends without a flat
        /// face yet are skipped, as is the case before ConvertRadiusPartTo2D.
        /// </summary>
        private void ShowPlateParts(string name, PlanerPart masterPlane, List<PlanerPart> plateParts, List<BendPart> bendParts)
        {
            if (masterPlane == null)
            {
                return;
            }

            var shapes = DebugShapes.New(name);
            shapes.AddShape("MasterPlaner", masterPlane.FaceInfo.Face);

            var ss = shapes.AddSubShape("PlanerPart");
            foreach (var planerPart in plateParts)
            {
                ss.AddShape("planerPart.Face", planerPart.FaceInfo.Face);
            }

            var ss2 = shapes.AddSubShape("BendPart");
            foreach (var bendPart in bendParts)
            {
                ss2.AddShape("bendPart.Face", bendPart.FaceInfo.Face);
            }

            var ss3 = shapes.AddSubShape("NewFaceOfBends");
            foreach (var bendPart in bendParts)
            {
                if (bendPart.NewFaceOfBend != null)
                {
                    ss3.AddShape("bendPart.NewFaceOfBend", bendPart.NewFaceOfBend.Face);
                }
            }
        }

        /// <summary>
        /// Produces two results from the same face list, the moved plate faces plus the flat bend
        /// faces: a sewn shell in UnfoldedShape and a single fused face in PlanerFace.
        /// </summary>
        private void BuildFinalPlanerFace()
        {
            var faces = new List<FaceInfo>();
            faces.AddRange(PlateParts.Select(planer => planer.FaceInfo));
            faces.AddRange(BendParts.Select(b => b.NewFaceOfBend));
            this._unfoldedShapeInfo = new ShapeInfo(faces);

            this._unfoldedShape = _unfoldedShapeInfo.BuildShellFromFaces();

            FuseToSingleFace(faces);

        }

        private void FuseToSingleFace(List<FaceInfo> faces)
        {
            try
            {
                // Any exception during fusion is swallowed and leaves PlanerFace null, which makes
                // UnfoldShell report failure.
                _planerFace = ShapeInfo.FusePlanerFacesToOneFace(faces);
    
            }
            catch
            {
                _planerFace = null;
            }
        }

        /// <summary>
        /// 将圆角部分转换到平面    
        /// </summary>
        private void ConvertRadiusPartTo2D()
        {
            foreach (var bendPart in this.BendParts)
            {
                FaceInfo newPlanerFace = BuildNewPlanerFaceForBend(bendPart);
                bendPart.NewFaceOfBend = newPlanerFace;
            }
        }

        /// <summary>
        /// Develops one bend into a flat face. The 2D curve of each edge in the cylinder's UV space
        /// is sampled and shifted so the vertex shared with the parent plate sits at the origin.
        /// Its u coordinate is then stretched so the bend's width becomes its bend length. The
        /// resulting wires form a face that is placed in the cylinder's tangent plane at that
        /// vertex.
        /// </summary>
        private static FaceInfo BuildNewPlanerFaceForBend(BendPart b)
        {
            var bendFace = b.FaceInfo;
            var s = bendFace.Surface;

            // Together with the radius this forms the X scale angle * r: for BendLength 2.8,
            // ArcLength 3.14 and r 2 the factor is about 0.89 * 2 = 1.78, so a u span of 1.5708
            // rad becomes about 2.8.
            var angle = b.BendLength / b.ArcLength;

            b.Wires2D = new List<OCTopoDS_Wire>();

            var translateDir = b.ParentPlaner.AxisNormalToPlane.Direction();
            var axis = b.AxisOfRotation.Location();
            var r = bendFace.Cylindrical.Radius();

            var pairs = b.FaceInfo.GetSharedVertices(b.ParentPlaner.FaceInfo);
            // Without a shared vertex there is no origin for the flat strip, so the method throws.
            if (pairs.Count == 0)
            {
                throw new Exception("No shared vertices bend and ParentPlaner");
            }
            // Only the first shared vertex is used as the origin, both in 3D and in UV.
            var connectionPnt = pairs[0].V1.Point;
            var connectionUV = pairs[0].V1.Params.To3D();

            OCgp_Vec d1u = new OCgp_Vec();
            OCgp_Vec d1v = new OCgp_Vec();
            // The surface derivatives at the connection point give the tangent plane: d1u crossed
            // with d1v is its normal and d1u its X direction.
            s.D1(connectionUV.X(), connectionUV.Y(), connectionPnt, d1u, d1v);

            var ax3 = new OCgp_Ax3(new OCgp_Pnt(), OCgp.DZ(), OCgp.DX());
            var ax = new OCgp_Ax3(connectionPnt, d1u.Crossed(d1v).ToDir(), d1u.ToDir());

            // 从old坐标系转到new坐标系的变换
            var trans = new OCgp_Trsf();
            // Maps the global XY frame onto that tangent frame, so a face built in XY is moved
            // onto the plane touching the bend at the connection vertex.
            trans.SetDisplacement(ax3, ax);

            var newWire3Ds = new List<OCTopoDS_Wire>();
            foreach (var wire in b.FaceInfo.Wires)
            {
                var es = new List<OCTopoDS_Edge>();

                foreach (var edge in wire.EdgesOfWire())
                {
                    var e = new EdgeInfo(edge, b.FaceInfo);

                    var cs = e.CurveOnSurface;

                    // Samples the edge's 2D curve on the cylinder between its parameter bounds
                    // with deflection 0.01.
                    var ud = new OCGCPnts_QuasiUniformDeflection(new OCGeom2dAdaptor_Curve(cs.Curve), 0.01, cs.p1, cs.p2, OCGeomAbs_Shape.GeomAbs_C1);
                    // Each pair of consecutive samples becomes one straight edge, so the loop
                    // stops one short of NbPoints.
                    for (var i = 1; i < ud.NbPoints(); i++)
                    {
                        var p = ud.Value(i);
                        // Only X and Y are made relative; Z is kept as sampled.
                        p = GetSignedPointRelativeToConnectionPoint(p, connectionUV);
                        p.SetX(p.X() * angle * r);

                        var p2 = ud.Value(i + 1);
                        p2 = GetSignedPointRelativeToConnectionPoint(p2, connectionUV);
                        p2.SetX(p2.X() * angle * r);

                        es.Add(OCUtils.MakeEdge(p, p2));
                    }
                }

                var edges = es;

                // Edges whose ends lie within 0.001 are joined, and one source wire can yield
                // several wires.
                var newWire3D = edges.ConnectEdgesToWires(0.001);
                newWire3Ds.AddRange(newWire3D);
                // Only the first joined wire is recorded. It is in the untransformed frame, not in
                // the placed face, and FirstOrDefault yields null when joining produced nothing.
                b.WireMap.Mappings.Add(new WireMapping() {
                    Wire2D = newWire3D.FirstOrDefault(),
                    Wire3D = wire,
                });
            }

            b.Wires2D.AddRange(newWire3Ds);

            var face = new FaceInfo(BuildPlanerFaceFromWires(newWire3Ds));

            // Wires2D keep the untransformed coordinates; only the returned face is moved into
            // place.
            var newFace = face.TransFormed(trans);

            return newFace;
        }

        /// <summary>
        /// Subtracts the reference point's X and Y and keeps the input Z: (5, 3, 0) relative to (2,
        /// 1, 7) gives (3, 2, 0).
        /// </summary>
        public static OCgp_Pnt GetSignedPointRelativeToConnectionPoint(OCgp_Pnt pnt, OCgp_Pnt connectionPnt)
        {
            var pnt2 = new OCgp_Pnt();
            pnt2.SetX(pnt.X() - connectionPnt.X());
            pnt2.SetY(pnt.Y() - connectionPnt.Y());
            pnt2.SetZ(pnt.Z());

            return pnt2;
        }

        public static OCTopoDS_Face BuildPlanerFaceFromWires(List<OCTopoDS_Wire> wireList)
        {
            return OCUtils.BuildPlanerFaceFromWires(wireList);
        }

        /// <summary>
        /// Walks every sample and scales X. Segments whose ends coincide per OCUtils.EqualPoint are
        /// skipped, so no zero-length edge is added.
        /// </summary>
        public static void AddEdgesFromUniformDeflection(OCGCPnts_QuasiUniformDeflection ud, List<OCTopoDS_Edge> edges, double scale)
        {
            OCgp_Pnt lastPoint = null;
            for (var i = 1; i <= ud.NbPoints(); i++)
            {
                var p = ud.Value(i);
                p.SetX(p.X() * scale);

                if (lastPoint != null && !OCUtils.EqualPoint(lastPoint, p))
                {
                    edges.Add(OCUtils.MakeEdge(lastPoint, p));
                }

                lastPoint = p;
            }
        }

        public static List<OCTopoDS_Wire> BuildWireFromEdges(List<OCTopoDS_Edge> edges)
        {
            var wireList = new List<OCTopoDS_Wire>();
            // Uses the same 0.001 joining tolerance as the bend wires.
            edges.ConnectEdgesToWires(wireList, 0.001);
            return wireList;
        }

        /// <summary>
        /// Faces that are neither planar nor cylindrical are ignored. Fails unless there is at
        /// least one plate and one bend.
        /// </summary>
        private bool BuildParts(ShapeInfo shapeInfo)
        {
            var planeFaces = shapeInfo.Faces.Where(f => f.IsPlane);
            foreach (var facePlanerInfo in planeFaces)
            {
                this.PlateParts.Add(new PlanerPart(facePlanerInfo));
            }

            var bendFaces = shapeInfo.Faces.Where(f => f.IsCylindrical);
            foreach (var faceCylinderInfo in bendFaces)
            {
                this.BendParts.Add(new BendPart(faceCylinderInfo));
            }

            return this.PlateParts.Count > 0 && this.BendParts.Count > 0;
        }

        /// <summary>
        /// Every plate–bend pair is tested, so the cost grows with plates times bends. A bend or
        /// plate without a neighbour fails the build before the master plane is chosen.
        /// </summary>
        private bool BuildConnections()
        {
            foreach (var planer in this.PlateParts)
            {
                foreach (var bend in this.BendParts)
                {
                    if (ShapeInfo.IsConnected(planer.FaceInfo, bend.FaceInfo))
                    {
                        bend.Planers.Add(planer);
                        planer.Bends.Add(bend);
                    }
                }
            }

            if (this.BendParts.Any(b => b.Planers.Count == 0)) return false;

            if (this.PlateParts.Any(p => p.Bends.Count == 0)) return false;

            SetMasterPlane();

            SetParent(this.MasterPlaner);

            return true;
        }

        /// <summary>
        /// 递归设置planer的parentBend
        /// </summary>
        /// <param name="planer"></param>
        private void SetParent(PlanerPart planer)
        {
            // All bends touching this plate that have no parent yet become its children. For the
            // master plate this is every bend it touches, so its ParentBend ends up null.
            var childBends = planer.Bends.Where(bendPart => bendPart.ParentPlaner == null);
            foreach (var bend in childBends)
            {
                bend.ParentPlaner = planer;
            }

            // ParentBend is a bend whose parent is another plate, that is, the bend through which
            // this plate was reached.
            planer.ParentBend = planer.Bends.FirstOrDefault(bendPart => bendPart.ParentPlaner != planer);

            var bends = planer.ChildBends();
            foreach (var bend in bends)
            {
                // Only plates without a ParentBend are entered, so a plate already reached through
                // one bend is not entered again through another.
                var bendPlaners = bend.Planers.Where(planerPart => planerPart != planer && planerPart.ParentBend == null);
                foreach (var bendPlaner in bendPlaners)
                {
                    SetParent(bendPlaner);
                }
            }
        }

        /// <summary>
        /// 递归拉直
        /// </summary>
        /// <param name="part"></param>
        public void UnbendShell(PlanerPart part)
        {
            // Read once before the loop; each child's normal is compared with this plate's normal.
            var startAxisNormal = part.AxisNormalToPlane.Direction();

            var bends = part.ChildBends();
            foreach (var bend in bends)
            {
                var planers = bend.ChildPlaners();
                foreach (var planer in planers)
                {
                    var axisNormal = planer.AxisNormalToPlane.Direction();

                    var axis = new OCgp_Ax1(bend.AxisOfRotation);
                    // The angle between normals lies in [0, π]. When it is not near 0 or π and
                    // start × child points along the bend axis, the axis is reversed. By the
                    // right-hand rule a positive turn about start × child moves start towards
                    // child, so the reversed axis turns the child back onto the parent's
                    // orientation. Near 0 or π the cross product gives no usable direction, and
                    // the axis is kept.
                    var angle = startAxisNormal.Angle(axisNormal);
                    if (!OCUtils.EqualValue(angle % Math.PI, 0, 0.01) && startAxisNormal.Crossed(axisNormal).IsEqual(axis.Direction(), 0.01))
                    {
                        axis.Reverse();
                    }

                    var trans = new OCgp_Trsf();
                    trans.SetRotation(axis, angle);
                    planer.Transform(trans);

                    // Recursion runs after the child is rotated, so grandchildren are compared
                    // with its new normal.
                    UnbendShell(planer);
                }
            }
        }

        /// <summary>
        /// 递归平移
        /// </summary>
        /// <param name="part"></param>
        public void TranslateShell(PlanerPart part)
        {
            var bends = part.ChildBends();
            foreach (var bend in bends)
            {
                var trans = new OCgp_Trsf();
                // The same shift, BendLength along the bend's TranslateDirection, is applied to
                // every child plate of this bend.
                trans.SetTranslation(OCUtils.GetVec(bend.TranslateDirection, bend.BendLength));
                var planers = bend.ChildPlaners();
                foreach (var planer in planers)
                {
                    planer.Transform(trans);

                    TranslateShell(planer);
                }
            }
        }

        internal bool CheckValidShell()
        {
            var hasError = false;
            FaceNode.BuildTree(this.ShapeInfo.Faces, ref hasError);
            return !hasError;
        }

        /// <summary>
        /// Adds structural checks after BuildParts and BuildConnections. Plates must outnumber
        /// bends (3 plates and 2 bends pass, 2 and 2 fail), the unified faces must form a FaceNode
        /// tree without error, and at least one plate must touch exactly one bend.
        /// </summary>
        internal bool IsValidShel()
        {
            if (this.BendParts.Count == 0) return false;
            if (this.PlateParts.Count == 0) return false;
            if (this.PlateParts.Count <= this.BendParts.Count) return false;

            // 检测是否可生成正确的面
            if (!CheckValidShell()) return false;

            // 至少有一个边缘的Planer
            int outsideCount = 0;
            foreach (var planer in this.PlateParts)
            {
                if (planer.Bends.Count == 1)
                {
                    outsideCount++;
                }
            }

            if (outsideCount <= 0)
            {
                return false;
            }

            return true;
        }

        public OCTopoDS_Shape MakeFacesCompound()
        {
            if (this.ShapeInfo == null) return null;

            return this.ShapeInfo.MakeFacesCompound();
        }

        /// <summary>
        /// Set only at the end of a fully successful constructor.
        /// </summary>
        public bool IsDone { get; set; }
    }
}
