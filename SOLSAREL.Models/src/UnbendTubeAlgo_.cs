/*
 * Flattens a bent tube into one straight solid plus marker wires. A deep copy of the tube is split
 * into one item per part. Walking the items in order, each part is unbent, and the transformation
 * it reports is applied to every later part so the rest of the tube follows. The pieces are then
 * joined: selected planar faces are dropped, the remaining faces are fused, and the result is
 * rebuilt as a solid. MakeRighUpvectors separately propagates an up direction along a part chain.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public class UnbendTubeResult
    {
        public OCTopoDS_Shape UnbendedShape;
        public OCTopoDS_Shape WireMarkers;
    }

    public class UnbendTubeAlgo
    {
        public static UnbendTubeResult Perform(FEBendedTube orginalbendedTube)
        {
            UnbendTubeAlgo algo = new UnbendTubeAlgo();
            return algo._Perform(orginalbendedTube);
        }

        UnbendTubeResult _Perform(FEBendedTube bendTube)
        {
            // Parts are transformed in place, so the work is done on the DeepClone result rather
            // than on the argument.
            bendTube = bendTube.DeepClone();
            List<UnbendItem> items = MakeUnbendItems(bendTube);

            double size = bendTube.Profile.MaxProfileSize * 1.2;



            DebugShapes dbg = new DebugShapes("UnbendItems");
            dbg.AddShape("Bended tube shape", bendTube.Shape);
            dbg.AddSubShape(MakeDebugShapes(items, "Before", size));


            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];


                var resultItem = item.Part.GetUnbentInfo();

                item.SetUnbendItems(resultItem.MarkerWires.ToCompound(), resultItem.UnbentShape);


                // Example with parts A, B, C: unbending A moves B and C by A's transformation, and
                // unbending B then moves only C. Each later part therefore accumulates the
                // transformations of all parts before it.
                for (int j = i + 1; j < items.Count; j++)
                {
                    items[j].TransForm(resultItem.Transformation);
                }
            }


            dbg.AddSubShape(MakeDebugShapes(items, "After", size));

            var allParts = items.ConvertAll(p => p.NewShape);
            var allWires = items.ConvertAll(p => p.WiresMarkers);

            var cpd = OCCBuilder.CreateCompoundShape(allParts);

            var faces = new List<OCTopoDS_Face>(cpd.Faces());
            var first = items.FirstOrDefault(); // the first item has no planer faces to be remove. because this will we the feelse in the global System!!
            foreach (var item in items)
            {
                if (item == first) continue;
                // Before fusing, drops every planar face whose plane contains this part's start
                // point P1, wherever that face lies on the shape.
                RemovePlanerFacesAtPoint(item.Part.P1, faces);
            }
            dbg.AddShape("Before fuse", cpd);
            OCTopoDS_Shape result = null;
            FuseAlgo.FuseShapes(faces, out result);
            dbg.AddShape("result from fuse", result);
            UnbendTubeResult r = new UnbendTubeResult();
            r.UnbendedShape = result;
            r.WireMarkers = allWires.ToCompound();

            dbg.AddShape("Wires", r.WireMarkers);

            // When the fuse gives no shape, the result keeps a null UnbendedShape; otherwise its
            // faces are built into a shell and wrapped as a solid.
            if (r.UnbendedShape != null)
            {
                var shell = ShapeInfo.BuildShellFromFaces(r.UnbendedShape.Faces());
                OCBRepBuilderAPI_MakeSolid mks = new OCBRepBuilderAPI_MakeSolid();
                mks.Add(shell);
                r.UnbendedShape = mks.Solid();

            }


            return r;
        }

        static DebugShapes MakeDebugShapes(List<UnbendItem> items , string name , double size)
        {
            DebugShapes dbg = new DebugShapes(name);
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var subDbg = dbg.AddSubShape($"Item{items.IndexOf(item)}");
                subDbg.AddShape("part.NewShape", item.NewShape);
            }



            return dbg;

        }


        /// <summary>
        /// Iterates over a copy so faces can be removed from allFaces during the loop; the caller's
        /// list is modified.
        /// </summary>
        public static void RemovePlanerFacesAtPoint(OCgp_Pnt k , List<OCTopoDS_Face> allFaces)
        {
            List<OCTopoDS_Face> faces = new List<OCTopoDS_Face>(allFaces);
            foreach(var f in faces)
            {
                if(IsPlanerInPoint(k , f))
                {
                    allFaces.Remove(f);
                }
            }
        }

        static bool IsPlanerInPoint(OCgp_Pnt k, OCTopoDS_Face f)
        {
            // Only faces on a plane qualify, and the point is tested against the whole plane
            // rather than the face's bounded area.
            var s = f.Surface() as OCGeom_Plane;
            if (s == null) return false;
            return s.Pln().Distance(k).IsZero();
        }


        /// <summary>
        /// Pairs a part with its unbent shape and marker wires; both stay null until SetUnbendItems
        /// runs in the main loop.
        /// </summary>
        class UnbendItem
        {
            public FETubePart Part { get; private set; }
            public OCTopoDS_Shape NewShape { get; private set; }
            public OCTopoDS_Shape WiresMarkers { get; private set; }
            public UnbendItem( FETubePart part)
            {
                Part = part;
              
            }
            public void TransForm(OCgp_Trsf trf)
            {
                 Part.TransForm(trf);
            }

            public void SetUnbendItems(OCTopoDS_Compound wireMarkers, OCTopoDS_Shape unbentShape)
            {
                this.WiresMarkers = wireMarkers;
                this.NewShape = unbentShape;
            }

          

           
        }

        List<UnbendItem> MakeUnbendItems(FEBendedTube bendTube)
        {
            List<UnbendItem> items = new List<UnbendItem>();
            foreach (var p in bendTube.Parts)
            {
                UnbendItem item = new UnbendItem(p);
                items.Add(item);
            }

            return items;
        }


        /// <summary>
        /// Rotates an axis about the connection part's centre axis by its bend angle.
        /// </summary>
        OCgp_Ax2 RotateAxis(OCgp_Ax2 axis, FEConnectionPart connectionPart)
        {
            OCgp_Trsf t = new OCgp_Trsf();
            t.SetRotation(connectionPart.AxisOnCenter.Axis(), connectionPart.GetAngle());
            return axis.Transformed(t);
        }

        /// <summary>
        /// Shifts an axis by the vector from the straight part's P1 to P2.
        /// </summary>
        OCgp_Ax2 MoveAxis(OCgp_Ax2 axis, FETubeStraightPart part)
        {
            var v1 = part.P1;
            var v2 = part.P2;
            var vec = v1.VecTo(v2);
            OCgp_Trsf t = new OCgp_Trsf();
            t.SetTranslation(vec);
            return axis.Transformed(t);
        }

        public static void MakeRighUpvectors(IEnumerable<FETubePart> parts)
        {
            var first = parts.FirstOrDefault();
            var firstBend = parts.Where(p => p.IsBend).FirstOrDefault();
            var firstStraight = parts.Where(p => !p.IsBend).FirstOrDefault() as FETubeStraightPart;
            var upDir = (firstStraight as FETubeStraightPart).UpDir;

            // The up direction starts from the first part's UpDir. Straight parts take the current
            // direction. Each bend takes it first, then rotates it about its centre axis by its
            // bend angle, so the next part receives the turned direction.
            upDir = first.UpDir;
            foreach (var p in parts)
            {
                if (p.IsStraight)
                {
                    p.AsStraight.ChangeUpDir(upDir);
                }
                else
                {
                    var bendPart = p.AsConnection;
                    OCgp_Trsf t = new OCgp_Trsf();
                    var axis1 = bendPart.AxisOnCenter.Axis();
                    t.SetRotation(axis1, bendPart.GetAngle());
                    bendPart.ChangeUpDir(upDir);
                    upDir = upDir.Transformed(t); // just for the next!!!!!

                }
            }
        }
    }
}
