/*
 * Merges connected groups of planar faces into single faces and rebuilds a shell. TryUnify removes
 * all planar faces from a ShapeInfo, splits them into connected shells, and for each shell with
 * more than one face builds a face from the group's closed free boundary wires; groups that cannot
 * be merged are restored unchanged. Unlike the cylindrical variant, the shell is rebuilt even when
 * nothing merged, with no sewing or solid step; any exception returns the input.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Plates;
using System;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib
{
    public class UnifyFlatFaces
    {
        public static OCTopoDS_Shape Unify(OCTopoDS_Shape shape)
        {
            try
            {
                UnifyFlatFaces ucf = new UnifyFlatFaces();
                return ucf.TryUnify(shape);
            }
            catch (Exception)
            {
                return shape;
            }
        }

        private OCTopoDS_Shape TryUnify(OCTopoDS_Shape shape)
        {
            //移除平面
            ShapeInfo si = new ShapeInfo(shape);
            var pss = si.GetShapeFacesOfType<OCGeom_Plane>();
            // Every removed plane is added back in the loop, merged or not, so the rebuilt shell
            // keeps all faces.
            si.RemoveFaces(pss);

            //分成数个相关的shells，尝试逐个合并
            List<ShapeInfo> shells = ContiniousShell.CreateContiniousShells(pss);
            ShowDebugShapes(shells);

            foreach (ShapeInfo e in shells)
            {
                OCTopoDS_Face m = null;
                if (e.Faces.Count > 1)
                {
                    m = CombineFaces(e.Faces);
                }
                if (m != null)
                {
                    new DebugShapes("Combined Planers").AddShape("s", m);
                    //合并后，替代掉原有各个平面
                    si.AddFace(new FaceInfo(m));
                }
                else
                {
                    //不能合并，仍旧用原有的平面来恢复
                    si.AddFaces(e.Faces);
                }
            }

            return si.BuildShellFromFaces();
        }

        /// <summary>
        /// Each connected group is recorded as its own compound, named shell0, shell1 and so on.
        /// </summary>
        private void ShowDebugShapes(List<ShapeInfo> shells)
        {
            var dbg = new DebugShapes("UnifyFlatFaces: Continious Shells");
            int k = 0;
            foreach (var item in shells)
            {
                dbg.AddShape("shell" + (k++).ToString(), item.MakeFacesCompound());
            }
        }

        private OCTopoDS_Face CombineFaces(List<FaceInfo> faces)
        {
            //获取各平面上的wires
            var wires = OCUtils.GetClosedFreeBoudedWires(ShapeInfo.MakeFacesCompound(faces), 0.001);
            // With no closed free boundary the group cannot be merged, and its faces are restored.
            if (wires.Count == 0)
            {
                return null;
            }

            // Wires are ordered by mass before FaceBuilder receives them, instead of in discovery
            // order.
            var sortedWires = WireSorter.SortWiresByMass(wires);

            var f = FaceBuilder.BuildFaceFromWires(sortedWires, true, true);
            return f;
        }

        private static OCTopoDS_Face FixFace(OCTopoDS_Face face)
        {
            try
            {
                OCShapeFix_Face fx = new OCShapeFix_Face(face);
                fx.FixMissingSeamMode = 1;
                fx.FixSplitFaceMode = 1;
                fx.FixPeriodicDegeneratedMode = 1;
                fx.FixWireMode = 1;
                if (fx.Perform())
                {
                    face = fx.Face();
                }
            }
            catch
            {
            }

            return face;
        }
    }
}
