/*
 * Base class for parts that sweep around a center axis (AxisOnCenter). It computes the bend angle,
 * reverses the part, stores the axis in the archive, and builds the transform that lays the part
 * out straight. The unbent length is left to derived classes; the base method throws.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Utils;
using SOLSAREL.AppFrameWork;
using WindMill.Archive;


namespace SOLSAREL.Models
{



    public class FEConnectionPart : FETubePart
    {
        public OCgp_Ax2 AxisOnCenter
        {
            get; protected set;
        }



        public FEConnectionPart()
        {
            this.Name = "Connection part";
        }

        public FEConnectionPart(FEConnectionPart orginal) : base(orginal)
        {
            // Builds a new axis object from the original's axis.
            this.AxisOnCenter = new OCgp_Ax2(orginal.AxisOnCenter);
        }

        public FEConnectionPart(OCgp_Pnt p1, OCgp_Pnt p2,
        OCgp_Dir upvector, OCTopoDS_Shape shape, Profile2D profile, OCgp_Ax2 axisOnCenter)
            : base(p1, p2, upvector, shape,profile)
        {
            AxisOnCenter = axisOnCenter;
        }

        /// <summary>
        /// Replaces shape, axis and end points together so they describe the same geometry.
        /// </summary>
        internal void Change(OCTopoDS_Shape shape, OCgp_Ax2 axis, OCgp_Pnt p1, OCgp_Pnt p2)
        {
            Shape = shape;
            AxisOnCenter = axis;
            ChangePoints(p1,p2);
            

            
        }

        /// <summary>
        /// The axis is transformed along with the points, so the angle computed from both stays
        /// consistent.
        /// </summary>
        public override void TransForm(OCgp_Trsf tr)
        {
            AxisOnCenter = AxisOnCenter.Transformed(tr);
            base.TransForm(tr);
        }



        /// <summary>
        /// Swaps the ends, flips the axis direction and points X from the center toward the new P1,
        /// so the angle is again measured from P1.
        /// </summary>
        public override void Reverse()
        {
            ChangePoints(P2,P1);
            
            var loc = AxisOnCenter.Location();
            var dir = AxisOnCenter.Direction().Reversed();
            var xdir = loc.Direction(P1);
            AxisOnCenter = new OCgp_Ax2(loc, dir, xdir);
        }




        /// <summary>
        /// Signed angle from the center-to-P1 direction to the center-to-P2 direction about the
        /// axis direction, mapped into [0, 2π). For example, −π/2 becomes 3π/2.
        /// </summary>
        public virtual double GetAngle()
        {
            var p1Dir = OCUtils.GetDir(this.P1, AxisOnCenter.Location());
            var p2Dir = OCUtils.GetDir(this.P2, AxisOnCenter.Location());
            var dir = AxisOnCenter.Direction();
            var angle = p1Dir.AngleWithRef(p2Dir, dir);
            if (angle < 0)
                angle = angle + 2 * System.Math.PI;

            return angle;
        }

        public virtual double GetUnbentLength()
        {
            throw new System.Exception("Must be implemnetd by derived class");
        }

        public override OCTopoDS_Wire GetCenterWire()
        {
            return GetCenterLineEdge().WireFromEdge();
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);

            // The axis is only replaced when the entry exists; otherwise it keeps its current
            // value.
            if (folder.FileExist("FEConnectionPart"))
            {

                var archive = folder.LoadDataDictionary("FEConnectionPart");
                this.AxisOnCenter = archive.GetAx2("AxisOnCenter");
            }
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);


            var archive = new DataDictionary();
            archive.AddAx2("AxisOnCenter",this.AxisOnCenter);
            folder.StoreDataDictionary("FEConnectionPart", archive);
        }

        public OCgp_Dir StartDirection()
        {
            return this.AxisOnCenter.YDirection();
        }

        /// <summary>
        /// First rotates back by the bend angle about the center axis, then translates by the
        /// unbent length along StartDirection. Multiplied returns tr2·tr1, which applies tr1 first.
        /// </summary>
        public override OCgp_Trsf GetTransformationToStraight()
        {
            var unbLength = GetUnbentLength();
            var vecToP2 = StartDirection().ToVec(unbLength);

            var tr1 = new OCgp_Trsf();
            tr1.SetRotation(this.AxisOnCenter.Axis(),-GetAngle());

            var tr2 = new OCgp_Trsf();
            tr2.SetTranslation(vecToP2);
            return tr2.Multiplied(tr1);
        }
    }
}
