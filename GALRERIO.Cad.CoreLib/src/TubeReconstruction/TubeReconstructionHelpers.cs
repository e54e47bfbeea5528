/*
 * Static geometry helpers on the OCCT .NET wrapper for work around hole boundaries of a shape:
 * they repair shapes, split one shape where it meets another, loft shells through line segments
 * sampled along hole edges, mesh faces into triangle faces, and sort faces by the edges they
 * share. CreateEdgesOnHole samples each wire edge and records its pcurves on a side face and a
 * shell face, and CreateShellFromEdgesOnHole turns those samples into normal segments and lofts
 * them into one shell. SplitShapes fills a SplitResult whose SplitterTool
 * MakeHoleShapeFromSplitter later reads, so the split must have reached its Build step first.
 * GetNormalAxis is shared by the lofting and side-shell code to turn surface normals toward a
 * reference axis.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib.TubeReconstruction
{
    /// <summary>
    /// Every member is static and there are no fields, so calls share no state beyond the shapes
    /// and results passed between them.
    /// </summary>
    public class TubeReconstructionHelpers
    {
        /// <summary>
        /// Returns the shape unchanged when it passes BRepCheck with geometric checks on. Otherwise
        /// it runs one ShapeFix_Shape pass and returns the repaired shape only if that passes. Null
        /// input, a shape still invalid after repair, or any exception during check or repair all
        /// give null, so callers must test for null.
        /// </summary>
        public static OCTopoDS_Shape EnsureGoodShape(OCTopoDS_Shape shape)
        {
            if (shape == null)
            {
                return null;
            }
            try
            {
                if (new OCBRepCheck_Analyzer(shape, true).IsValid())
                {
                    return shape;
                }

                OCShapeFix_Shape fixShape = new OCShapeFix_Shape(shape);
                fixShape.Perform();
                shape = fixShape.Shape();
                if (new OCBRepCheck_Analyzer(shape, true).IsValid())
                {
                    return shape;
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Splits the faces of shapeToSplit along the curves where it meets splitterShape. Both
        /// inputs are repaired first, the section edges are grouped by the face of shapeToSplit
        /// they lie on, chained into wires per face, and fed to BRepFeat_SplitShape. Each failure
        /// returns the partly filled result early, so IsDone is true only when the split finished;
        /// SectionTool and SplitterTool show how far it got.
        /// </summary>
        public static SplitResult SplitShapes(OCTopoDS_Shape shapeToSplit, OCTopoDS_Shape splitterShape)
        {
            shapeToSplit = EnsureGoodShape(shapeToSplit);
            splitterShape = EnsureGoodShape(splitterShape);

            SplitResult result = new SplitResult();
            result.ShapeToSplit = shapeToSplit;
            result.SplitterShape = splitterShape;
            // If either shape failed repair, the result carries the null shape and IsDone stays
            // false.
            if (shapeToSplit == null || splitterShape == null)
            {
                return result;
            }

            OCBRepAlgo_Section section = new OCBRepAlgo_Section(shapeToSplit, splitterShape, false);
            
            result.SectionTool = section;

            // No pcurves are computed on either operand, since only the 3D section edges are used;
            // Approximation(true) asks for approximated section curves.
            section.ComputePCurveOn1(false);
            section.ComputePCurveOn2(false);
            section.Approximation(true);
            try
            {
                section.Build();
            }
            catch
            {
                return result;
            }

            if (!section.IsDone())
            {
                return result;
            }

            OCTopoDS_Shape sectionShape = section.Shape();

            // Maps each face of shapeToSplit to the section edges lying on it; the indexed map
            // keeps insertion order with keys 1..Extent.
            OCTopTools_IndexedDataMapOfShapeListOfShape tools = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            foreach (OCTopoDS_Shape edgeShape in OCIt.Edges(sectionShape))
            {
                // A fresh face handle that HasAncestorFaceOn1 fills with the face of the first
                // operand that produced this edge; edges without such a face are dropped.
                OCTopoDS_Shape face = new OCTopoDS_Face();
                if (section.HasAncestorFaceOn1(edgeShape, face))
                {
                    if (!tools.Contains(face))
                    {
                        tools.Add(face, new OCTopTools_ListOfShape());
                    }

                    tools.FindFromKey(face).Append(edgeShape);

                    OCCBuilder.Add(result.EdgesOnShapeToSplit, edgeShape);
                }
            }

            OCBRepFeat_SplitShape splittool = new OCBRepFeat_SplitShape(shapeToSplit);

            List<OCTopoDS_Face> faces = new List<OCTopoDS_Face>();

            // OCCT indexed maps are one-based, hence 1 through Extent inclusive.
            for (int i = 1; i <= tools.Extent(); i++)
            {
                OCTopoDS_Face face = OCTopoDS.Face(tools.FindKey(i));
                faces.Add(face);
                OCTopTools_ListOfShape shapesList = tools.FindFromKey(face);
                List<OCTopoDS_Wire> wires = new List<OCTopoDS_Wire>();

                // Edge ends closer than this are joined when chaining a face's section edges into
                // wires; each resulting wire becomes a cut line on that face.
                double tol = 0.001;
                OCUtils.ConnectEdgesToWires(shapesList, wires, tol, false);
                
                foreach (OCTopoDS_Wire wire in wires)
                {
                    wire.Closed();
                    OCCBuilder.Add(result.NewWires, wire);
                    splittool.Add(wire, face);
                }
            }

            try
            {
                // SplitterTool is set only when Build does not throw, so MakeHoleShapeFromSplitter
                // can rely on it only for results that got past this point.
                splittool.Build();
                result.SplitterTool = splittool;

            }
            catch
            {
                return result;
            }

            if (!splittool.IsDone())
            {
                return result;
            }

            // Collects the pieces each cut face was split into; only faces that carried section
            // edges are queried, so NewFaces holds only their pieces.
            foreach (OCTopoDS_Face face in faces)
            {
                foreach (OCTopoDS_Shape shape in OCIt.Shapes(splittool.Modified(face)))
                {
                    OCCBuilder.Add(result.NewFaces, shape);
                }
            }

           
            result.IsDone = true;
            return result; 
        }

        /// <summary>
        /// Builds a new compound holding every face of the input reversed; the input shape is not
        /// changed.
        /// </summary>
        public static OCTopoDS_Compound ReverseFaces(OCTopoDS_Shape shapeIn)
        {
            OCTopoDS_Compound any = OCCBuilder.MakeCompound();
            foreach (OCTopoDS_Shape current in OCIt.FaceShapes(shapeIn))
            {
                OCCBuilder.Add(any, current.Reversed());
            }
            return any;
        }

        /// <summary>
        /// Forwards all arguments unchanged to CreateShellFromEdgeOnHoleThruSections.
        /// </summary>
        public static void CreateShellFromEdgeOnHole(OCBRepOffsetAPI_ThruSections ThruSections, EdgeOnHole edgeOnHole, double height, double borderSize, OCgp_Ax1 refAxis, bool reversed, ref OCTopoDS_Wire firstWire, ref OCTopoDS_Wire lastWire)
        {
            CreateShellFromEdgeOnHoleThruSections(ThruSections, edgeOnHole, height, borderSize, refAxis, reversed, ref firstWire, ref lastWire);
            return;

        }

        /// <summary>
        /// Adds one section per uniform sample of the edge to the shared loft. The ref wires link
        /// consecutive edges: on entry lastWire is the previous edge's final section and is reused
        /// for the first sample, and a non-null firstWire is reused for the last sample to close
        /// the ring. On exit they hold copies of the sections built here for the first and last
        /// samples, or null where those samples reused an incoming wire.
        /// </summary>
        public static void CreateShellFromEdgeOnHoleThruSections(OCBRepOffsetAPI_ThruSections ThruSections, EdgeOnHole edgeOnHole, double height, double borderSize, OCgp_Ax1 refAxis, bool reversed, ref OCTopoDS_Wire firstWire, ref OCTopoDS_Wire lastWire)
        {
            OCGeom_Surface surface = OCUtils.GetSurface(edgeOnHole.ShellFace);

            OCGeom2d_Curve curveOnSurface = edgeOnHole.CurveOnShellFace.Curve2D;

            OCTopoDS_Wire endWire = null;
            OCTopoDS_Wire fWire = null;

            for (int i = 0; i < edgeOnHole.Uniform.Points.Count; ++i)
            {
                bool isFirst = i == 0;
                bool isLast = i == (edgeOnHole.Uniform.Points.Count - 1);
                // The previous edge's last section stands in for this edge's first sample, so the
                // point where consecutive edges meet yields one section, not two.
                if (isFirst && (lastWire != null))
                {
                    ThruSections.AddWire(lastWire);
                    continue;
                }
                else if (isLast && (firstWire != null))
                {
                    ThruSections.AddWire(firstWire);
                    continue;
                }

                OCTopoDS_Wire wire = AddWireToThruSection(ThruSections, edgeOnHole, height, borderSize, refAxis, reversed, surface, curveOnSurface, i);
                if (isLast)
                {
                    endWire = OCTopoDS.Wire(OCUtils.CopyShape(wire, true));
                }

                if (isFirst)
                {
                    fWire = OCTopoDS.Wire(OCUtils.CopyShape(wire, true));
                }
            }

            firstWire = fWire;
            lastWire = endWire;
        }

        /// <summary>
        /// Builds the section for sample i. The sample parameter is evaluated on the edge's pcurve
        /// on the shell face, and the surface point and partials give the normal. GetNormalAxis
        /// turns that normal toward refAxis, and reversed flips it. The segment runs from
        /// borderSize beyond the surface to borderSize plus height behind it: with borderSize 1 and
        /// height 5 it spans +1 to -6 along the normal, length 7.
        /// </summary>
        private static OCTopoDS_Wire AddWireToThruSection(OCBRepOffsetAPI_ThruSections ThruSections, EdgeOnHole edgeOnHole, double height, double borderSize, OCgp_Ax1 refAxis, bool reversed, OCGeom_Surface surface, OCGeom2d_Curve curveOnSurface, int i)
        {
            double parameter = edgeOnHole.Uniform.Params[i];
            OCgp_Pnt pEdge = edgeOnHole.Uniform.Points[i];
            OCgp_Pnt2d p2d = new OCgp_Pnt2d();

            curveOnSurface.D0(parameter, p2d);
            OCgp_Pnt p = surface.Value(p2d.X(), p2d.Y());
            OCgp_Vec vec1 = new OCgp_Vec();
            OCgp_Vec vec2 = new OCgp_Vec();
            p = new OCgp_Pnt();
            surface.D1(p2d.X(), p2d.Y(), p, vec1, vec2);
            // The cross product of the two partials points according to the surface's parameter
            // directions, so its sense is fixed afterwards by GetNormalAxis.
            OCgp_Dir dir = new OCgp_Dir(vec1.Crossed(vec2).XYZ());
            dir = GetNormalAxis(new OCgp_Ax1(p, dir), refAxis).Direction();
            if (reversed)
            {
                dir.Reverse();
            }
            OCgp_Vec vectorPerpendicular = OCUtils.GetVec(dir, borderSize);
            OCgp_Pnt topPnt = p.Translated(vectorPerpendicular);
            vectorPerpendicular = OCUtils.GetVec(dir, -(borderSize + height));
            OCgp_Pnt bottomPnt = p.Translated(vectorPerpendicular);
            OCBRepBuilderAPI_MakeEdge edge = new OCBRepBuilderAPI_MakeEdge(topPnt, bottomPnt);
            OCBRepBuilderAPI_MakeWire wireBuilder = new OCBRepBuilderAPI_MakeWire(edge.Edge());
            OCTopoDS_Wire wire = wireBuilder.Wire();

            ThruSections.AddWire(wire);
            return wire;

        }

        /// <summary>
        /// Lofts all edges of the hole into one ruled shell in the order EdgeHoles.Values yields
        /// them. endwire carries each edge's last section forward. secWire keeps the very first
        /// section built, and only the last edge receives it as wire1, so the loop ends on the
        /// section it started with. With a single edge nothing is reused and the ring stays open.
        /// Returns null if the loft fails.
        /// </summary>
        public static OCTopoDS_Shape CreateShellFromEdgesOnHole(EdgesOnHole edgesOnHole, double height, double borderSize, OCgp_Ax1 refAxis, bool reversed)
        {
            OCTopoDS_Wire wire1 = null;
            OCTopoDS_Wire endwire = null;
            OCTopoDS_Wire secWire = null;
            OCBRepOffsetAPI_ThruSections sweep = CreateThruSection();
            int count = edgesOnHole.EdgeHoles.Values.Count;
            int i = 0;
            foreach (EdgeOnHole edgeOnHole in edgesOnHole.EdgeHoles.Values)
            {
                bool notFirst = !(i == 0);
                bool notLast = !(i == (count - 1));
                // wire1 is reset each pass because the call overwrites it; after the first edge it
                // holds that edge's first section, which secWire then keeps.
                wire1 = !notLast ? secWire : null;

                CreateShellFromEdgeOnHole(sweep, edgeOnHole, height, borderSize, refAxis, reversed, ref wire1, ref endwire);
                if (secWire == null)
                {
                    secWire = wire1;
                }
                i++;
            }


            return BuildShapeFromThruSection(sweep);

        }

        /// <summary>
        /// Loft settings: not a solid, ruled so consecutive sections are joined by ruled faces,
        /// 1e-3 precision and C0 continuity.
        /// </summary>
        private static OCBRepOffsetAPI_ThruSections CreateThruSection()
        {
            bool isSolid = false;
            bool ruled = true;
            double pres3d = 1.0e-3;
            OCBRepOffsetAPI_ThruSections sweep = new OCBRepOffsetAPI_ThruSections(isSolid, ruled, pres3d);
            sweep.SetContinuity(OCGeomAbs_Shape.GeomAbs_C0);
            return sweep;
        }

        /// <summary>
        /// Runs the loft and returns its shape, or null when IsDone is false.
        /// </summary>
        private static OCTopoDS_Shape BuildShapeFromThruSection(OCBRepOffsetAPI_ThruSections ThruSections)
        {
            OCTopoDS_Shape shape = null;
            ThruSections.Build();
            if (ThruSections.IsDone())
            {
                shape = ThruSections.Shape();
            }
            return shape;
        }

        /// <summary>
        /// Meshes each face separately with the given deflection and gathers the triangle shells
        /// into one compound, one shell per face.
        /// </summary>
        public static OCTopoDS_Shape ReplaceAllFacesWithTriangleRepresentations(OCTopoDS_Shape shape, double deflection)
        {
            List<OCTopoDS_Shape> resultShapes = new List<OCTopoDS_Shape>();
            foreach(OCTopoDS_Face face in OCIt.Faces(shape))
            {
                OCTopoDS_Shape facesresult = ReplaceFaceWithTriangleRepresentation(face, deflection);
                resultShapes.Add(facesresult);
            }

            return OCCBuilder.CreateCompoundShape(resultShapes);
        }

        /// <summary>
        /// Puts every face of the input into one shell and turns it into a solid when MakeSolid
        /// succeeds. It then sews with zero tolerance and keeps the ShapeFix result when Perform
        /// reports a change. The result may be a solid, a shell or whatever sewing returns, so
        /// callers must check its type.
        /// </summary>
        public static OCTopoDS_Shape BuildSolidFromCompound(OCTopoDS_Shape shape)
        {
            OCTopoDS_Shape shell = OCCBuilder.MakeShell();
            foreach (OCTopoDS_Shape face in OCIt.FaceShapes(shape))
            {
                OCCBuilder.Add(shell, face);
            }

            OCBRepBuilderAPI_MakeSolid builder = new OCBRepBuilderAPI_MakeSolid(OCTopoDS.Shell(shell));
            if (builder.IsDone())
            {
                shell =  builder.Solid();
            }


            OCShapeUpgrade_ShellSewing sewer = new OCShapeUpgrade_ShellSewing();
            OCTopoDS_Shape shellFixShape = sewer.ApplySewing(shell, 0.0);
            var shpaeType = shellFixShape.ShapeType();
            shell = shellFixShape;
            
            OCShapeFix_Shape shapefix = new OCShapeFix_Shape(shell);
            if (shapefix.Perform())
            {
                shell = shapefix.Shape();
            }

            return shell;
        }

        /// <summary>
        /// Like BuildSolidFromCompound but without the solid step: every face is forced to FORWARD
        /// before going into the shell, and the sewn result is kept only if it is still a shell;
        /// otherwise the unsewn shell goes on to ShapeFix.
        /// </summary>
        public static OCTopoDS_Shape BuildShelFromCompound(OCTopoDS_Shape shape)
        {
            int num = 0;
            OCTopoDS_Shape shell = OCCBuilder.MakeShell();
            OCTopAbs_Orientation orientation = OCTopAbs_Orientation.TopAbs_FORWARD;
            foreach (OCTopoDS_Shape face in OCIt.FaceShapes(shape))
            {
                num++;
                OCCBuilder.Add(shell, face.Oriented(orientation));
            }
            OCShapeUpgrade_ShellSewing sewer = new OCShapeUpgrade_ShellSewing();
            OCTopoDS_Shape shellFixShape = sewer.ApplySewing(shell, 0.0);
            try
            {
                if (shellFixShape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SHELL)
                {
                    shell = shellFixShape;
                }
            }
            catch
            {

            }

            OCShapeFix_Shape shapefix = new OCShapeFix_Shape(shell);
            if (shapefix.Perform())
            {
                shell = shapefix.Shape();
            }

            return shell;
        }


        /// <summary>
        /// Replaces one face by planar triangle faces from its mesh, all in a new shell. The mesh
        /// is stored on the face, so the incremental mesher must run before the triangulation is
        /// read. If there is no triangulation, an empty shell is returned.
        /// </summary>
        public static OCTopoDS_Shape ReplaceFaceWithTriangleRepresentation(OCTopoDS_Face face, double deflection)
        {
            OCTopoDS_Shell shell = OCCBuilder.MakeShell();
            OCTopLoc_Location location = new OCTopLoc_Location();

            OCBRepMesh_IncrementalMesh incMesh = new OCBRepMesh_IncrementalMesh(face, deflection);
            incMesh.Perform();

            OCPoly_Triangulation triangulation = OCBRep_Tool.Triangulation(face, location);
            if (triangulation != null)
            {
                OCPoly_Array1OfTriangle triangles = triangulation.Triangles();

                var arraylength = triangles.Length() - 1;
                if (arraylength > -1)
                {
                    // Loop through all triangles...
                    OCTColgp_Array1OfPnt nodes = triangulation.Nodes();
                    // Triangle array and node indices are one-based, so j runs from 1 to Length
                    // inclusive.
                    for (int j = 1; j <= triangles.Length();j++)
                    {
                        OCPoly_Triangle triangle = triangles.Value(j);

                        int n1 = 0;
                        int n2 = 0;
                        int n3 = 0;
                        triangle.Get(ref n1, ref n2, ref n3);
                        
                        OCgp_Pnt p1 = nodes.Value(n1);
                        OCgp_Pnt p2 = nodes.Value(n2);
                        OCgp_Pnt p3 = nodes.Value(n3);

                        // Triangulation nodes are in the face's local frame; applying the location
                        // returned with the triangulation places them where the face is.
                        p1 = p1.Transformed(location.Transformation());
                        p2 = p2.Transformed(location.Transformation());
                        p3 = p3.Transformed(location.Transformation());

                        OCTopoDS_Face triangleFace = OCUtils.CreatePolygonFace(p1, p2, p3);

                        OCCBuilder.Add(shell, triangleFace);
                    }


                }

            }

            return shell;
        }


        /// <summary>
        /// Sorts the faces of baseShape into two compounds by whether any of their edges appears
        /// among the edges of the second shape. The map lookup matches the same edge whatever its
        /// orientation.
        /// </summary>
        public static void SplitShapeOnEdges(OCTopoDS_Shape baseShape, OCTopoDS_Shape edges, out OCTopoDS_Compound connected, out OCTopoDS_Compound notConnected)
        {
            connected = OCCBuilder.MakeCompound();
            notConnected = OCCBuilder.MakeCompound();

            OCTopTools_IndexedMapOfShape indexMapHole2 = OCIt.MapShapes(edges, OCTopAbs_ShapeEnum.TopAbs_EDGE);

            int extend = indexMapHole2.Extent();

            foreach (OCTopoDS_Face face in OCIt.Faces(baseShape))
            {
                bool apppear = false;
                foreach (OCTopoDS_Edge ed in OCIt.Edges(face))
                {
                    if (indexMapHole2.Contains(ed))
                    {
                        apppear = true;
                        break;
                    }
                }
                if (apppear)
                {
                    OCCBuilder.Add(connected, face);
                }

                else
                {
                    OCCBuilder.Add(notConnected, face);
                }
            }
        }

        /// <summary>
        /// Returns the axis turned so that its direction does not lead away from refAxis. Squared
        /// distances from refAxis are taken at the origin and at a point 10 units along the
        /// direction, and if the second is larger the axis is reversed. With refAxis the Z axis,
        /// origin (20,0,0) and direction (1,0,0) give 400 then 900, so (-1,0,0) is returned. An
        /// origin on refAxis, or equal distances, leave it unchanged.
        /// </summary>
        public static OCgp_Ax1 GetNormalAxis(OCgp_Ax1 ax, OCgp_Ax1 refAxis)
        {
            OCgp_Lin line = new OCgp_Lin(refAxis);

            double distance = line.SquareDistance(ax.Location());
            if (OCUtils.IsZero(distance))
            {
                return ax;
            }

            double translateX = 10;

            OCgp_Pnt p2 = ax.Location().Translated(OCUtils.GetVec(ax.Direction(), translateX));
            double distance2 = line.SquareDistance(p2);

            if (OCUtils.EqualValue(distance2, distance))
            {
                return ax;
            }

            if (distance2 > distance)
            {
                return ax.Reversed();
            }

            return ax;
        }


        /// <summary>
        /// Builds a band shell along the hole wire. At each vertex, in wire order, the normal of
        /// the first face of holeShape having that vertex is turned toward refAxis. A segment of
        /// length thickness is laid along it, and the segments are lofted with the first repeated
        /// at the end to close the ring. OuterWire is the boundary through the first segment's
        /// surface point, InnerWire the one through its offset end, and IsDone needs both.
        /// </summary>
        public static SideShellResult CreateSideShell(OCTopoDS_Shape holeShape, OCTopoDS_Wire holeWire, double thickness, OCgp_Ax1 refAxis)
        {
            SideShellResult result = new SideShellResult();
            // The wire explorer walks vertices in connection order, so the wire is reordered first
            // to give sections in sequence around the hole.
            holeWire = OCUtils.FixWireOrder(holeWire);
            OCTopTools_IndexedDataMapOfShapeListOfShape map = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            OCTopExp.MapShapesAndAncestors(holeShape, OCTopAbs_ShapeEnum.TopAbs_VERTEX, OCTopAbs_ShapeEnum.TopAbs_FACE, map);
            OCBRepOffsetAPI_ThruSections sweep = new OCBRepOffsetAPI_ThruSections(false, true, 1.0e-3);
            
            var exp = new OCBRepTools_WireExplorer(holeWire);
            OCTopAbs_Orientation orientation = holeWire.Orientation();
            OCTopAbs_Orientation orientationInside = holeShape.Orientation();
            

            OCTopoDS_Wire wire1 = null;
            OCgp_Pnt p1 = null;
            OCgp_Pnt p2 = null;
            while (exp.More())
            {
                

                OCTopoDS_Vertex vertex = exp.CurrentVertex();
                OCTopAbs_Orientation exporientation = ((OCTopoDS_Shape)exp.Current()).Orientation();

                // Vertices not in holeShape, or with no ancestor face, give no section and are
                // skipped.
                if (!map.Contains(vertex))
                {

                    exp.Next();
                    continue;
                }

                OCTopTools_ListOfShape shapesOnVertexTopTools_ListOfShape = map.FindFromKey(vertex);
                if ((shapesOnVertexTopTools_ListOfShape == null) || (shapesOnVertexTopTools_ListOfShape.Extent() == 0))
                {
                    exp.Next();
                    continue;
                }


                OCTopoDS_Face face = OCTopoDS.Face(shapesOnVertexTopTools_ListOfShape.First());
                OCGeom_Surface surface = OCUtils.GetSurface(face);

                OCgp_Pnt2d surf = OCBRep_Tool.Parameters(vertex, face);
                OCgp_Vec vec1 = new OCgp_Vec();
                OCgp_Vec vec2 = new OCgp_Vec();

                OCgp_Pnt p0 = new OCgp_Pnt();
                // Surface point and partials at the vertex's UV on that face; their cross product
                // is the normal before orientation.
                surface.D1(surf.X(), surf.Y(), p0, vec1, vec2);
                OCgp_Dir normal = new OCgp_Dir(vec1.Crossed(vec2).XYZ());

                normal = GetNormalAxis(new OCgp_Ax1(p0, normal), refAxis).Direction();
                OCgp_Vec vectorPerpendicular = OCUtils.GetVec(normal, thickness);
                OCgp_Pnt p00 = p0.Translated(vectorPerpendicular);

                OCBRepBuilderAPI_MakeEdge edge = new OCBRepBuilderAPI_MakeEdge(p0, p00);

                OCBRepBuilderAPI_MakeWire wireBuilder = new OCBRepBuilderAPI_MakeWire(edge.Edge());

                OCTopoDS_Wire inWire = wireBuilder.Wire();

                sweep.AddWire(inWire);
                
                // Only the first section's end points are kept; they later tell the two boundary
                // wires apart.
                if (wire1 == null)
                {
                    wire1 = inWire;
                    p1 = p0;
                    p2 = p00;
                }


                exp.Next();
            }


            // Adding the first section again closes the loft into a ring.
            sweep.AddWire(wire1);

            sweep.Build();
            if (sweep.IsDone())
            {
                result.SideShell = sweep.Shape();
            }

            var tol = 1.0e-9;
            // Free closed boundary wires of the band; fewer than two means inner and outer cannot
            // both be found and IsDone stays false.
            List<OCTopoDS_Wire> boundwires = OCUtils.GetClosedFreeBoudedWires(result.SideShell, tol);
            if (boundwires.Count > 1)
            {
                foreach (OCTopoDS_Wire w in boundwires)
                {
                    // Each role is filled at most once, and the loop stops as soon as both are
                    // set.
                    if (ContainsPoint(w, p1) && (result.OuterWire == null))
                    {
                        result.OuterWire = w;
                    }
                    if (ContainsPoint(w, p2) && (result.InnerWire == null))
                    {
                        result.InnerWire = w;
                    }
                    if ((result.InnerWire != null) && (result.OuterWire != null))
                    {
                        break;
                    }

                }
            }

            result.IsDone = (result.OuterWire != null) && (result.InnerWire != null);

            return result;
        }

        /// <summary>
        /// True if any vertex of the wire lies within 0.01 of the point; only vertices are
        /// compared, not points along the edges.
        /// </summary>
        public static bool ContainsPoint(OCTopoDS_Wire w, OCgp_Pnt p)
        {
            double eps = 0.01;
            var exp = new OCBRepTools_WireExplorer(w);
            while (exp.More())
            {
                if (OCUtils.EqualPoint(OCUtils.VertextToPnt(exp.CurrentVertex()), p, eps))
                {
                    return true;
                }
                exp.Next();
            }
            return false;
        }

        /// <summary>
        /// Returns the point of the first vertex the iterator yields, or null for a wire without
        /// vertices.
        /// </summary>
        public static OCgp_Pnt GetFirstVertexOnWire(OCTopoDS_Wire w)
        {
            foreach(OCTopoDS_Vertex v in OCIt.Vertices(w))
            {
                return OCUtils.VertextToPnt(v);
            }
            return null;
        }

        /// <summary>
        /// True when the curve behind the edge is a Geom_Line.
        /// </summary>
        private static bool IsLine(OCTopoDS_Edge edge)
        {
            OCGeom_Curve curve = OCUtils.GetCurveFromEdge(edge);
            return curve as OCGeom_Line != null;
        }

        /// <summary>
        /// Picks the outer or inner wire of the hole with the matching shell and the side faces,
        /// and forwards them.
        /// </summary>
        public static EdgesOnHole CreateEdgesOnHole(TubeHole hole, bool outer, double deflection, bool withControl, double abscissa)
        {
            OCTopoDS_Wire wire = outer ? hole.OuterWire : hole.InnerWire;
            OCTopoDS_Shape sideFaces = hole.Tube.TubeShapeSorter.GetSideFacesCompound();
            OCTopoDS_Shell shell = hole.Tube.TubeShapeSorter.GetInnerOrOuterShellOfShape(outer);

            return CreateEdgesOnHole(wire, sideFaces, shell, deflection, withControl, abscissa);
        }
        /// <summary>
        /// Describes each edge of the wire for later lofting, keyed by edge. A first pass records
        /// the edge's first side face and pcurve and samples the edge; a second pass adds the first
        /// shell face and its pcurve. Edges not found keep those fields unset, and the lofting code
        /// reads ShellFace and CurveOnShellFace for every edge, so each edge must lie on the shell.
        /// </summary>
        public static EdgesOnHole CreateEdgesOnHole(OCTopoDS_Wire wire, OCTopoDS_Shape sidefaces, OCTopoDS_Shape shell, double deflection, bool withControl, double abscissa)
        {
            EdgesOnHole result = new EdgesOnHole();
            
            OCTopTools_IndexedDataMapOfShapeListOfShape map = new OCTopTools_IndexedDataMapOfShapeListOfShape(10);

            OCTopExp.MapShapesAndAncestors(sidefaces, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, map);


            int extent = map.Extent();
            List<OCTopoDS_Edge> edges = new List<OCTopoDS_Edge> (OCIt.EdgesOfWire(wire));
            foreach (OCTopoDS_Edge edge in edges)
            {
                EdgeOnHole edH = new EdgeOnHole();
                edH.Edge = edge;
                if (map.Contains(edge))
                {
                    Curve2DOnSurface curveOnSurface = new Curve2DOnSurface();
                    edH.SideFace = OCTopoDS.Face(map.FindFromKey(edge).First());
                    curveOnSurface.Surface = OCUtils.GetSurface(edH.SideFace);

                    curveOnSurface.Curve2D = OCBRep_Tool.CurveOnSurface(edge, edH.SideFace, ref curveOnSurface.Param1, ref curveOnSurface.Param2);

                    // For a reversed edge the parameters are swapped so Param1 to Param2 runs in
                    // the wire's direction, matching the reversed sample order.
                    if (edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
                    {
                        TCUtils.Swap(ref curveOnSurface.Param1, ref curveOnSurface.Param2);
                    }
                    edH.CurveOnSideFace = curveOnSurface;
                }

                edH.Uniform = UniformDeflectionOfEdge(edH.Edge, deflection, withControl, abscissa);

                result.EdgeHoles.Add(edge, edH);
                
            }

           

            // The map is rebuilt from the shell, so the second pass finds shell faces only.
            map = new OCTopTools_IndexedDataMapOfShapeListOfShape(10);
            OCTopExp.MapShapesAndAncestors(shell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, map);
            foreach (OCTopoDS_Edge edge in edges)
            {
                if (map.Contains(edge))
                {
                    Curve2DOnSurface curveOnSurface = new Curve2DOnSurface();

                    EdgeOnHole edH = result.EdgeHoles[edge];
                    edH.ShellFace = OCTopoDS.Face(map.FindFromKey(edge).First());
                    curveOnSurface.Surface = OCUtils.GetSurface(edH.ShellFace);

                    curveOnSurface.Curve2D = OCBRep_Tool.CurveOnSurface(edge, edH.ShellFace, ref curveOnSurface.Param1, ref curveOnSurface.Param2);

                    if (edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
                    {
                        TCUtils.Swap(ref curveOnSurface.Param1, ref curveOnSurface.Param2);
                    }
                    edH.CurveOnShellFace = curveOnSurface;
                }
            }

            return result;
        }




        /// <summary>
        /// Samples line edges at fixed spacing abscissa with tolerance 0.001 and curved edges by
        /// deflection. A line result whose first and last parameters are equal is replaced by
        /// deflection sampling.
        /// </summary>
        public static UniformResult UniformDeflectionOfEdge(OCTopoDS_Edge edge, double deflection, bool withControl, double abscissa)
        {
            if (IsLine(edge))
            {
                UniformResult result = UniformDeflectionOfLineEdge(edge, abscissa, 0.001);
                return OCUtils.EqualValue(result.FirstParam, result.LastParam) ? UniformDeflectionOfCurvedEdge(edge, deflection, withControl) : result;
            }
            else
            {
                return UniformDeflectionOfCurvedEdge(edge, deflection, withControl);
            }
        }

        /// <summary>
        /// creates points at a uniform abscissa for the line edge
        /// </summary>
        /// <param name="edge"></param>
        /// <param name="abscissa"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        private static UniformResult UniformDeflectionOfLineEdge(OCTopoDS_Edge edge, double abscissa, double tolerance)
        {
            // Adaptor parameters follow the curve, not the edge's orientation, so a reversed edge
            // is read back to front: with 5 points, i=1 reads index 5 and i=5 reads index 1.
            // Points come from the adaptor because the abscissa tool yields only parameters.
            bool isReverse = edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED;
            UniformResult result = new UniformResult();
            result.LengthForLineEdges = abscissa;
            result.Edge = edge;
            result.Curve = new OCBRepAdaptor_Curve(edge);
            OCGCPnts_UniformAbscissa unifrom = new OCGCPnts_UniformAbscissa(result.Curve, abscissa, tolerance);
            for (int i = 1; i <= unifrom.NbPoints(); i++)
            {
                int index = i;
                if (isReverse)
                {
                    index = unifrom.NbPoints() - i + 1;
                }

                result.Points.Add(result.Curve.Value(unifrom.Parameter(index)));
                result.Params.Add(unifrom.Parameter(index));
            }

            return result;
        }

        /// <summary>
        /// creates a uniformdeflection for the curved edge
        /// </summary>
        /// <param name="edge"></param>
        /// <param name="deflection"></param>
        /// <returns></returns>
        private static UniformResult UniformDeflectionOfCurvedEdge(OCTopoDS_Edge edge, double deflection, bool withControl)
        {
            // Same ordering rule as the line case; here the deflection tool supplies points and
            // parameters directly.
            bool isReverse = edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED;
            UniformResult result = new UniformResult();
            result.Deflection = deflection;
            result.Edge = edge;
            result.Curve = new OCBRepAdaptor_Curve(edge);
            OCGCPnts_UniformDeflection unifrom = new OCGCPnts_UniformDeflection(result.Curve, deflection, withControl);

            for (int i = 1; i <= unifrom.NbPoints(); i++)
            {
                int index = i;
                if (isReverse)
                {
                    index = unifrom.NbPoints() - i + 1;
                }

                result.Points.Add(unifrom.Value(index));
                result.Params.Add(unifrom.Parameter(index));
            }

            return result;
        }




        /// <summary>
        /// Returns a compound of the faces of shape sharing at least one edge with connectedShape;
        /// IsPartner matches the same underlying edge whatever its location or orientation.
        /// </summary>
        internal static OCTopoDS_Compound FilterConnectedFaces(OCTopoDS_Shape shape, OCTopoDS_Shape connectedShape)
        {
            OCTopoDS_Compound connectedFaces = OCCBuilder.MakeCompound();

            foreach (OCTopoDS_Face face in OCIt.Faces(shape, OCTopAbs_ShapeEnum.TopAbs_SHAPE))
            {
                if (ShareEdge(face, connectedShape))
                {
                    OCCBuilder.Add(connectedFaces, face);
                }
            }

            return connectedFaces;
        }

        /// <summary>
        /// Complement of FilterConnectedFaces: the faces sharing no edge with connectedShape.
        /// </summary>
        internal static OCTopoDS_Compound FilterNonConnectedFaces(OCTopoDS_Shape shape, OCTopoDS_Shape connectedShape)
        {
            OCTopoDS_Compound connectedFaces = OCCBuilder.MakeCompound();

            foreach (OCTopoDS_Face face in OCIt.Faces(shape, OCTopAbs_ShapeEnum.TopAbs_SHAPE))
            {
                if (!ShareEdge(face, connectedShape))
                {
                    OCCBuilder.Add(connectedFaces, face);
                }
            }

            return connectedFaces;
        }

        /// <summary>
        /// Compares every edge pair, so cost grows with the product of both edge counts; returns at
        /// the first match.
        /// </summary>
        private static bool ShareEdge(OCTopoDS_Shape shape1, OCTopoDS_Shape shape2)
        {
            foreach (OCTopoDS_Edge edge1 in OCIt.Edges(shape1))
            {
                foreach (OCTopoDS_Edge edge2 in OCIt.Edges(shape2))
                {
                    if (edge1.IsPartner(edge2))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// face1 is added once for each face of shape2 it partners, so a face matched more than
        /// once appears more than once.
        /// </summary>
        internal static OCTopoDS_Shape GetCommonFaces(OCTopoDS_Shape shape1, OCTopoDS_Shape shape2)
        {
            OCTopoDS_Compound faces = OCCBuilder.MakeCompound();
            foreach (OCTopoDS_Face face1 in OCIt.Faces(shape1, OCTopAbs_ShapeEnum.TopAbs_SHAPE))
            {
                foreach (OCTopoDS_Face face2 in OCIt.Faces(shape2, OCTopAbs_ShapeEnum.TopAbs_SHAPE))
                {
                    if (face1.IsPartner(face2))
                    {
                        OCCBuilder.Add(faces, face1);
                    }
                }
            }

            return faces;
        }

       

        /// <summary>
        /// Needs a SplitResult whose SplitterTool is set. The split pieces of each original face
        /// are handled separately, peeled in layers outward from endWiresShape, with alternate
        /// layers kept.
        /// </summary>
        internal static OCTopoDS_Compound MakeHoleShapeFromSplitter(SplitResult splitterResult, OCTopoDS_Shape endWiresShape, double tolForClosedWires, bool connected)
        {
            OCTopoDS_Shape shape = splitterResult.SplitterTool.Shape();
            OCTopoDS_Compound holeshape = OCCBuilder.MakeCompound();
            foreach (OCTopoDS_Face origFace in OCIt.Faces(splitterResult.ShapeToSplit))
            {
                OCTopTools_ListOfShape modFaces = splitterResult.SplitterTool.Modified(origFace);

                AddToHoleShape(holeshape, OCIt.Shapes(modFaces), endWiresShape, connected);
            }

            return holeshape;
        }

        /// <summary>
        /// Each pass takes the remaining faces sharing an edge with the previous layer (first the
        /// end wires), keeps them only if connected is true, removes them and flips connected. With
        /// connected true, layer 1 is kept, layer 2 dropped, layer 3 kept, and so on.
        /// </summary>
        private static void AddToHoleShape(OCTopoDS_Compound holeshape, IEnumerable<OCTopoDS_Shape> modFaces, OCTopoDS_Shape endWiresShape, bool connected )
        {
            OCTopoDS_Shape rest = OCCBuilder.CreateCompoundShape(modFaces);
            OCTopoDS_Shape enditerWires = endWiresShape;

            int loopCounter = 0;
            while (ContainsFaces(rest))
            {
                OCTopoDS_Shape iteration = FilterConnectedFaces(rest, enditerWires);
                if (connected)
                {
                    OCCBuilder.Add(holeshape, OCIt.Faces(iteration));
                }
                OCCBuilder.Remove(rest, OCIt.Faces(iteration));
                enditerWires = iteration;
                connected = !connected;
                loopCounter++;
                // Faces that never touch the current layer leave iteration empty and nothing is
                // removed, so without this bound of 1000 passes the loop would not end.
                if (loopCounter > 1000)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// True as soon as the iterator yields one face.
        /// </summary>
        private static bool ContainsFaces(OCTopoDS_Shape shape)
        {
            foreach(OCTopoDS_Face face in OCIt.Faces(shape))
            {
                return true;
            }
            return false;
        }

    }
}
