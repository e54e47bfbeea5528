/*
 * Merges groups of adjacent cylindrical faces that lie on one cylinder into single faces and
 * rebuilds the shape. TryUnify pulls all cylindrical faces out of a ShapeInfo, splits them into
 * connected shells, groups each shell's faces into coaxial cylinders of equal radius, and merges
 * only shells holding exactly one such cylinder. Each face removed goes back, merged or unchanged,
 * before the faces are sewn, fixed and, when a shell results, made into a solid. An exception, or
 * no merge at all, returns the input shape.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib
{
    //使用时，直接调用 UnifyCylindricalFaces.Unify()
    public class UnifyCylindricalFaces
    {
        public static OCTopoDS_Shape Unify(OCTopoDS_Shape shape)
        {
            try
            {
                UnifyCylindricalFaces ucf = new UnifyCylindricalFaces();
                return ucf.TryUnify(shape);
            }
            catch (Exception)
            {
                return shape;
            }
        }

        private OCTopoDS_Shape TryUnify(OCTopoDS_Shape shape)
        {
            // The original type is kept so that a compound input can be returned as a compound.
            OCTopAbs_ShapeEnum te = shape.ShapeType();
            var si = new ShapeInfo(shape);
            //仅处理圆柱体
            var fc = si.GetShapeFacesOfType<OCGeom_CylindricalSurface>();
            // Cylindrical faces are taken out here and each one is put back in the loop below, so
            // no face is lost whether or not it merges.
            si.RemoveFaces(fc);
            //处理每个section
            var shells = ContiniousShell.CreateContiniousShells(fc);
            bool rebuildFlag = false;
            foreach (var item in shells)
            {
                CylindricalDict cls = GetCylindricals(item);
                // A shell with several distinct cylinders, or none, is restored unchanged; merging
                // is attempted only when all its faces share one cylinder and there are at least
                // two of them.
                if (cls.Count == 1)
                {
                    //只有一个柱面，直接尝试是否可以合并面
                    var kv = cls.First();
                    OCTopoDS_Face f1 = null;
                    if (kv.Value.Count > 1)
                    {
                        f1 = CombineCylindricals(kv.Key, kv.Value);
                    }
                    if (f1 != null)
                    {
                        rebuildFlag = true;
                        new DebugShapes("Combined Cylindricals").AddShape("s", f1);
                        //合并后，替代掉原有各个柱面
                        si.AddFace(new FaceInfo(f1));
                    }
                    else
                    {
                        //不能合并，仍旧用原有的柱面来恢复
                        si.AddFaces(kv.Value);
                    }
                }
                else
                {
                    //本阶段不处理超过1个柱面的情况，直接用原有柱面来恢复
                    si.AddFaces(item.Faces);
                }
            }

            // Nothing merged, so the input is returned as is instead of being rebuilt.
            if (!rebuildFlag)
            {
                return shape;
            }

            //从柱面构建
            OCTopoDS_Shape s4 = si.BuildShellFromFaces();
            // Sews all faces, merged and untouched, so the new face joins its neighbours along
            // shared edges.
            OCBRepBuilderAPI_Sewing stc = new OCBRepBuilderAPI_Sewing();
            foreach (var item in si.Faces)
            {
                stc.Add(item.Face);
            }
            stc.Perform();
            s4 = stc.SewedShape();
            OCShapeFix_Shape fx = new OCShapeFix_Shape(s4);
            if (fx.Perform())
            {
                s4 = fx.Shape();
            }

            if (s4.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SHELL)
            {
                s4 = new OCBRepBuilderAPI_MakeSolid(s4.AsShell()).Solid();
            }


            // A compound input yields a compound holding the rebuilt shape.
            if (te == OCTopAbs_ShapeEnum.TopAbs_COMPOUND && s4.ShapeType() != OCTopAbs_ShapeEnum.TopAbs_COMPOUND)
            {
                var cp = OCCBuilder.MakeCompound();
                OCCBuilder.Add(cp, s4);
                s4 = cp;
            }
            return s4;

        }

        /// <summary>
        /// Rebuilds one face on the given cylinder from the group's free boundary. Each boundary
        /// edge is projected onto the cylinder as a 2D curve over its own range p1..p2 and becomes
        /// an edge on that surface; the edges are then reconnected into a wire. Returns null when
        /// any projection fails, the edges do not form exactly one wire, or the face fix throws.
        /// </summary>
        private OCTopoDS_Face CombineCylindricals(OCGeom_CylindricalSurface cylinder, List<FaceInfo> faces)
        {
            var wires = OCUtils.GetClosedFreeBoudedWires(ShapeInfo.BuildShellFromFaces(faces), 0.001);
            List<OCTopoDS_Edge> es = new List<OCTopoDS_Edge>();
            OCShapeConstruct_ProjectCurveOnSurface proj = new OCShapeConstruct_ProjectCurveOnSurface();
            proj.SetSurface(cylinder);
            foreach (var e in wires.GetEdgesOfWires())
            {
                OCGeom2d_Curve c2 = new OCGeom2d_Curve();
                OCGeom_Curve c = e.Curve(out double p1, out double p2);
                if (!proj.Perform(c, p1, p2, c2, OCGeomAbs_Shape.GeomAbs_C2))
                {
                    return null;
                }
                OCTopoDS_Edge edge = new OCBRepBuilderAPI_MakeEdge(c2, cylinder, p1, p2).Edge();
                es.Add(edge);
            }

            wires = OCUtils.ConnectEdgesToWires(es, 0.001, false);
            // Exactly one wire is required; holes or a broken boundary mean no merge.
            if (wires.Count != 1)
            {
                return null;
            }

            OCBRepBuilderAPI_MakeFace builder = new OCBRepBuilderAPI_MakeFace(cylinder, wires[0]);
            foreach (var itemW in wires.GetRange(1, wires.Count - 1))
            {
                builder.Add(itemW);
            }
            var f1 = builder.Face();

            //用Fix修复一次。ShapeFix_Surface的FixEven无法解决这个问题
            try
            {
                OCShapeFix_Face fx = new OCShapeFix_Face(f1);
                fx.FixMissingSeamMode = 1;
                fx.FixSplitFaceMode = 1;
                fx.FixPeriodicDegeneratedMode = 1;
                fx.FixWireMode = 1;
                // The fixed face replaces the built one only when Perform reports success.
                if (fx.Perform())
                {
                    f1 = fx.Face();
                }
            }
            catch (Exception)
            {
                return null;
            }

            return f1;
        }

        /// <summary>
        /// Two cylinders are one key when their radii match by EqualValue and their axes are
        /// coaxial within 0.01 angular and 0.001 linear tolerance.
        /// </summary>
        public class CylindricalDict : Dictionary<OCGeom_CylindricalSurface, List<FaceInfo>>
        {
            public class AxisCompare : IEqualityComparer<OCGeom_CylindricalSurface>
            {
                public bool Equals(OCGeom_CylindricalSurface x, OCGeom_CylindricalSurface y)
                {
                    if (!OCUtils.EqualValue(x.Radius(), y.Radius()))
                    {
                        return false;
                    }

                    return x.Axis().IsCoaxial(y.Axis(), 0.01, 0.001);
                }

                /// <summary>
                /// Constant hash so the tolerance-based Equals decides every match.
                /// </summary>
                public int GetHashCode(OCGeom_CylindricalSurface obj)
                {
                    return 0;
                }
            }

            public CylindricalDict()
              : base(new AxisCompare())
            {

            }

            /// <summary>
            /// Non-cylindrical faces are skipped; the first face of a new cylinder supplies the key
            /// that later faces are compared against.
            /// </summary>
            public void Add(FaceInfo f)
            {
                if (!f.IsCylindrical)
                {
                    return;
                }

                if (!this.ContainsKey(f.Cylindrical))
                {
                    this.Add(f.Cylindrical, new List<FaceInfo>());
                }

                this[f.Cylindrical].Add(f);
            }
        }

        private static CylindricalDict GetCylindricals(ShapeInfo info)
        {
            CylindricalDict cys = new CylindricalDict();

            foreach (var item in info.Faces)
            {
                cys.Add(item);
            }

            return cys;
        }


    }
}
