/*
 * Inserts a bend tube between two straight tubes whose lines meet. The constructor finds the
 * intersection, works out the end of each tube nearest to it, computes the arc with CalculateArc,
 * and builds the bend and its shape. Execute adds the bend and moves each tube's near end to the
 * arc's start or end point. Unexecute removes the bend and puts those ends back. If there is no
 * intersection or no arc, ok stays false and Execute returns false without changing anything.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    /// <summary>
    /// Implements <see cref="ICommand"/> in order to insert a <see cref="BendTube"/>
    /// </summary>
    ///
    /// <seealso cref="ProjectCommand"/>
    ///
    public class CreateBendTubeCommand : ProjectCommand
    {
        #region Private Fields

        private Tube tube1id, tube2id;
        /// <summary>
        /// Set false when the tubes have no intersection point or CalculateArc fails; Execute
        /// checks it before doing anything.
        /// </summary>
        private bool ok;
        private Tube bendTubeId;

        private int end1, end2;
        private OCgp_Pnt pu, pv;
        private OCgp_Pnt oldPoint1;
        private OCgp_Pnt oldPoint2;

        #endregion Private Fields

        #region Public Constructors

        public CreateBendTubeCommand(ProjectCommandManager manager, StraightTube t1, StraightTube t2, double radius)
            : base(manager)
        {
            tube1id = t1;
            tube2id = t2;
            var point = t1.GetIntersectionPoint(t2);
            if (point == null)
            {
                ok = false;
                return;
            }
            ok = true;

            // end1 and end2 hold the end away from the intersection, so the expression end == 0 ?
            // 1 : 0 used later picks the end next to the corner. Example: GetNearbyEnd returns 0,
            // so end1 is 1, and Execute moves end 0 to pu.
            end1 = t1.GetNearbyEnd(point) == 0 ? 1 : 0;
            end2 = t2.GetNearbyEnd(point) == 0 ? 1 : 0;

            OCgp_Pnt p1 = t1.Point(end1);
            OCgp_Pnt p2 = t2.Point(end2);
            double arc1 = 0;
            double arc2 = 0;
            double angle = 0;

            pu = null;
            pv = null;
            OCgp_Pnt midPoint = null;
            OCgp_Dir w1 = null;
            ok = CalculateArc.Calculate(p1, p2, point, radius, ref arc1, ref arc2, ref angle, ref pu, ref pv, ref midPoint, ref w1);
            if (!ok)
            {
                return;
            }

            var tube = new BendTube();
            bendTubeId = tube;
            tube.Angle = angle;
            tube.EndPoints = new OCgp_Pnt[] { (pu), (pv) };
            tube.MidPoint = midPoint;
            tube.Profile = t1.Profile;
            tube.MaterialDescription = t1.MaterialDescription;
            tube.Radius = radius;
            tube.IntersecPoint = point;
            tube.Tube1 = t1;
            tube.Tube2 = t2;
            // The near ends are read here, before Execute moves them to pu and pv, so Unexecute
            // can restore them.
            oldPoint1 = t1.Point(end1 == 0 ? 1 : 0);
            oldPoint2 = t2.Point(end2 == 0 ? 1 : 0);
            // Axis
            var dir = t1.GetDirection(end1 == 0 ? 1 : 0);
            // The bend's frame is built from the arc start pu, the first tube's direction at its
            // near end, and w1 crossed with that direction.
            tube.Axis3 = (new OCgp_Ax3(pu, dir, w1.Crossed(dir)));
            tube.CreateBendShape(t1.Profile, t1.MaterialDescription);
        }

        #endregion Public Constructors

        #region Private Properties

        private BendTube BendTube => bendTubeId as BendTube;
        private StraightTube Tube1 => tube1id as StraightTube;
        private StraightTube Tube2 => tube2id as StraightTube;

        #endregion Private Properties

        #region Public Methods

        public override bool Execute()
        {
            if (!ok)
            {
                return false;
            }
            Project.AddTube(BendTube);
            Tube1.ChangePoint(pu, end1 == 0 ? 1 : 0);
            Tube2.ChangePoint(pv, end2 == 0 ? 1 : 0);
            return true;
        }

        public override void Unexecute()
        {
            Project.RemoveTube(BendTube);
            Tube1.ChangePoint(oldPoint1, end1 == 0 ? 1 : 0);
            Tube2.ChangePoint(oldPoint2, end2 == 0 ? 1 : 0);
        }

        #endregion Public Methods
        #region Public Properties

        /// <summary>
        /// Gets the description
        /// </summary>
        public override string Description
        {
            get
            {
                return TR.Translate("Insert bended tube");
            }
        }

        #endregion Public Properties
    }
}
