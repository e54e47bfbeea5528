/*
 * Straight tube segment running from P1 to P2: its direction, length, axes and center line are all
 * derived from those two points, with UpDir as the reference direction of each end axis. Archiving
 * adds a HasUniformProfile flag under this class's own key and can also recover UpDir from there.
 * MakeNeutralWire uses the profile contour to build a line parallel to the tube axis.
 */
namespace SOLSAREL.Models
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using GALRERIO.Cad.CoreLib;
    using System.Collections.Generic;
    using System.Linq;
    using WindMill.Archive;

    public class FETubeStraightPart : FETubePart
    {
        /// <summary>
        /// Stays true when an archive lacks the entry.
        /// </summary>
        public bool HasUniformProfile { get; internal set; } = true;
        public FETubeStraightPart()
        {
            this.Name = "Tube";
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="orginal"></param>
        public FETubeStraightPart(FETubeStraightPart orginal)
            : base(orginal)
        {
            this.HasUniformProfile = orginal.HasUniformProfile;
        }

        public FETubeStraightPart(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Dir upVector,
            OCTopoDS_Shape shape, Profile2D profile)
            : base(p1, p2, upVector, shape, profile)
        {
        }

        #region Methods
        public OCGeom_Curve GetLine()
        {
            return new OCGeom_Line(new OCgp_Lin(P1, OCUtils.GetDir(P1, P2)));
        }

        #endregion

        #region Overloads

        /// <summary>
        /// For P1 (0,0,0) and P2 (3,4,0) the length is 5.
        /// </summary>
        public override double GetLength()
        {
            return P1.Distance(P2);
        }

        /// <summary>
        /// Runs after the base load, which leaves UpDir unchanged when its dictionary has no UpDir
        /// entry; only if UpDir is then null is it taken from this class's dictionary.
        /// </summary>
        public override void LoadFromArchive(IFolder folder, AppFrameWork.ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);

            var dd = folder.LoadDataDictionary(nameof(FETubeStraightPart));

            if (UpDir == null)
            {
                var _UpDir = OCSerialize.GetDir(dd, "UpDir");
                ChangeUpDir(_UpDir);
            }

            if (dd.Contains(nameof(HasUniformProfile)))
                HasUniformProfile = dd.GetBoolean(nameof(HasUniformProfile));
        }

        public override void StoreToArchive(IFolder folder, AppFrameWork.ISerializeContext context)
        {
            base.StoreToArchive(folder, context);

            var dd = new DataDictionary();

            dd.AddValue(nameof(HasUniformProfile), this.HasUniformProfile);

            folder.StoreDataDictionary(nameof(FETubeStraightPart), dd);
        }

        /// <summary>
        /// Both ends use the same P1-to-P2 direction, so the axis at P2 is not flipped; only the
        /// origin differs. Indices other than 0 and 1 throw.
        /// </summary>
        public override OCgp_Ax2 GetAxis(int end)
        {
            var axisDir = GetDir();
            var upDir = this.UpDir;

            if (end == 0)
                return new OCgp_Ax2(P1, GetDir(), upDir);
            else if (end == 1)
                return new OCgp_Ax2(P2, GetDir(), upDir);

            throw new System.ArgumentException("Invalid index");
        }

        /// <summary>
        /// Computed on first call by BendedTubePartMaker and reused afterwards from the cached
        /// field.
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
        /// When xyzPoints exist, a clone of them is attached as a child of the copy.
        /// </summary>
        public override FEItem Clone()
        {
            var clone = new FETubeStraightPart(this);

            if (xyzPoints != null)
                clone.xyzPoints = clone.AddChild(xyzPoints.Clone());

            return clone;
        }

        public double Lenght()
        {
            return P1.Distance(P2);
        }

        public OCgp_Dir GetDir()
        {
            return OCUtils.GetDir(P1, P2);
        }

        public override OCTopoDS_Wire GetCenterWire()
        {
            return OCCBuilder.WireFromEdge(GetCenterLineEdge());
        }

        public override OCTopoDS_Edge GetCenterLineEdge()
        {
            var maker = new OCBRepBuilderAPI_MakeEdge(P1, P2);
            return maker.Edge();
        }

        public override void TransForm(OCgp_Trsf tr)
        {
            base.TransForm(tr);
        }

        /// <summary>
        /// Swapping the endpoints flips the direction; shape, UpDir and marker wires are left as
        /// they are.
        /// </summary>
        public override void Reverse()
        {
            ChangePoints(P2, P1);
        }
        #endregion

        /// <summary>
        /// Builds the axis at P1, probes from P1 along UpDir for half the profile's largest size,
        /// and intersects that probe with the profile's outer contour placed at the axis. From the
        /// hit point it draws an edge of the tube length along P1-to-P2: with MaxProfileSize 40 and
        /// length 500 the probe is 20 long and the wire 500. Returns null when there is no hit or
        /// no edge.
        /// </summary>
        public OCTopoDS_Wire MakeNeutralWire()
        {
            var axis = this.GetAxis(0);
            var neutralLen = this.Profile.MaxProfileSize * 0.5;
            var neutalP2 = this.P1.Translated(UpDir.ToVec(neutralLen));

            var profileWire = this.Profile.OuterContour.GetWireAt(axis);
            var intersect = new IntersectEdgeWire(profileWire);
            var line = this.P1.MakeEdgeTo(neutalP2);
            var p01 = intersect.Intersection(line, neutalP2);

            if (p01 == null)
                return null;

            var p2 = p01.Translated(GetDir().ToVec(GetLength()));
            var edge = p01.MakeEdgeTo(p2);

            if (edge == null)
                return null;

            var ret = edge.WireFromEdge();
            return ret;
        }
    }
}
