/*
 * Models one bent segment of a tube as a circular arc between P1 and P2 around the center axis
 * AxisOnCenter with a given radius. It combines the bend geometry with bend-machine data: the
 * parameters for where the bend sits, the tilt and the order, and an optional BendTool that
 * supplies the lead-in and the stretch factor. From these it derives the arc length, the unbent
 * length, the tool position, the end axes and the unbent solid. It also maps marker wires from the
 * bent surface onto the straight, unbent tube. Archive load reads both the older FromStart flag
 * and the BendLocation value, and it resolves the tool either by ID through the context or from a
 * stored subfolder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BELTETRA.OCDotNet;
using WindMill.Archive;
using SOLSAREL.AppFrameWork;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;

namespace SOLSAREL.Models
{
    /// <summary>
    /// 管子折弯部分
    /// </summary>
    public class FETubeBendPart : FEConnectionPart
    {
        /// <summary>
        /// 半径
        /// </summary>
        public double Radius { get;  private set; }

        /// <summary>
        /// The backing field is set directly during load, which skips the library registration done
        /// by the BendTool setter.
        /// </summary>
        BendTool bendTool;

        BendParameters bendParams = new BendParameters();


        public FETubeBendPart()
        {
            Name = "Bend part";
        }

        public FETubeBendPart(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Dir upvector, OCTopoDS_Shape shape, Profile2D profile, OCgp_Ax2 axisOnCenter, double radius)
            :base(p1, p2, upvector, shape, profile, axisOnCenter)
        {
            Radius = radius;
        }
          

        public FETubeBendPart(FETubeBendPart orginal):base(orginal)
        {
            Radius = orginal.Radius;
            // The copy shares the same tool object and registers it again through the setter,
            // while the bend parameters are cloned.
            BendTool = orginal.BendTool;
            bendParams = orginal.bendParams.Clone();
        }

        public BendParameters BendParameters { get { return bendParams; } }


        public BendTool BendTool
        {
            get { return bendTool; }
            set
            {
                bendTool = value;
                if (bendTool != null)
                {
                    // Every non-null tool assigned through this setter is added to
                    // BendToolsLibrary.Instance.
                    BendToolsLibrary.Instance.Add(bendTool);
                }
            }
        }
        /// <summary>
        /// 推料位置
        /// </summary>
        /// <returns></returns>
        public double GetToolPostion()
        {
            // The lead-in shifts the position by bend location. With BendDistance 100 and LeadIn
            // 5, Start gives 95, Center gives 100 and End gives 105. Without a tool the lead-in is
            // 0, so all three give 100.
            double pos = BendParameters.BendDistance;
            if (BendParameters.BendLocation == BendLocation.Start)
            {
                return pos - GetLeadIn();
            }
            else if (BendParameters.BendLocation == BendLocation.Center)
            {
                return pos;
            }
            else
            {
                return pos + GetLeadIn();
            }
        }

        
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            if (folder.FileExist("partParams"))
            {
                var partParamDict = folder.LoadDataDictionary("partParams");
                bendParams.BendDistance = partParamDict.GetDouble("BendDistance");
                if (partParamDict.Contains("FromStart"))
                {
                    bool fromStart = partParamDict.GetBoolean("FromStart");
                    // Older archives store only a Start or End flag. If a BendLocation value is
                    // also present, it is read next and overrides the flag.
                    bendParams.BendLocation = fromStart? BendLocation.Start: BendLocation.End;
                }
                if (partParamDict.Contains("BendLocation"))
                {
                    bendParams.BendLocation = (BendLocation)partParamDict.GetInt32("BendLocation");
                }
                bendParams.TiltAngle = partParamDict.GetDouble("TiltAngle");
                bendParams.BendOrder = partParamDict.GetInt32("BendOrder");
            }

            var dict = folder.LoadDataDictionary("FETubeBendPart");
            Radius = dict.GetDouble("Radius");
            if (dict.Contains("AxisOnCenter"))
            {
                AxisOnCenter = dict.GetAx2("AxisOnCenter");
            }

            // A tool stored by ID is looked up through the serialize context. Otherwise the tool
            // is read from the BendToolStoreage subfolder, which is where StoreToArchive writes
            // it.
            var c = context as ItemSerializeContext;
            if (dict.Contains("BendTool.ID"))
            {
                string bendToolID = dict.GetString("BendTool.ID");
                bendTool = c.GetBendTool(bendToolID);
            }
            else
            {
                bendTool = MemberSerialize.LoadFromSubfolder<BendTool>(folder, context, "BendToolStoreage");
            }
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var partParamDict = new DataDictionary();
            partParamDict.AddValue("BendDistance", bendParams.BendDistance);
            // The location is always written as the integer BendLocation and never as FromStart,
            // so a saved file reloads through the newer key.
            partParamDict.AddValue("BendLocation", (int)bendParams.BendLocation);
            partParamDict.AddValue("TiltAngle", bendParams.TiltAngle);
            partParamDict.AddValue("BendOrder", bendParams.BendOrder);
            folder.StoreDataDictionary("partParams", partParamDict);
            var dict = new DataDictionary();
            dict.AddValue("Radius", Radius);
            dict.AddAx2("AxisOnCenter", AxisOnCenter);
            // A missing tool writes no subfolder, and StretchFactor then falls back to the
            // default.
            if(bendTool!=null)
                MemberSerialize.StoreToSubfolder<BendTool>(folder,bendTool,context,"BendToolStoreage");

            folder.StoreDataDictionary("FETubeBendPart", dict);
        }

        public double StretchFactor
        {
            get
            {
                // The static BendTool.DefaultStrechFactor is used when no tool is set.
                if (this.BendTool == null)
                    return BendTool.DefaultStrechFactor;
                else
                    return this.BendTool.StrechFactor;
            }
        }

        public override FEItem Clone()
        {
            return new FETubeBendPart(this);
        }

        public double GetLeadIn()
        {
            if (this.BendTool == null)
                return 0;
            return BendTool.LeadIn;
        }

        public override OCgp_Ax2 GetAxis(int end)
        {
            if (end == 0)
            {
                // The radial direction from the arc center to the end point, crossed with the bend
                // axis direction, gives the arc's tangent at that end. That tangent is the axis's
                // main direction, and the radial direction is its X direction.
                var startUpDir = OCUtils.GetDir(this.AxisOnCenter.Location(), this.P1);
                var up = this.AxisOnCenter.Direction().Crossed(startUpDir);
                return new OCgp_Ax2(this.P1, up, startUpDir);
            }
            else if (end == 1)
            {
                var endUpDir = OCUtils.GetDir(this.AxisOnCenter.Location(), this.P2);
                var up = this.AxisOnCenter.Direction().Crossed(endUpDir);
                return new OCgp_Ax2(this.P2, up, endUpDir);
            }
            else
            {
                throw new ArgumentException("Invalid index");
            }
        }

        public override double GetLength()
        {
            // This is the arc length, which assumes GetAngle is in radians. For example, a quarter
            // turn of 1.5708 at radius 40 gives about 62.83.
            return Math.Abs(GetAngle()) * Radius;
        }
        
        public override double GetUnbentLength()
        {
            // Continuing that example, a stretch factor of 1.02 turns the 62.83 arc into an unbent
            // length of about 64.09.
            return this.StretchFactor * GetLength();
        }

        public override void CollectDefPoints(List<OCgp_Pnt> defPoints)
        {
            base.CollectDefPoints(defPoints);
            defPoints.Add(this.AxisOnCenter.Location());
        }

        internal void Change(double radius, OCTopoDS_Shape shape, OCgp_Ax2 axis, OCgp_Pnt p1, OCgp_Pnt p2)
        {
            this.Change(shape, axis, p1, p2);
            this.Radius = radius;
        }

        public override OCTopoDS_Wire GetCenterWire()
        {
            return OCCBuilder.WireFromEdge(GetCenterLineEdge());
        }

        public override OCTopoDS_Edge GetCenterLineEdge()
        {
            // The center circle lies in the AxisOnCenter placement with Radius, and the edge is
            // trimmed from P1 to P2.
            var arc=new OCBRepBuilderAPI_MakeEdge(new OCgp_Circ(this.AxisOnCenter, this.Radius),this.P1,this.P2);
            return arc.Edge();
        }

        public int GetBendIndex()
        {
            // A part that is not inside an FEBendedTube reports index 0.
            int index = 0;
            var bendedTube = AncestorOfType<FEBendedTube>();
            if (bendedTube != null)
            {
                index = bendedTube.GetBendIndex(this);
            }
            return index;
        }

        public OCgp_Pnt GetMidOnBend()
        {
            // Rotating P1 about the center axis by half the bend angle lands on the middle of the
            // arc.
            var mid = P1.Rotated(this.AxisOnCenter.Axis(), 0.5*GetAngle());
            return mid;
        }

        public override List<OCTopoDS_Wire> GetUnbendMarkers()
        {
            List<OCTopoDS_Wire> wires = new List<OCTopoDS_Wire>();
            var markerWires = MarkerWires.AllWires().ToList();
            foreach (var wire in markerWires)
            {
                var straightWire = MakeStraighWireOnBend(wire);
                wires.Add(straightWire);
            }
            return wires;
        }

        private OCTopoDS_Wire MakeStraighWireOnBend(OCTopoDS_Wire wire)
        {
            // Each marker wire is sampled into points. Each point is then unbent on its own, and
            // the results are joined back into a wire.
            var param = CalclationParameters.Default.MakeSegmentParam();
            var points=GALRERIO.Cad.CoreLib.WindingMaking.WindingMaker.GetSegementatedWire(wire, param);
            List<OCgp_Pnt> psOnStraightLine = new List<OCgp_Pnt>();

            OCgp_Dir straightDir=this.StartDirection();
            OCgp_Ax2 axis = this.AxisOnCenter;
            OCgp_Pln pln=new OCgp_Pln(axis.To3D());
            var stretchFactor=this.StretchFactor;
            var radius=this.Radius;

            foreach (var p in points)
            {
                var p2 = OCUtils.ProjectPointOnPlane(p, pln);
                var axisLocation = axis.Location();
                var d1=p2.Distance(axisLocation);
                var dirR=axisLocation.Direction(p2);

                var refAxisDir=axis.XDirection();
                // This is the point's angular position around the center axis, measured from the
                // axis X direction after projecting onto the bend plane.
                var angle=-dirR.AngleWithRef(refAxisDir, axis.Direction());
                // For example, an angle of 0.5 with stretch factor 1.02 and radius 40 gives an
                // offset of 20.4 along the start direction.
                var distOffCenter=angle*stretchFactor*radius;

                OCgp_Trsf trsf = new OCgp_Trsf();
                // Rotating by the opposite of that angle moves the point back to the reference
                // position. The translation then lays the stretched arc distance out straight.
                trsf.SetRotation(axis.Axis(), -angle);
                OCgp_Pnt pStarightLine=p.Transformed(trsf);
                pStarightLine=pStarightLine.Translated(straightDir.ToVec(distOffCenter));
                psOnStraightLine.Add(pStarightLine);
            }

            return psOnStraightLine.WireFromPoints();
        }

        public override OCTopoDS_Shape GetUnbendShape()
        {
            var profile=this.Profile;

            // The solid starts at P1 and extends along the start direction, with UpDir as the
            // profile's X direction. Its length is the stretched unbent length, not the arc
            // length.
            var upDir=StartDirection();
            var dir = UpDir;
            OCgp_Ax2 ax = new OCgp_Ax2(P1, upDir, dir);
            var length = GetUnbentLength();
            return OCUtils.MakePrism(profile.GetFaceAt(ax.Location(), ax.Direction(), ax.XDirection()), ax.Direction(), 0, length);
        }


    }
}
