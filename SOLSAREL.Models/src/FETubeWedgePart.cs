/*
 * A tube connection part made by wedge bending, whose geometry comes from two straight tube parts
 * and a set of wedge parameters. Bend radius, angle, length, centre arc, straightening transform
 * and unbent shape are all derived from that geometry on each call. For storage, the parameters
 * and both straight parts go into subfolders, and the geometry is rebuilt from them on load. Clone
 * and TransForm also rebuild the geometry from cloned or transformed parts, so it follows the
 * part's own position.
 */
namespace SOLSAREL.Models;

using System.Collections.Generic;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using WindMill.Archive;
using SOLSAREL.AppFrameWork;
using BELTETRA.OCDotNet;

/// <summary>
/// Tube Wedge part.
/// </summary>
public class FETubeWedgePart : FEConnectionPart
{
    /// <summary>
    /// Data to define the wedge shape
    /// </summary>
    public FECutWedgeGeometryInfo WedgeGeometry { get; private set; }

    /// <summary>
    /// Gets the bend radius.
    /// </summary>
    public double BendRadius => WedgeGeometry.BR;

    /// <summary>
    /// Gets the bend angle.
    /// </summary>
    public double BendAngle => 2 * WedgeGeometry.BA;

    public FECutWedgeParameters WedgeParameters => WedgeGeometry.WedgeParameters;

    /// <summary>
    /// WedgeGeometry stays unset until LoadFromArchive finds this type's entry.
    /// </summary>
    public FETubeWedgePart() { }

    public FETubeWedgePart(
        OCgp_Pnt p1,
        OCgp_Pnt p2,
        OCgp_Dir upvector,
        OCTopoDS_Shape shape,
        Profile2D profile,
        OCgp_Ax2 axisOnCenter,
        FECutWedgeGeometryInfo wedgeGeometry) : base(p1, p2, upvector, shape, profile, axisOnCenter)
    {
        WedgeGeometry = wedgeGeometry;
    }

    #region Storage
    public override void LoadFromArchive(IFolder folder, ISerializeContext context)
    {
        base.LoadFromArchive(folder, context);
        // Older archives without this entry keep only the base data.
        if (!folder.FileExist(nameof(FETubeWedgePart)))
        {
            return;
        }
        folder.LoadDataDictionary(nameof(FETubeWedgePart));
        // Subfolder names must match the ones StoreToArchive writes.
        var wp = MemberSerialize.LoadFromSubfolder<FECutWedgeParameters>(folder, context, nameof(WedgeParameters));
        var p1 = MemberSerialize.LoadFromSubfolder<FETubeStraightPart>(folder, context, nameof(WedgeGeometry.Part1));
        var p2 = MemberSerialize.LoadFromSubfolder<FETubeStraightPart>(folder, context, nameof(WedgeGeometry.Part2));
        // The geometry itself is not stored; it is rebuilt from the loaded parameters and parts.
        WedgeGeometry = new FECutWedgeGeometryInfo(wp, p1, p2);
    }

    public override void StoreToArchive(IFolder folder, ISerializeContext context)
    {
        base.StoreToArchive(folder, context);
        // This dictionary stays empty; writing it under the type name creates the entry that
        // LoadFromArchive's existence check looks for.
        var data = new DataDictionary();

        MemberSerialize.StoreToSubfolder<FECutWedgeParameters>(folder, WedgeParameters, context, nameof(WedgeParameters));
        MemberSerialize.StoreToSubfolder<FETubeStraightPart>(folder, WedgeGeometry.Part1, context, nameof(WedgeGeometry.Part1));
        MemberSerialize.StoreToSubfolder<FETubeStraightPart>(folder, WedgeGeometry.Part2, context, nameof(WedgeGeometry.Part2));
        folder.StoreDataDictionary(nameof(FETubeWedgePart), data);
    }
    #endregion

    public override double GetLength()
    {
        return GetUnbentLength();
    }

    /// <summary>
    /// Both arms are counted, for example offset 5 and SH 20 give 2 * (5 + 20) = 50.
    /// </summary>
    public override double GetUnbentLength()
    {
        // Linear Länge über die beiden Achsen
        return 2 * (WedgeGeometry.GetOffset() + WedgeGeometry.SH);
    }

    public override double GetAngle()
    {
        return BendAngle;
    }

    /// <summary>
    /// The arc runs from 0 to BendAngle, which is twice BA, so a BA of 0.5 rad gives a 1 rad arc.
    /// </summary>
    public override OCTopoDS_Edge GetCenterLineEdge()
    {
        // Mittelline ist einfache ein Kreisbogen um die Mitte auf die Biegung
        var mak = new OCBRepBuilderAPI_MakeEdge(new OCgp_Circ(AxisOnCenter, BendRadius), 0, BendAngle);
        return mak.Edge();
    }

    public override OCTopoDS_Wire GetCenterWire()
    {
        return OCCBuilder.WireFromEdge(GetCenterLineEdge());
    }

    public override OCgp_Trsf GetTransformationToStraight()
    {
        return WedgeGeometry.GetTransformToStraight();
    }

    /// <summary>
    /// The Part1 half is mirrored across the plane through the common point, then straightened;
    /// Multiplied applies the mirror first. The two halves are then fused and meshed with a 0.05
    /// deflection.
    /// </summary>
    public override OCTopoDS_Shape GetUnbendShape()
    {
        var wg = WedgeGeometry;

        // Shape des Biegeteils
        var fuse = FECutWedgeAlgo.MakeFuseShapes(wg.Part1.Shape, wg);
        // This is read before fuse.Transform so that it keeps the half in its Part1 position.
        var sh0 = fuse.FuseShape;

        var axis = wg.DirToMid.Crossed(OCgp.DZ().Transformed(wg.ToGlobal));
        var mir = OC.PlaneMirror(wg.CommonPoint, axis);
        var tr = GetTransformationToStraight().Multiplied(mir);

        fuse.Transform(tr);
        var sh2 = fuse.FuseShape;

        var pl = new List<OCTopoDS_Shape> { sh0, sh2 };
        OCTopoDS_Shape sh;
        FuseAlgo.FuseShapes(pl, out sh);

        new OCBRepMesh_IncrementalMesh(sh, 0.05).Perform();
        return sh;
    }

    public override FEItem Clone()
    {
        // New geometry is built from cloned parts and parameters, while the remaining members are
        // passed on as they are.
        var p1 = WedgeGeometry.Part1.Clone() as FETubeStraightPart;
        var p2 = WedgeGeometry.Part2.Clone() as FETubeStraightPart;
        var wg = new FECutWedgeGeometryInfo(WedgeGeometry.WedgeParameters.DeepClone(), p1, p2);
        var clone = new FETubeWedgePart(P1, P2, UpDir, Shape, Profile, AxisOnCenter, wg);
        return clone;
    }

    public override void TransForm(OCgp_Trsf tr)
    {
        base.TransForm(tr);
        // The geometry is rebuilt from transformed parts with the same parameters, so it stays
        // aligned with the part's transformed points.
        var p1 = WedgeGeometry.Part1.TransFormed(tr) as FETubeStraightPart;
        var p2 = WedgeGeometry.Part2.TransFormed(tr) as FETubeStraightPart;
        var wg = WedgeGeometry.WedgeParameters;
        WedgeGeometry = new FECutWedgeGeometryInfo(wg, p1, p2);
    }

}
