using System;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;

namespace SOLSAREL.Models;

/// <summary>
/// Keilbieger
/// </summary>
public sealed class FECutWedgeAlgo
{
    /// <summary>
    /// Wedge Parameters
    /// </summary>
    FECutWedgeParameters WedgeParameters;

    /// <summary>
    /// Make the bender
    /// </summary>
    /// <param name="wp">Parameters</param>
    public FECutWedgeAlgo(FECutWedgeParameters wp)
    {
        WedgeParameters = wp;
    }

    /// <summary>
    /// Calculate the fuse shape of the parts
    /// </summary>
    /// <param name="parts">TubeParts in right order</param>
    /// <returns>Wedge Algo result</returns>
    public FECutWedgeAlgoResult Calculate(IEnumerable<FETubeStraightPart> parts)
    {
        // Check, Definiert je Teilstuck die Reihenfolge und Richtung bezÃŒglich der (P1,P2) Definition
        // und lieferte die Teil-Indices in der richtigen Reihenfolge.
        var partList = MakeConnectedParts(parts);

        // The rethrow resets the stack trace to this method.
        try
        {
            Perform(partList);
            var res = MakeResult(partList, parts);
            return res;
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Perform the wedge bender
    /// </summary>
    /// <param name="partList">Data for bendering tube parts concatenated</param>
    /// <exception cref="Exception"></exception>
    void Perform(List<FECutWedgePartItem> partList)
    {
        // Each adjacent pair makes one bend, so n parts give n - 1 bends.
        for (int i = 0; i < partList.Count - 1; i++)
        {
            // i..n-1
            // Paar zum Biegen
            var part1 = partList[i];
            var part2 = partList[i + 1];
            var geoWP = MakeWedgeShape(part1, part2);

            var trStraight = geoWP.GetTransformToStraight();

            // Alle nachfolgende Teile transformieren
            for (int j = i + 1; j < partList.Count; j++)
            {
                partList[j].ApplyTransform(trStraight);
            }
        }
    }

    /// <summary>
    /// Make the total shape shape.
    /// </summary>
    /// <param name="partList">Extended Part infos in right order</param>
    /// <param name="parts">Original tube parts</param>
    /// <returns>Resulting shape</returns>
    FECutWedgeAlgoResult MakeResult(List<FECutWedgePartItem> partList, IEnumerable<FETubeStraightPart> parts)
    {
        OCTopoDS_Shape? totalShape = null;
        var fuseCompound = OCCBuilder.MakeCompound();

        // Fusing in list order builds the total straight shape; the inverse of each part's
        // transform puts its as-built shape back in its original place.
        foreach (var part in partList)
        {
            totalShape = FECutWedgeFuse.DoFuse(totalShape, part.Shape);

            // Transform this shape to original configuartion
            var trInv = part.Transform.Inverted();
            var shapeTransformedback = part.AsBuildShape.Transformed(trInv);
            OCCBuilder.Add(fuseCompound, shapeTransformedback);
        }

        // End Start and end points from first and last segment
        var last = partList.Last();
        var first = partList.First();
        var p1 = first.Part.P1;
        var p2 = last.Part.P2;

        // New Straight Part after the bender
        var newStraightPart = new FETubeStraightPart(p1, p2, first.Part.UpDir, totalShape, first.Part.Profile);
        var res = new FECutWedgeAlgoResult(parts, newStraightPart, fuseCompound);

        return res;
    }

    /// <summary>
    /// Make the wedge shape and complete tube bend parts.
    /// Note this funtion adjusts the shape of the parts.
    /// </summary>
    /// <param name="partItem1">Leading part</param>
    /// <param name="partItem2">Following part</param>
    /// <returns>Bending geometry</returns>
    private FECutWedgeGeometryInfo MakeWedgeShape(FECutWedgePartItem partItem1, FECutWedgePartItem partItem2)
    {
        var wg = new FECutWedgeGeometryInfo(WedgeParameters, partItem1.Part, partItem2.Part);
        var fuse = FECutWedgeAlgo.MakeFuseShapes(partItem1.Shape, wg);

        partItem1.Shape = fuse.ApplyFuse(partItem1.Shape);
        partItem1.AsBuildShape = fuse.ApplyFuseAsBuild(partItem1.AsBuildShape);

        var axis = wg.DirToMid.Crossed(OCgp.DZ().Transformed(wg.ToGlobal));
        var mir = OC.PlaneMirror(wg.CommonPoint, axis);
        // Reuses part 1's cutting fuse, mirrored across the bisector plane, so both parts get the
        // same cut.
        fuse.Transform(mir);

        partItem2.Shape = fuse.ApplyFuse(partItem2.Shape);
        partItem2.AsBuildShape = fuse.ApplyFuseAsBuild(partItem2.AsBuildShape);

        return wg;
    }

    /// <summary>
    /// Liefert den FuseWedge zu einem Rohrteil
    /// </summary>
    /// <param name="shape1"></param>
    /// <param name="wg"></param>
    /// <returns></returns>
    public static FECutWedgeFuse MakeFuseShapes(OCTopoDS_Shape shape1, FECutWedgeGeometryInfo wg)
    {
        // The plane shell is twice the largest profile size, so it spans the whole profile
        // section.
        double sizeo = wg.Profile.MaxProfileSize * 2;

        // T0 ist vor der Biegung, T1 nach der Biegung;
        double t0 = wg.GetOffset();
        // The prism runs from the cut plane through the offset plus SH, so it covers the whole
        // bend region.
        double t1 = wg.SH + t0;

        var planeShell = new OCBRepBuilderAPI_MakeShell(
            new OCGeom_Plane(OC.Pnt(wg.CLR, -t0, 0), OCgp.DY().Reversed()),
            -sizeo, sizeo, -sizeo, sizeo).Shell();

        var shapeShell1 = wg.ToGlobalShape(planeShell).AsShell();
        var solid = new OCBRepBuilderAPI_MakeSolid(shapeShell1).Solid();

        // FÃ€ssche und Profil schneideen, auf Konturschnitt achten
        var baseFace1 = shapeShell1.Faces().First();
        // A null face means the section of the cut plane with the tube gave neither one nor two
        // wires.
        var profileFace1 = MakeFaceFromEdges((new OCBRepAlgoAPI_Section(shape1, baseFace1)).Shape().Edges());

        // 3D Keilform schneiden
        var shapeWedge = FECutWedgeAlgo.MakeWedgeCutShape(wg);

        var db = new DebugShapes("");
        db.AddShape("profileface", profileFace1);
        db.AddShape("cutShellGlobal", shapeShell1);
        db.AddShape("wedgeShape", shapeWedge);

        // The check comes after the debug calls, so the debug shapes are collected before the
        // throw.
        if (profileFace1 == null)
        {
            throw new Exception("Radius to big");
        }

        var prism = new OCBRepPrimAPI_MakePrism(profileFace1, wg.Dir1.ToVec(t1)).Shape();
        var fuseShape = FECutWedgeFuse.DoCut(prism, shapeWedge);

        db.AddShape("prismShape", prism);
        db.AddShape("fuseShape", fuseShape);

        var asBuildFuseShape = FECutWedgeAlgo.MakeAsBuildFuseShape(wg, fuseShape);

        var res = new FECutWedgeFuse(fuseShape, asBuildFuseShape, solid);
        return res;
    }

    /// <summary>
    /// Wedge shape without FuseShape and Prism. Everything in original or global points and directions
    /// </summary>
    /// <param name="fuseShape"></param>
    /// <returns></returns>
    private static OCTopoDS_Shape MakeAsBuildFuseShape(FECutWedgeGeometryInfo wg, OCTopoDS_Shape fuseShape)
    {
        OCTopoDS_Shape shape = fuseShape;

        var wp = wg.WedgeParameters;

        // wie das Biegerad, ĂŒberlĂ€nge, zum WegschneiĂen
        var pts3 = OC.PntXY(wg.BR + 10, 0.5 * wp.ASW);
        // The edge starts inside the wall by WT plus ASO plus half of ASW and runs 10 past BR, so
        // the cut goes fully through the tube.
        var edge_ovl = OC.PntXY(wg.BR - wg.WT - wp.ASO - 0.5 * wp.ASW, 0.5 * wp.ASW).MakeEdgeTo(pts3);
        var sizeo = wg.Profile.MaxProfileSize;

        var prism_ovl = new OCBRepPrimAPI_MakePrism(edge_ovl.Translated(OCgp.DZ().ToVec(sizeo)), OCgp.DZ().ToVec(-2 * sizeo));

        // Mittelebene und Wegschneideebene
        var p0 = OC.PntXY(0, 0);
        var pts = OC.PntXY(wg.BR, 0.5 * wp.ASW);
        var edge_axis = p0.MakeEdgeTo(pts);
        // Angle of the line to (BR, ASW/2); the revolution is reduced by this so it ends at BA.
        var angle = (edge_axis.Curve() as OCGeom_Line).Lin().Direction().Angle(OCgp.DX());
        var axis = wg.ToGlobalShape(edge_axis).AsEdge();
        var ef1 = wg.ToGlobalShape(prism_ovl.Shape()).AsFace();

        var c210 = OCCBuilder.MakeShell();
        OCCBuilder.Add(c210, ef1);
        var so2 = OCCBuilder.MakeSolid();
        OCCBuilder.Add(so2, c210);

        // Suche die schnittkontur zum wegschneiden
        var dbg = new DebugShapes("");
        dbg.AddShape("fuseShape", fuseShape);
        dbg.AddShape("section", ef1);
        dbg.AddShape("solid", so2);
        var sec = new OCBRepAlgoAPI_Section(shape, ef1);
        // The section is taken before the cut, on the uncut shape.
        shape = FECutWedgeFuse.DoCut(shape, so2);

        if (sec.IsDone())
        {
            dbg.AddEdges("edges", sec.Shape().Edges(), Color.Yellow);
        }
        // Only the first connected wire of the section forms the revolved profile.
        var w = sec.Shape().Edges().ConnectEdgesToWires().First();
        var count = w.EdgesOfWire().Count();

        // Und aus der Kontur den RevolshapeFocsh bilden
        var profileFront2 = w.MakeFace();

        // Die Rotationsachse geht auf den Punkt wo die Biegeeben mit der durchgähenden Profilmitte tatsaechlich.

        var axis2 = new OCgp_Ax1(wg.Center, OCgp.DZ().Transformed(wg.ToGlobal));
        // Rotates about the bend center through BA minus the half-gap angle, filling the arc up to
        // the cut face.
        var rot2 = new OCBRepPrimAPI_MakeRevol(profileFront2, axis2, wg.BA - angle);


        var shape2 = FECutWedgeFuse.DoFuse(shape, rot2.Shape());

        new OCBRepMesh_IncrementalMesh(shape2, 0.05).Perform();
        return shape2;
    }

    public static FECutWedgeGeometryInfo MakeWedgeGeometry(FECutWedgeParameters wp, FETubeStraightPart part1, FETubeStraightPart part2)
    {
        var wg = new FECutWedgeGeometryInfo(wp, part1,part2);
        return wg;
    }

    public static OCTopoDS_Shape MakeWedgeCutShape(FECutWedgeGeometryInfo wg)
    {
        var wp=wg.WedgeParameters;

        var edges = new List<OCTopoDS_Edge>();

        // oberer zylindrischer Bereich. Config
        edges.Add(wg.WSP2.MakeEdgeTo(wg.WSP3));

        // Unterer Zylinderbereich
        var edge2 = new OCBRepBuilderAPI_MakeEdge(wg.CircleEdge.Curve(), wg.WSP4, wg.WSP3).Edge();
        edges.Add(edge2);

        // Konstruktionsgeraden mit der ĂberlĂ€ngen. Muessen mit config handlich sein
        var p1 = OC.Pnt(wg.RBC + wp.ASW, -wg.SH, 0);
        var p2 = OC.Pnt(wg.RBC + wp.ASW, 0, 0);

        OCTopoDS_Edge e3 = null;

        // With ASW zero the connecting edge is left out, and e3 stays null; the fillet block below
        // needs e3.
        if (!wp.ASW.IsZero())
        {
            e3 = wg.WSP4.MakeEdgeTo(p1);
            edges.Add(e3);
        }
        edges.Add(p1.MakeEdgeTo(p2));

        // Von der Schnittkante bis zur Drehachse.  Wuerde anstatt FilletFuse auch reichen das Rohr bis zur Mitte zu verlÀngern.
        var wireLeft = edges.ConnectEdgesToWires(0.001).ToList().First();
        var eulerl = wireLeft.EdgesOfWire().ToList().Count;

        if (!wp.ASW.IsZero())
        {
            var f1 = wireLeft.MakeFace();

            var fm1 = new OCBRepFilletAPI_MakeFillet2d(f1);
            var pointF3 = e3.FirstVertex().ToPoint();
            var pointL3 = e3.LastVertex().ToPoint();
            foreach (var v in f1.MapVertex().ToList<OCTopoDS_Vertex>())
            {
                    var l = v.ToPoint();
                    if (l.EqualPoint(pointF3) || l.EqualPoint(pointL3))
                    {
                        // Fillets only the two ends of e3, with radius half of ASW.
                        fm1.AddFillet(v, 0.5 * wp.ASW);
                    }
            }
            fm1.Build();

            // If the fillet fails, the unfilleted wire is used.
            if (fm1.IsDone())
            {
                wireLeft = fm1.Shape().AsFace().Wires().First();
            }
        }

        // Der gleiche Wire rechts
        var mi = OC.PlaneMirror(OCgp.Origin(), OCgp.DY());
        var wireMid = wireLeft.Transformed(mi);

        // Jetzt zwei Wires zusammensetzen uns Screscham dazwischen
        var edRLeft = wireLeft.EdgesOfWire().ToList();
        edges = new List<OCTopoDS_Edge>();
        var edRMid = wireMid.EdgesOfWire().ToList();
        edges.AddRange(edRLeft);
        edges.AddRange(edRMid);


        // The closing edge joins the first vertex of each half's last edge, which closes the
        // outline.
        var dp1 = edRLeft.Last().FirstVertex();
        var dp2 = edRMid.Last().FirstVertex();
        var dedge4 = dp1.ToPoint().MakeEdgeTo(dp2.ToPoint());
        edges.Add(dedge4);

        // FACEEbene, kann relativ klein werden da der UebergangsConeBearbeitung sie abgeschnitten wird
        var profileface = edges.ConnectEdgesToWires(0.001).ToList().First().MakeFace().
            Translated(OCgp.DY().ToVec(wg.SH)).
            AsFace();

        // The extrusion is four times the largest profile size, centered on Z = 0, so it passes
        // through the whole tube.
        var prismSize = wg.Profile.MaxProfileSize * 4;
        var base2 = new OCBRepPrimAPI_MakePrism(profileface.Translated(OCgp.DZ().ToVec(-0.5 * prismSize)), OCgp.DZ().ToVec(prismSize)).Shape();

        var shape = wg.ToGlobalShape(base2);

        return shape;
    }

    /// <summary>
    /// Face aus den Schnittkanten bilden, bei zwei Konturen mit Innenkontur
    /// </summary>
    /// <returns></returns>
    private static OCTopoDS_Face? MakeFaceFromEdges(IEnumerable<OCTopoDS_Edge> edges)
    {
        var wires = edges.ConnectEdgesToWires();

        // One wire gives a solid section; two give an outer contour with an inner one, as for a
        // hollow tube.
        if (wires.Count == 1)
        {
            return ProfileDetection.MakeFace(wires[0], null);
        }
        else if(wires.Count == 2)
        {
            var wire1 = wires[0];
            var wire2 = wires[1];
            return ProfileDetection.MakeFace(wire1, wire2);
        }
        // Three or more wires give null, which MakeFuseShapes treats as an error.
        return null;

    }
    /// <summary>
    /// Collect the parts in the wright order including reversing the order of single parts to make bending possible
    /// </summary>
    /// <param name="parts"></param>
    ///<returns>Geordente Teile in der Reihenfolge zum Biegen</returns>
    /// <exception cref="Exception"></exception>
    static List<FECutWedgePartItem> MakeConnectedParts(IEnumerable<FETubeStraightPart> parts)
    {
        var großePartsListe = parts.ToList();
        var numberTotalItems = großePartsListe.Count;

        // Ergebnisliste mit dem ersten Element
        var resultList = new List<FECutWedgePartItem>();
        // An empty input throws here from First before any ordering happens.
        resultList.Add(new FECutWedgePartItem(parts.First().DeepClone()));
        // Removing by reference works because the first element is the same object in both lists.
        großePartsListe.Remove(parts.First());

        bool somethingInnerListFound = false;

        // Loops until a full pass adds nothing; parts are only added to the last or first item, so
        // the chain grows from both ends.
        do
        {
            // Schleife bis alle Teile geordnet ist
            somethingInnerListFound = false;
            foreach (FETubeStraightPart part in großePartsListe.ToList())
            {
                FECutWedgePartItem itemOfResultList = resultList.Last();

                // Gemeinsames Element und die Andere Seite GetCommomPointAndOtherEnds findet 
                var commonPoint = GetCommonPoint(itemOfResultList.Part, part);
                if (commonPoint != null)
                {
                    // The chain's last item is flipped so that its P2 is the shared point.
                    if (!commonPoint.StartPoint.EqualPoint(itemOfResultList.Part.P1))
                    {
                        // Das gleiche Element hat schlieĂenden index,Reihenfolge und Richtung drehen
                        itemOfResultList.FlipStartEnd();
                    }
                    // Teil ist geordnet. NĂ€chste grofle Listen Part entfernen
                    großePartsListe.Remove(part);
                    // Erstes Element aus großer Liste in die Result List mit gedrehten Koordinaten
                    FECutWedgePartItem newPartElement = new FECutWedgePartItem(part.DeepClone());

                    // Hinter das expandierte Element haengen
                    resultList.Add(newPartElement);
                    // The new part is flipped so that the shared point is its P1 and its far end
                    // is P2.
                    if (!commonPoint.EndPoint.EqualPoint(newPartElement.Part.P2))
                    {
                        // Das gleiche Element hat schlieĂenden index,Reihenfolge und Richtung drehen
                        newPartElement.FlipStartEnd();
                    }
                    // So lange durchsuchen bis alle Teile in der ResultListe stehen
                    somethingInnerListFound = true;
                }
                else
                {
                    // Kein gemeinsamer Element gefunden  Check, ob es sich an der ersten Stelle 
                    var firstitemResultList = resultList.First();
                    commonPoint = GetCommonPoint(part, firstitemResultList.Part);
                    if (commonPoint != null)
                    {
                        // Here the common point's EndPoint is the far end of the chain head; the
                        // head is flipped so that end is its P2.
                        if (!commonPoint.EndPoint.EqualPoint(firstitemResultList.Part.P2))
                        {
                            firstitemResultList.FlipStartEnd();
                        }

                        // Teil ist geordnet. NĂ€chste grofle Listen Part entfernen
                        großePartsListe.Remove(part);

                        // Erstes Element aus großer Liste in die Result List mit gedrehten Koordinaten
                        var firstPart = new FECutWedgePartItem(part.DeepClone());

                        // Vor das erste Element haengen
                        resultList.Insert(0, firstPart);

                        // The new head is flipped so its P2 is the shared point.
                        if (!commonPoint.StartPoint.EqualPoint(firstPart.Part.P1))
                        {
                            // Das gleiche Element hat schlieĂenden index,Reihenfolge und Richtung drehen
                            firstPart.FlipStartEnd();
                        }
                        // So lange durchsuchen bis alle Teile in der ResultListe stehen
                        somethingInnerListFound = true;
                    }
                }
            }
        } while (somethingInnerListFound);

        // Leftover parts mean the input does not form one connected chain.
        if (resultList.Count != numberTotalItems)
        {
            throw new Exception("No connected parts");
        }
        // A single part passes the connection check, so it is rejected here.
        if (resultList.Count < 2)
        {
            throw new Exception("Expect at least 2 tubes");
        }
        return resultList;
    }

    /// <summary>
    /// Check, if two straight parts have a common point with location, start point and endpoint
    /// </summary>
    /// <param name="straightPart1">First check</param>
    /// <param name="straightPart2">Last check</param>
    /// <returns>Common point if exists. Otherwise null</returns>
    public static FECutWedgeCommonPoints? GetCommonPoint(FETubeStraightPart straightPart1, FETubeStraightPart straightPart2)
    {
        // Ends within 0.1 count as the same point.
        double precision = 0.1;
        FECutWedgeCommonPoints commonPoints = new FECutWedgeCommonPoints();

        OCgp_Pnt straightPoint1_P1 = straightPart1.P1;
        OCgp_Pnt straightPoint1_P2 = straightPart1.P2;

        OCgp_Pnt straightPart2_P1 = straightPart2.P1;
        OCgp_Pnt straightPart2_P2 = straightPart2.P2;

        // The checks run in order and the first match wins, so parts sharing both ends use only
        // the first match.
        if (straightPoint1_P1.EqualPoint(straightPart2_P1, precision))
        {
            commonPoints.StartPoint = straightPoint1_P2;
            commonPoints.Common = straightPoint1_P1;
            commonPoints.EndPoint = straightPart2_P2;
        }
        else if (straightPoint1_P2.EqualPoint(straightPart2_P1, precision))
        {
            commonPoints.StartPoint = straightPoint1_P1;
            commonPoints.Common = straightPoint1_P2;
            commonPoints.EndPoint = straightPart2_P2;
        }
        else if (straightPoint1_P1.EqualPoint(straightPart2_P2, precision))
        {
            commonPoints.StartPoint = straightPoint1_P2;
            commonPoints.Common = straightPoint1_P1;
            commonPoints.EndPoint = straightPart2_P1;
        }
        else if (straightPoint1_P2.EqualPoint(straightPart2_P2, precision))
        {
            commonPoints.StartPoint = straightPoint1_P1;
            commonPoints.Common = straightPoint1_P2;
            commonPoints.EndPoint = straightPart2_P1;
        }
        else
        {
            return null;
        }
        return commonPoints;
    }

}
