/*
 * Holds the result of detecting a shell part: the analysed shape, its outer and inner shells
 * through ShellFeature, the holes found and an IsDetected flag. Serialization goes through
 * DataDictionary and a shared ShapeSet and delegates to ShellFeature and HoleFeature. Thickness is
 * derived from the shells' faces, trying planar faces before cylindrical ones, and only when
 * IsDetected is set. CalculateNormals sets each hole's flag that AllHoleFacesNormalToShells later
 * reads, so it must run first. CheckHoles treats the hole with the largest bounding box as the
 * outer one and uses GetShellMap, through HoleFeature.IsBulb, to test blind holes.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.WindingMaking;
using System;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Обнаружение корпусных деталей
    /// </summary>
    public class ShellsDetection
    {
        /// <summary>
        /// Shape from shellFeature.CalculateShellsInfo
        /// </summary>
        public OCTopoDS_Shape Shape;

        /// <summary>
        /// Корпусная деталь
        /// </summary>
        public ShellFeature ShellFeature = new ShellFeature();
        /// <summary>
        /// Отверстия
        /// </summary>
        public List<HoleFeature> Holes = new List<HoleFeature>();
        /// <summary>
        /// Все ок
        /// </summary>
        public bool IsDetected;

        /// <summary>
        /// Holes are stored as a count plus one entry per index; two holes give "Holes.Count" = 2,
        /// "hole.0" and "hole.1", the keys FromDataDictionary reads back.
        /// </summary>
        public DataDictionary ToDataDictionary(ShapeSet set)
        {
            DataDictionary dic = new DataDictionary();
            dic.AddValue("IsDetected", IsDetected);
            dic.AddValue("Shape", set.Add(Shape));
            dic.AddValue("ShellFeature", ShellFeature.ToDataDictionary(set));

            dic.AddValue("Holes.Count", Holes.Count);
            for (int i = 0; i < Holes.Count; i++)
            {
                dic.AddValue("hole." + i.ToString(), Holes[i].ToDataDictionary(set));
            }

            return dic;
        }

        /// <summary>
        /// Hole nodes are labelled with the type and a counter starting at 1, for example
        /// "BlindHole 1".
        /// </summary>
        public DebugShapes MakeDebugShapes()
        {
            DebugShapes root = new DebugShapes("FeatureDetectResult");
            root.AddShape("Analysed Shape ", Shape);
            {
                DebugShapes shapes = root.AddSubShape("OuterShell");
                shapes.AddShape("Shell", ShellFeature.OuterShell.Shell);
                shapes.AddWires("ContourWire", ShellFeature.OuterShell.ContourWire);
            }
            {
                DebugShapes shapes = root.AddSubShape("InnerShell");
                shapes.AddShape("Shell", ShellFeature.InnerShell.Shell);
                shapes.AddWires("ContourWire", ShellFeature.InnerShell.ContourWire);
            }
            {
                int hi = 0;
                DebugShapes holes = root.AddSubShape("Holes");
                foreach (var h in Holes)
                {
                    DebugShapes shapes = holes.AddSubShape(h.HoleFeatureType + " " + (++hi));
                    shapes.AddShape("SideShell", h.SideShell);
                    shapes.AddWires("AllWires", h.AllWires);
                    shapes.AddShape("OuterWire", h.WireOnOuterShell);
                    shapes.AddShape("InnerWire", h.WireOnInnerShell);
                }
            }

            return root;
        }

        public static ShellsDetection FromDataDictionary(DataDictionary dic, ShapeSet set)
        {
            // These initial values are all overwritten by the reads that follow.
            ShellsDetection detection = new ShellsDetection()
            {
                ShellFeature = new ShellFeature(),
                Holes = new List<HoleFeature>(),
                IsDetected = false,
                Shape = null

            };
            detection.IsDetected = dic.GetBoolean("IsDetected");
            detection.Shape = set[dic.GetInt32("Shape")];
            detection.ShellFeature = ShellFeature.FromDataDictionary(dic.GetValue<DataDictionary>("ShellFeature"), set);
            int count = dic.GetInt32("Holes.Count");
            for (int i = 0; i < count; i++)
            {
                detection.Holes.Add(HoleFeature.FromDataDictionary(dic.GetValue<DataDictionary>("hole." + i.ToString()), set));
            }

            return detection;
        }

        /// <summary>
        /// Получить толщину с учетом укрупнения грани
        /// </summary>
        /// <param name="thickness"></param>
        /// <returns></returns>
        public bool TryGetThickness(out double thickness)
        {
            // NaN is the value on failure; each helper also resets it before checking IsDetected.
            thickness = double.NaN;

            // The cylindrical estimate is tried only when the planar one fails.
            if (TryGetThicknessPlanerFaces(out thickness))
            {
                return true;
            }

            if (TryGetThicknessCylindricalFaces(out thickness))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Все плоскости отверстий перпендикулярны оболочкам
        /// </summary>
        /// <returns></returns>
        public bool AllHoleFacesNormalToShells()
        {
            // With no holes this returns true. It reads flags only, so CalculateNormals must run
            // first.
            foreach (var h in Holes)
            {
                if (!h.AllHoleFacesNormalToShells)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Every face of the shell connected to holeFace must have an AxisAtMid direction normal to
        /// holeFace's within 0.01; a face with no connected faces passes.
        /// </summary>
        bool AllNormalToShel(FaceInfo holeFace, ShapeInfo shell)
        {
            foreach (var connected in shell.GetConnectedFaces(holeFace))
            {
                var dir1 = holeFace.AxisAtMid.Direction(); ;
                var dir2 = connected.AxisAtMid.Direction();
                if (!dir1.IsNormal(dir2, 0.01))
                {
                    return false;
                }
            }
            return true;
        }

        public bool TryGetThicknessCylindricalFaces(out double thickness)
        {

            thickness = double.NaN;
            if (!IsDetected)
            {
                return false;
            }

            // Uses the largest-radius cylindrical face of each shell. The axes must be parallel
            // within 0.01, and equal radii within 0.001 are rejected.
            var planeF1 = ShellFeature.OuterShell.ShellInfo.GetCylindricalWithMaxRadius();
            if (planeF1 == null)
            {
                return false;
            }

            var planeF2 = ShellFeature.InnerShell.ShellInfo.GetCylindricalWithMaxRadius();
            if (planeF2 == null)
            {
                return false;
            }

            if (!planeF1.Cylindrical.Axis().Direction().IsParallel(planeF2.Cylindrical.Axis().Direction(), 0.01))
            {
                return false;
            }

            var r1 = planeF1.Cylindrical.Radius();
            var r2 = planeF2.Cylindrical.Radius();
            if (r1.EqualValue(r2, 0.001))
            {
                return false;
            }

            // Example: r1 = 50 and r2 = 48 give 2 and true. Radii 48 and 50 give -2 and false, and
            // thickness keeps -2 rather than NaN.
            thickness = r1 - r2;
            return thickness > 0;
        }

        public bool TryGetThicknessPlanerFaces(out double thickness)
        {
            thickness = double.NaN;
            if (!IsDetected)
            {
                return false;
            }

            // max face
            var planeF1 = ShellFeature.OuterShell.ShellInfo.GetPlanerFaceWithMaxArea();
            if (planeF1 == null)
            {
                return false;
            }

            var planeF2 = ShellFeature.InnerShell.ShellInfo.FindParallelPlanerFaceWithSameAreaAndMinDistance(planeF1, double.MaxValue);
            if (planeF2 == null)
            {
                return false;
            }

            // Thickness is the distance from the reference face's mid point to its projection on
            // the inner face's plane, that is, the distance from the point to the plane; a point
            // at z = 10 and a plane at z = 7 give 3.
            var pp = OCUtils.ProjectPointOnPlane(planeF1.AxisAtMid.Location(), planeF2.Plane.Pln());
            thickness = planeF1.AxisAtMid.Location().Distance(pp);

            return true;
        }

        /// <summary>
        /// Стыки с глухими отверстиями
        /// </summary>
        /// <returns></returns>
        public bool ContainsBlindHoles()
        {
            foreach (var h in Holes)
            {
                if (h.HoleFeatureType == HoleFeatureType.BlindHole)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each hole's flag starts true and becomes false at the first side-shell face not normal
        /// to its neighbours in the outer shell, checked before the inner one, which ends that
        /// hole's loop.
        /// </summary>
        public void CalculateNormals()
        {
            foreach (var h in Holes)
            {
                h.AllHoleFacesNormalToShells = true;
                var sideFacesInfo = new ShapeInfo(h.SideShell);
                foreach (var holeFace in sideFacesInfo.Faces)
                {
                    if (!AllNormalToShel(holeFace, ShellFeature.OuterShell.ShellInfo))
                    {
                        h.AllHoleFacesNormalToShells = false;
                        break;
                    }
                    if (!AllNormalToShel(holeFace, ShellFeature.InnerShell.ShellInfo))
                    {
                        h.AllHoleFacesNormalToShells = false;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the hole whose side shell has the largest squared bounding-box diagonal, with
        /// the gap set to zero. Ties keep the earlier hole, and an empty sequence gives null. The
        /// result == null test makes sure the first hole is taken even against the double.MinValue
        /// start.
        /// </summary>
        public static HoleFeature FindOuterHole(IEnumerable<HoleFeature> holes)
        {
            double maxExtent = double.MinValue;
            HoleFeature result = null;
            foreach (var h in holes)
            {
                var box = new OCBnd_Box();
                OCBRepBndLib.Add(h.SideShell, box, true);
                box.SetGap(0);
                var extent = box.SquareExtent();
                if (result == null || extent > maxExtent)
                {
                    result = h;
                    maxExtent = extent;
                }
            }
            return result;
        }

        /// <summary>
        /// Fails when there are no holes, when the largest hole is blind, or when any blind hole
        /// satisfies IsBulb.
        /// </summary>
        internal bool CheckHoles()
        {
            HoleFeature outer = FindOuterHole(Holes);
            if (outer == null)
            {
                return false;
            }
            if (outer.HoleFeatureType == HoleFeatureType.BlindHole)
            {
                return false;
            }
            foreach (var holeShell in Holes)
            {
                if (holeShell.HoleFeatureType == HoleFeatureType.BlindHole)
                {
                    if (holeShell.IsBulb(this))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Both shells' edges are mapped to their faces in one map, which HoleFeature.IsBulb
        /// matches against the side shell's edges.
        /// </summary>
        public OCTopTools_IndexedDataMapOfShapeListOfShape GetShellMap()
        {
            var shellMap = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            OCTopExp.MapShapesAndAncestors(ShellFeature.OuterShell.Shell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, shellMap);
            OCTopExp.MapShapesAndAncestors(ShellFeature.InnerShell.Shell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, shellMap);
            return shellMap;
        }
    }
}
