/*
 * Models a bent tube as an ordered list of tube parts (straight, bend, wedge) kept in a
 * FEBendedTubeParts child. SetItems replaces that list, rebuilds the tube shape as a fused solid
 * or a compound, renumbers the bend order and clears the cached poly points. The bend queries
 * (tool, radius, order, index) read the parts through the BendParts filter in list order. The
 * geometry helpers walk the parts in sequence, carrying a moving point or a running length, to
 * build the neutral wire and to map lengths on the bent tube onto the unbent tube. Reversed and
 * TransForm go through SetItems, so they mirror or restore the bend orders afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelBase;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class FEBendedTube : FETubeBase
    {
        /// <summary>
        /// Cached unbent solid; null means not yet computed. EnsureUnbendedShape fills it and
        /// TransForm clears it.
        /// </summary>
        public OCTopoDS_Shape UnbendedShape;

        /// <summary>
        /// Persisted under BendedTubeData. LoadFromArchive resets it to false when that entry is
        /// absent.
        /// </summary>
        public bool IsCalculated;

        /// <summary>
        /// Container that holds all parts; Parts, BendParts, StraightParts and PartCount all read
        /// from it.
        /// </summary>
        private FEBendedTubeParts parts;
        public FEBendedTube()
        {
            // Each new tube takes the next color from the rotating table, so tubes created one
            // after another get different colors.
            Color = FEColorTable.GetColor();
            Transparency = 0.0;

            this.Name = "Tube";
        }

        /// <summary>
        /// Beyond the base copy, only the flag and the unbent shape are taken over here; Clone then
        /// adds the parts container and the cloned parts.
        /// </summary>
        public FEBendedTube(FEBendedTube orginal) : base(orginal)
        {
            this.IsCalculated = orginal.IsCalculated;
            this.UnbendedShape = orginal.UnbendedShape;
        }

        public FEBendedTube(List<FETubePart> partList, bool fuse)
        {
            // The container must exist before SetItems, because SetItems clears and refills it.
            parts = AddChild<FEBendedTubeParts>(new FEBendedTubeParts());
            SetItems(partList, fuse);

            this.Name = "Tube";
        }

        public FEBendedTubeParts AllParts => parts;

        public IEnumerable<FETubePart> Parts => parts.ItemsOfType<FETubePart>();

        public IEnumerable<FETubeBendPart> BendParts => parts.ItemsOfType<FETubeBendPart>();

        public IEnumerable<FETubeStraightPart> StraightParts => parts.ItemsOfType<FETubeStraightPart>();




        /// <summary>
        /// Computed on first use and cached in polyPoints; SetItems sets the cache to null so the
        /// next call recomputes it.
        /// </summary>
        public override List<OCgp_Pnt> GetPolyPoints()
        {
            if (polyPoints == null)
            {
                polyPoints = BendedTubePartMaker.GetPolyPoints(this);
            }

            return polyPoints;
        }

        /// <summary>
        /// Returns null when the tube has no straight part. Otherwise it starts at a point on the
        /// outer contour of the first straight part and appends one edge per part, moving the point
        /// to each edge's end so the edges join.
        /// </summary>
        public OCTopoDS_Wire MakeNeutralWire()
        {

            var firstPart = StraightParts.FirstOrDefault();
            if (firstPart == null)
                return null;


            var axis = firstPart.GetAxis(0);
            // Half the largest profile size: a size of 40 moves P1 by 20 along the up direction.
            var sqrsize = firstPart.Profile.MaxProfileSize  *0.5 ;
            var startPoint = firstPart.P1.Translated(firstPart.UpDir.ToVec(sqrsize));
            // extend to contour
            var integr = new IntersectEdgeWire(firstPart.Profile.OuterContour.GetWireAt(axis));
            // The edge from P1 toward the offset point is intersected with the outer contour
            // placed at the start axis to find the start point on the contour.
            var prjEdge = firstPart.P1.MakeEdgeTo(startPoint);
            startPoint = integr.Intersection(prjEdge, startPoint);



            var wire = OCCBuilder.MakeWire();
            foreach (var part in this.Parts)
            {

                if (part.IsBend)
                {
                    var bend = part.AsBend;
                    var axe = bend.AxisOnCenter.Axis();
                    var angle = bend.GetAngle();
                    // Revolving a single vertex about the bend's center axis by the bend angle
                    // yields an arc edge.
                    var revol = new OCBRepPrimAPI_MakeRevol(startPoint.ToVertex(), axe, angle, true);
                    wire.Add(revol.Shape());

                    var tr = new OCgp_Trsf();
                    // Rotating the point with the same axis and angle puts it at the arc's end,
                    // where the next part begins.
                    tr.SetRotation(axe, angle);
                    startPoint = startPoint.Transformed(tr);
                }
                else if (part.IsWedge)
                {
                    var wedgePart = part.AsWedge;
                    var geom = wedgePart.WedgeGeometry;


                    // A wedge becomes two straight legs that meet at the common point: from P1 to
                    // the common point along the first direction, then from the common point to P2
                    // along the second.
                    var distance = wedgePart.P1.Distance(geom.CommonPoint);
                    var vec = geom.Part1.GetDir().ToVec(distance);
                    var prism = new OCBRepSweep_Prism(startPoint.ToVertex(), vec);
                    wire.Add(prism.Shape());
                    var tr = new OCgp_Trsf();
                    tr.SetTranslation(vec);
                    startPoint = startPoint.Transformed(tr);
                    distance = wedgePart.P2.Distance(geom.CommonPoint);
                    vec = geom.Part2.GetDir().ToVec(distance);
                    prism = new OCBRepSweep_Prism(startPoint.ToVertex(), vec);
                    wire.Add(prism.Shape());
                    tr = new OCgp_Trsf();
                    tr.SetTranslation(vec);
                    startPoint = startPoint.Transformed(tr);
                }
                else if (part.IsStraight)
                {
                    var str = part.AsStraight;
                    var dir = str.GetDir();
                    var vec = dir.ToVec(str.GetLength());
                    var prism = new OCBRepSweep_Prism(startPoint.ToVertex(), vec);
                    wire.Add(prism.Shape());

                    var tr = new OCgp_Trsf();
                    tr.SetTranslation(vec);
                    startPoint = startPoint.Transformed(tr);
                }
            }

            return wire;
        }

        /// <summary>
        /// Parts that return no center-line edge are skipped. The remaining edges are connected and
        /// only the first resulting wire is returned.
        /// </summary>
        public override OCTopoDS_Wire GetCenterWire()
        {
            var edges = new List<OCTopoDS_Edge>();
            foreach (var part in this.Parts)
            {
                var edge = part.GetCenterLineEdge();
                if (edge != null)
                    edges.Add(edge);
            }

            return OCUtils.ConnectEdgesToWires(edges)[0];
        }

        /// <summary>
        /// Returns a sorted copy, ascending by BendOrder; the order of BendParts itself is
        /// unchanged.
        /// </summary>
        public List<FETubeBendPart> OrderedBends()
        {
            var bends = new List<FETubeBendPart>(this.BendParts);
            bends.Sort((a, b) => a.BendParameters.BendOrder - b.BendParameters.BendOrder);
            return bends;
        }

        /// <summary>
        /// Clones the tube, reverses the part list and passes it to SetItems, which numbers the
        /// bends 0..n-1 in the new list order. Each bend then has its Start and End locations
        /// swapped (Center stays) and its order mirrored.
        /// </summary>
        public FEBendedTube Reversed()
        {

            var reversedTube = this.Clone() as FEBendedTube;
            var reversedParts = new List<FETubePart>(reversedTube.Parts);
            reversedParts.Reverse();
            reversedTube.SetItems(reversedParts,false);



            // fix bends
            var bends = this.BendParts.ToList();
            // Both lists are in list order, so bend i of the reversed tube matches bend n-1-i of
            // this tube.
            var newBends = reversedTube.BendParts.ToList();
            var nrOfBends = this.BendParts.Count();
            for (int index = 0; index < nrOfBends; index++)
            {
                var newBendPart = newBends[index];
                var bendPart = bends[nrOfBends - 1 - index];
                if (newBendPart.BendParameters.BendLocation == BendLocation.Start)
                {
                    newBendPart.BendParameters.BendLocation = BendLocation.End;
                }
                else if (newBendPart.BendParameters.BendLocation == BendLocation.End)
                {
                    newBendPart.BendParameters.BendLocation = BendLocation.Start;
                }

                // The order is mirrored from the matching bend of this tube, counted from the other
                // end. With 3 bends, order 0 becomes 2 and order 2 becomes 0.
                newBendPart.BendParameters.BendOrder = nrOfBends - bendPart.BendParameters.BendOrder -1;

            }

            return reversedTube;


            
        }



        /// <summary>
        /// Requires at least one bend, because FirstBend is null otherwise.
        /// </summary>
        public double FirstBendRadius()
        {
            return this.FirstBend.Radius;
        }

        /// <summary>
        /// -1.0 marks "no radius seen yet"; the first bend sets it. Radii 50, 50, 60 return false
        /// at the third bend. A tube without bends returns true.
        /// </summary>
        public bool AllBendsSameBendRadia()
        {
            var firstBendRadius = -1.0;
            foreach (var bend in this.BendParts)
            {
                if (firstBendRadius == -1.0)
                {
                    firstBendRadius = bend.Radius;
                }

                if (!firstBendRadius.EqualValue(bend.Radius))
                    return false;

            }
            return true;
        }




        /// <summary>
        /// The work is handed to BendedTubeCalculator for this tube.
        /// </summary>
        public void Calculate()
        {
            var calculator = new BendedTubeCalculator(this);
            calculator.Calculate();
        }






        public override Profile2D GetProfile()
        {
            return this.Profile;
        }

        /// <summary>
        /// Null when this item has no children; otherwise the first part's profile stands for the
        /// whole tube.
        /// </summary>
        public Profile2D Profile
        {
            get
            {
                if (this.Count == 0)
                    return null;
                return this.Parts.First().Profile;
            }
        }

        /// <summary>
        /// Counts every child of the parts container, not only FETubePart items.
        /// </summary>
        public int PartCount => parts.Count;



        public FETubeBendPart FirstBend => this.BendParts.FirstOrDefault();

        /// <summary>
        /// Stops at the first bend without a tool. A tube with no bends returns true.
        /// </summary>
        public bool AllbendsHaveDie()
        {
            foreach (var bend in this.BendParts)
            {
                if (bend.BendTool == null)
                    return false;

            }
            return true;

        }

        /// <summary>
        /// The shared tool when every bend uses the same one; null when the tools differ, when
        /// there are no bends, or when the first bend has no tool.
        /// </summary>
        public BendTool BendTool
        {
            get
            {

                if (AllBendsSameTool())
                    return this.FirstBend.BendTool;

                return null;
            }



        }


        /// <summary>
        /// After this call, AllBendsSameTool is true as long as the tool is not null and the tube
        /// has bends.
        /// </summary>
        public void SetBendToolForAll(BendTool tool)
        {
            foreach (var part in BendParts)
                part.BendTool = tool;
        }

        /// <summary>
        /// Each bend needs a tool and that tool must be in stock. Returns true when there are no
        /// bends.
        /// </summary>
        public bool AllDiesInStock()
        {
            foreach (var bend in this.BendParts)
            {
                if (bend.BendTool == null)
                    return false;

                if (!bend.BendTool.Stock)
                    return false;

            }
            return true;




        }

        /// <summary>
        /// Returns false when there are no bends or the first bend has no tool. Otherwise each
        /// bend's tool is compared with the first one's using !=.
        /// </summary>
        public bool AllBendsSameTool()
        {

            FETubeBendPart first = this.BendParts.FirstOrDefault();
            if (first == null)
                return false;

            var tool = first.BendTool;
            if (tool == null)
                return false;

            foreach (var bend in BendParts)
            {
                if (bend.BendTool != tool)
                    return false;

            }
            return true;


        }

        /// <summary>
        /// The base loads the children first, then the parts container is found among them. If none
        /// exists, one is created and the FETubePart children found directly under the tube are
        /// added to it. IsCalculated defaults to false, and missing up vectors are repaired last.
        /// </summary>
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);

            // look for parts
            this.parts = FirstOfType<FEBendedTubeParts>();

            if (parts == null)
            {
                // create parts 
                this.parts = AddChild(new FEBendedTubeParts() as FEBendedTubeParts);
                this.parts.AddChilds(ItemsOfType<FETubePart>().ToList());
            }

            IsCalculated = false;
            if (folder.FileExist("BendedTubeData"))
            {
                var dict = folder.LoadDataDictionary("BendedTubeData");
                IsCalculated = dict.GetBoolean("IsCalculated");
            }
            // This runs after parts is assigned, because EnsureCorrectUpVectors reads the
            // container's children.
            if (!AllHaveUpvetors())
            {
                EnsureCorrectUpVectors();
            }

        }

        private bool AllHaveUpvetors()
        {
            foreach (var part in Parts)
            {
                if (part.UpDir == null)
                    return false;
            }
            return true;


        }

        /// <summary>
        /// Beyond the base data, this class adds only IsCalculated under BendedTubeData, which
        /// LoadFromArchive reads back.
        /// </summary>
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);

            var dict = new DataDictionary();
            dict.AddValue("IsCalculated", IsCalculated);
            folder.StoreDataDictionary("BendedTubeData", dict);


           
        }

        /// <summary>
        /// Zero-based position among the bend parts in list order (not BendOrder), matched with ==;
        /// the third bend gives 2. Returns -1 if the part is not found.
        /// </summary>
        public int GetBendIndex(FETubeBendPart fETubeBendPart)
        {
            var index = 0;
            foreach (var bend in this.BendParts)
            {
                if (fETubeBendPart == bend)
                    return index;
                index++;
            }

            return -1;
        }


        /// <summary>
        /// Each part is cloned into a fresh container. SetItems is not called here, so the shape is
        /// not rebuilt and the bend orders are not renumbered.
        /// </summary>
        public override FEItem Clone()
        {
            var cloned = new FEBendedTube(this);
            cloned.parts = cloned.AddChild(new FEBendedTubeParts() as FEBendedTubeParts);
            foreach (var part in Parts)
            {
                cloned.parts.AddChild(part.Clone());
            }

            if (xyzPoints != null)
                cloned.xyzPoints = cloned.AddChild(xyzPoints.Clone());
            return cloned;
        }

        /// <summary>
        /// Each part is transformed, then SetItems rebuilds the whole shape. SetItems renumbers the
        /// bends by position, so the orders are captured first and written back in the same
        /// sequence. The unbent shape is cleared so it is computed again.
        /// </summary>
        public override void TransForm(OCgp_Trsf tr)
        {
            foreach (var part in Parts)
            {
                part.TransForm(tr);
            }

            var bendOrders = BendParts.Select(b => b.BendParameters.BendOrder).ToList();
            SetItems(Parts.ToList(), false);
            var bendIndex = 0;
            foreach (var bend in BendParts)
                bend.BendParameters.BendOrder = bendOrders[bendIndex++];
            UnbendedShape = null;
        }

        /// <summary>
        /// Connection parts count with their unbent length. For example, straight 100 + bend unbent
        /// 47.1 + straight 80 gives 227.1.
        /// </summary>
        public double TotalStraightLenght()
        {
            double result = 0.0;
            foreach (var part in this.Parts)
            {
                var partLength = part.GetLength();
                if (part.IsConnectionPart)
                {
                    partLength = part.AsConnection.GetUnbentLength();
                }


                result += partLength;
            }

            return result;
        }

        /// <summary>
        /// Straight parts show their up vector; every other part is read as a connection part and
        /// also shows its center axis. The axes are drawn at 1.2 times the largest profile size.
        /// </summary>
        public DebugShapes CreateDebugShapes(string name = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                name = "Bend tube";
            }

            var dc = new DebugShapes(name);
            dc.AddShape("Shape", Shape);
            dc.AddShape("UnbendedShape", UnbendedShape);
            dc.AddShape("MakeNeutralWire", MakeNeutralWire(), Color.Black);
            var dcParts = dc.AddSubShape("Parts");
            foreach (var part in this.Parts)
            {
                var dcPart = dcParts.AddSubShape($"Part{part.IndexOfMe()}");
                dcPart.AddShape("Shape", part.Shape);
                if (part.IsStraight)
                {
                    var p = part.AsStraight;
                    var axis = new OCgp_Ax1(p.P1, p.UpDir);
                    dcPart.AddAxis("UpVector", axis, Profile.MaxProfileSize * 1.2, Color.Blue);
                }
                else
                {
                    var p = part.AsConnection;
                    dcPart.AddAxis3("AxisOnCenter", p.AxisOnCenter.To3D(), Profile.MaxProfileSize * 1.2);
                    var axis = new OCgp_Ax1(p.P1, p.UpDir);
                    dcPart.AddAxis("UpVector", axis, Profile.MaxProfileSize * 1.2, Color.Green);
                }
            }

            return dc;
        }

        /// <summary>
        /// A fused solid when fuseShapes is true, otherwise a compound of the separate part shapes.
        /// </summary>
        public override void UpdateShape(bool fuseShapes)
        {
           
            if (fuseShapes)
            {
                this.Shape = MakeFuse(Parts.ToList());
            }
            else
            {
                this.Shape = MakeCompound(Parts.ToList());
            }
        }

        public void SetItems(List<FETubePart> items, bool fuseShapes)
        {
            // Copies the list so the caller's list and the container are separate lists.
            var clonedList = new List<FETubePart>(items);
            if (fuseShapes)
            {
                Shape = MakeFuse(clonedList);
            }
            else
            {
                Shape = MakeCompound(clonedList);
            }


            parts.Clear();
            parts.AddChilds(clonedList);
            // Overwrites any existing BendOrder with the list position, so callers that must keep
            // the orders save and restore them, as TransForm does.
            InitOrder();
            polyPoints = null;
            SetModified();
        }

        internal void EnsureCorrectUpVectors()
        {

            UnbendTubeAlgo.MakeRighUpvectors(parts.Children);
        }

        /// <summary>
        /// Numbers the bends 0, 1, 2, ... in list order.
        /// </summary>
        private void InitOrder()
        {
            int index = 0;
            foreach (var bendPart in this.BendParts)
            {
                bendPart.BendParameters.BendOrder = index;
                index++;
            }
        }

        private static OCTopoDS_Shape MakeFuse(List<FETubePart> items)
        {
            FuseAlgo algo = new FuseAlgo();
            var result = algo.Perform(items);

            return result.FusedShape;
            
        }


        /// <summary>
        /// The compound only groups the part shapes; nothing is fused.
        /// </summary>
        private static OCTopoDS_Compound MakeCompound(List<FETubePart> items)
        {
            OCTopoDS_Compound comp = OCCBuilder.MakeCompound();
            foreach (var part in items)
            {
                comp.Add(part.Shape);
            }

            return comp;
        }

        /// <summary>
        /// Each part appends its points to the shared list, in part order.
        /// </summary>
        public override void CollectDefPoints(List<OCgp_Pnt> defPoints)
        {
            foreach (FETubePart part in this.Parts)
            {
                part.CollectDefPoints(defPoints);
            }

        }

        /// <summary>
        /// Position among the straight parts only; -1 if the part is absent.
        /// </summary>
        public int IndexOfStraightPart(FETubeStraightPart part)
        {
            var items = this.StraightParts.ToList();
            return items.IndexOf(part);


        }

        public int NrOfBends()
        {
            return BendParts.Count();
        }

        /// <summary>
        /// The unbending runs only when nothing is cached.
        /// </summary>
        public void EnsureUnbendedShape()
        {
            if (UnbendedShape==null)
            {
                var unbentResult = UnbendTubeAlgo.Perform(this);
                UnbendedShape = unbentResult.UnbendedShape;
            }
        }

        /// <summary>
        /// Walks the parts while summing bent length (lEnd) and unbent length (lUnbendEnd). In the
        /// part that holds the position, the offset is scaled by StretchFactor for a bend and kept
        /// 1:1 otherwise. Example: straight 100, then a bend of bent length 50 with StretchFactor
        /// 0.8; position 120 gives 100 + 20*0.8 = 116. A position exactly on a boundary falls in
        /// the earlier part, and a position past the end returns the total unbent length.
        /// </summary>
        public double GetLengthOnUnbendTube(double lOnBentTube)
        {
            double lEnd = 0.0;
            double lUnbendEnd = 0.0;


            foreach (var part in this.Parts)
            {
                var lThis = part.GetLength();
                var lpartUnbend = part.GetLength();
                // Only bends use their unbent length here; every other part, wedges included,
                // keeps its own length.
                if (part.IsBend)
                {
                    lpartUnbend = part.AsBend.GetUnbentLength();
                }

                if (lOnBentTube >= lEnd && lOnBentTube <= lEnd +lThis)
                {
                    var ldelta = lOnBentTube - lEnd;
                    if (part.IsBend)
                    {
                        return lUnbendEnd + ldelta * part.AsBend.StretchFactor;

                    }
                    else
                    {
                        return lUnbendEnd + ldelta;
                    }

                }
                lUnbendEnd += lpartUnbend;
                lEnd += lThis;


            }
            return lUnbendEnd;

        }

        /// <summary>
        /// Walks the parts from xOffset while summing unbent lengths (connection parts count
        /// unbent). Each bend's BendDistance is set to the start, middle or end of its own span,
        /// depending on its BendLocation. Example: xOffset 10, straight 100, bend unbent 40 gives
        /// Start 110, Center 130, End 150.
        /// </summary>
        public void CalculateBendDistance(double xOffset = 0)
        {
            // calculate the theoretical distance
            var dist = xOffset;
            foreach (var part in this.Parts)
            {
                var partLength = part.GetLength();
                if (part.IsConnectionPart)
                {
                    partLength = part.AsConnection.GetUnbentLength();
                    if (part.IsBend)
                    {
                        var param = part.AsBend.BendParameters;
                        if (param.BendLocation == BendLocation.Start)
                            param.BendDistance = dist;
                        else if (param.BendLocation == BendLocation.Center)
                            param.BendDistance = dist + 0.5 * partLength;
                        else
                            param.BendDistance= dist + partLength;

                    }
                }

                // The distance advances only after the bend is set, so dist is the part's start
                // during the assignment.
                dist += partLength;
            }

        }
    }
}
