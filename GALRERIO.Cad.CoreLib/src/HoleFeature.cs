/*
 * Holds one hole found between an outer and an inner shell: the wires where it meets each shell,
 * the side shell of its wall, its type and a flag about face normals. The GetSingleFace methods
 * test whether the edges of a boundary wire lie on a single face of a given shell, trying the
 * outer wire before the inner one, and IsSingleFaceCilindical then checks that face for a
 * cylindrical surface. ToDataDictionary and FromDataDictionary store shapes through a shared
 * ShapeSet by index and must use the same keys. IsBulb compares shell and side-wall normals along
 * one shared edge, using the edge map built by the owning ShellsDetection.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WindMill.Archive;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Hole feature operational hole (СИ_ШИ_РАБ)
    /// </summary>
    public class HoleFeature
    {

        /// <summary>
        /// Holes walls
        /// </summary>
        public List<OCTopoDS_Wire> AllWires;
        /// <summary>
        /// Null if collapsed into vertex
        /// </summary>
        public OCTopoDS_Wire WireOnOuterShell;
        /// <summary>
        /// Null if collapsed into vertex
        /// </summary>
        public OCTopoDS_Wire WireOnInnerShell;
        /// <summary>
        /// Hole wall between outer and inner walls
        /// </summary>
        public OCTopoDS_Shell SideShell;
        /// <summary>
        /// Hole feature type
        /// </summary>
        public HoleFeatureType HoleFeatureType;
        /// <summary>
        /// All faces in outer and inner walls are normal to hole wall
        /// </summary>
        public bool AllHoleFacesNormalToShells;

        /// <summary>
        /// Single face hole
        /// </summary>
        /// <param name="outerShell"></param>
        /// <param name="innerShell"></param>
        /// <returns></returns>
        public bool IsSingleFaceCilindical(OCTopoDS_Shape outerShell, OCTopoDS_Shape innerShell)
        {
            // The face may come from either shell, as chosen by GetSingleFace; null means neither
            // wire gave a single face.
            var face = GetSingleFace(outerShell, innerShell);
            return face != null && face.Surface() is OCGeom_CylindricalSurface;
        }

        /// <summary>
        /// Null if not single face
        /// </summary>
        /// <param name="outerShell"></param>
        /// <param name="innerShell"></param>
        /// <returns></returns>
        public OCTopoDS_Face GetSingleFace(OCTopoDS_Shape outerShell, OCTopoDS_Shape innerShell)
        {
            // The inner wire is tried only when the outer result is null, either because
            // WireOnOuterShell is null or because its edges did not resolve to one face.
            var face = GetSingleFaceHoleOuter(outerShell);
            if (face == null)
            {
                face = GetSingleFaceHoleInner(innerShell);
            }

            return face;
        }

        public OCTopoDS_Face GetSingleFaceHoleOuter(OCTopoDS_Shape outerShell)
        {
            if (WireOnOuterShell != null)
            {
                return GetSingleFace(WireOnOuterShell, outerShell);
            }
            return null;
        }

        public OCTopoDS_Face GetSingleFaceHoleInner(OCTopoDS_Shape innerShell)
        {
            if (WireOnInnerShell != null)
            {
                return GetSingleFace(WireOnInnerShell, innerShell);
            }
            return null;
        }

        /// <summary>
        /// Maps every edge of the shell to its faces and walks the wire's edges, skipping edges the
        /// shell does not contain. A mapped edge with other than one face, or a face that is not
        /// IsPartner of the first face found, returns null at once. If no wire edge is in the
        /// shell, commonFace stays null. Example: four edges, three on face A and one on an
        /// unrelated face B, gives null.
        /// </summary>
        public static OCTopoDS_Face GetSingleFace(OCTopoDS_Wire wire, OCTopoDS_Shape shell)
        {
            if (wire != null)
            {
                var edgeToFacesMap = new OCTopTools_IndexedDataMapOfShapeListOfShape();
                OCTopExp.MapShapesAndAncestors(shell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, edgeToFacesMap);
                OCTopoDS_Face commonFace = null;
                foreach (var edge in wire.EdgesOfWire())
                {
                    if (edgeToFacesMap.Contains(edge))
                    {
                        OCTopTools_ListOfShape faces = edgeToFacesMap.FindFromKey(edge);
                        // An edge bounded by two faces of the shell means the wire is not confined
                        // to a single face.
                        if (faces.Extent() != 1)
                        {
                            return null;
                        }
                        var f = faces.First().AsFace();
                        if (commonFace == null)
                        {
                            commonFace = f;
                        }
                        else
                        {
                            // IsPartner accepts the same underlying face even when location or
                            // orientation differ.
                            if (!commonFace.IsPartner(f))
                            {
                                return null;
                            }
                        }
                    }
                }

                return commonFace;
            }
            return null;
        }

        /// <summary>
        /// set.Add is stored as an integer, which FromDataDictionary reads back with GetInt32
        /// against the same ShapeSet, so both methods must share keys and set.
        /// </summary>
        public DataDictionary ToDataDictionary(ShapeSet set)
        {
            DataDictionary dic = new DataDictionary();

            dic.AddValue("WireOnOuterShell", set.Add(WireOnOuterShell));
            dic.AddValue("WireOnInnerShell", set.Add(WireOnInnerShell));
            dic.AddValue("SideShell", set.Add(SideShell));
            dic.AddValue("AllHoleFacesNormalToShells", AllHoleFacesNormalToShells);

            OCSerialize.AddShapesToDic("AllWires", dic, set, AllWires);
            // The type is stored by name, so renaming an enum member makes older data fail in
            // Enum.Parse on load.
            dic.AddValue("HoleFeatureType", HoleFeatureType.ToString());

            return dic;
        }

        public static HoleFeature FromDataDictionary(DataDictionary dic, ShapeSet set)
        {
            HoleFeature m = new HoleFeature();

            m.WireOnOuterShell = set[dic.GetInt32("WireOnOuterShell")].AsWire();
            m.WireOnInnerShell = set[dic.GetInt32("WireOnInnerShell")].AsWire();
            m.SideShell = set[dic.GetInt32("SideShell")].AsShell();
            m.AllHoleFacesNormalToShells = dic.GetBoolean("AllHoleFacesNormalToShells");
            // Enum.Parse throws when the stored name is not a member of HoleFeatureType.
            m.HoleFeatureType = (HoleFeatureType)Enum.Parse(typeof(HoleFeatureType), dic.GetString("HoleFeatureType"));
            m.AllWires = OCSerialize.GetShapesFromDict("AllWires", dic, set).ToWires().ToList();


            return m;
        }

        /// <summary>
        /// Проверка конусных отверстий
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public bool IsBulb(ShellsDetection parent)
        {
            // Without a side shell or any boundary wire there is nothing to compare, and the hole
            // is reported as not a bulb.
            if (SideShell == null)
            {
                return false;
            }
            // The outer wire is preferred; the inner wire is used only when the hole has no outer
            // wire.
            var wire = WireOnOuterShell ?? WireOnInnerShell;
            if (wire == null)
            {
                return false;
            }
            // The parent map holds edges of both the outer and the inner shell, so either wire can
            // be matched against it.
            var shellMap = parent.GetShellMap();
            OCTopTools_IndexedDataMapOfShapeListOfShape sideMap = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            OCTopExp.MapShapesAndAncestors(SideShell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, sideMap);


            if (IsBulb(wire, shellMap, sideMap))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the first wire edge found in both maps is evaluated; its verdict is returned at
        /// once. For that edge, the first shell face and the first side face give surface normals
        /// at the edge's start, each reversed with its face's orientation. The result is true
        /// unless the Y direction of an axis system with main direction normal_1 and X direction
        /// normal_2 points opposite the edge tangent within 0.01. When no edge is shared by both
        /// maps, the loop ends and the method returns true.
        /// </summary>
        public static bool IsBulb(OCTopoDS_Wire wire, OCTopTools_IndexedDataMapOfShapeListOfShape shellMap, OCTopTools_IndexedDataMapOfShapeListOfShape sideMap)
        {
            foreach (var edge in wire.EdgesOfWire())
            {
                if (shellMap.Contains(edge) && sideMap.Contains(edge))
                {
                    var shellFaces = shellMap.FindFromKey(edge).Shapes().ToList();
                    var sideFaces = sideMap.FindFromKey(edge).Shapes().ToList();

                    var shellFace = new FaceInfo(shellFaces[0].AsFace());
                    var sideFace = new FaceInfo(sideFaces[0].AsFace());

                    var shellUV1 = new OCgp_Pnt2d();
                    var sideUV1 = new OCgp_Pnt2d();
                    // UVPoints gives the edge's first and last points in the face's parameter
                    // space; only the first point, named shellUV1 here and shellUV2 below, is used
                    // for the normals.
                    OCBRep_Tool.UVPoints(edge, shellFace.Face, shellUV1, sideUV1);

                    var shellUV2 = new OCgp_Pnt2d();
                    var sideUV2 = new OCgp_Pnt2d();
                    OCBRep_Tool.UVPoints(edge, sideFace.Face, shellUV2, sideUV2);

                    var swp1 = new OCGeomLProp_SLProps(shellFace.Surface, shellUV1.X(), shellUV1.Y(), 2, 0.01);
                    var swp2 = new OCGeomLProp_SLProps(sideFace.Surface, shellUV2.X(), shellUV2.Y(), 2, 0.01);

                    double start = 0;
                    double end = 0;
                    // The tangent is taken at the first parameter so it matches the start point
                    // used for both surface normals.
                    var curve = edge.Curve(out start, out end);
                    var clp = new OCGeomLProp_CLProps(curve, start, 2, 0.01);
                    var tangent = new OCgp_Dir();
                    clp.Tangent(tangent);

                    // Reversing the tangent for a reversed edge makes it follow the edge's
                    // orientation within the wire rather than the raw curve direction.
                    if (edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
                    {
                        tangent.Reverse();
                    }

                    var point = swp1.Value();
                    var normal_1 = swp1.Normal();
                    if (shellFace.Face.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
                    {
                        normal_1.Reverse();
                    }
                    var normal_2 = swp2.Normal();
                    if (sideFace.Face.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
                    {
                        normal_2.Reverse();
                    }


                    var angle = normal_1.AngleWithRef(normal_2, tangent);
                    // The Y direction of this axis system is the cross product of normal_1 and the
                    // component of normal_2 perpendicular to it, so its sign relative to the
                    // tangent tells which way the side wall turns from the shell face.
                    var ax3 = new OCgp_Ax3(point, normal_1, normal_2);
                    var isBulb = !ax3.YDirection().IsOpposite(tangent, 0.01);
                    return isBulb;
                }
            }
            return true;
        }
    }
}
