/*
 * Models one tube segment as two endpoints P1 and P2, an up direction, a Profile2D cross-section
 * and a child FEMarkerWires collection, on top of the shape held by FETubeBase. Geometry queries
 * such as GetAxis, GetLength and Reverse throw here, so subclasses like FETubeStraightPart must
 * supply them before AreConnected or length code can use a part. Archiving stores the base data
 * first and then a dictionary keyed by the class name, and loading reads in the same order.
 * GetUnbentInfo combines three overridable hooks whose defaults return the part's own shape, an
 * identity transform and its marker wires.
 */
namespace SOLSAREL.Models
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using GALRERIO.Cad.CoreLib;
    using System.Collections.Generic;
    using System.Linq;
    using WindMill.Archive;

    public class FETubePart : FETubeBase
    {
        #region Properties

        public Profile2D Profile { get; private set; }

        public OCgp_Pnt P1 { get; private set; }
        public OCgp_Pnt P2 { get; private set; }
        public OCgp_Dir UpDir { get; private set; }

        public FEMarkerWires MarkerWires { get; private set; }
        #endregion

        #region Init

        /// <summary>
        /// Chains to the parameterless constructor for color and transparency, then sets the
        /// geometry and attaches a fresh, empty marker wire child, keeping the object AddChild
        /// returns so MarkerWires is the attached instance.
        /// </summary>
        public FETubePart(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Dir upVector, OCTopoDS_Shape shape, Profile2D profile)
            : this()
        {
            this.P1 = p1;
            this.P2 = p2;
            this.UpDir = upVector;
            this.Shape = shape;
            this.Profile = profile;
            this.MarkerWires = this.AddChild(new FEMarkerWires());
        }

        /// <summary>
        /// Leaves points, profile and MarkerWires unset; MarkerWires stays null until the other
        /// constructor or LoadFromArchive assigns it, and TransForm and GetUnbendMarkers rely on
        /// it.
        /// </summary>
        public FETubePart()
        {
            Color = FEColorTable.GetColor();
            Transparency = 0;
        }

        public UnbentInfo GetUnbentInfo()
        {
            var markers = GetUnbendMarkers();
            var shape = GetUnbendShape();
            var tr = GetTransformationToStraight();

            return new UnbentInfo(shape, tr, markers);
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="orginal"></param>
        public FETubePart(FETubePart orginal)
            : base(orginal)
        {
            // The profile is shared with the original, while new point and direction objects are
            // built and the marker wires are deep-cloned and attached as a child of the copy.
            this.Profile = orginal.Profile;
            this.P1 = new OCgp_Pnt(orginal.P1);
            this.P2 = new OCgp_Pnt(orginal.P2);
            this.MarkerWires = this.AddChild(orginal.MarkerWires.DeepClone());
            this.UpDir = new OCgp_Dir(orginal.UpDir);
        }

        #endregion

        #region Methods

        public override Profile2D GetProfile()
        {
            return Profile;
        }

        public override void CollectDefPoints(List<OCgp_Pnt> defPoints)
        {
            defPoints.Add(P1);
            defPoints.Add(P2);
        }

        internal void ChangeUpDir(OCgp_Dir upDir)
        {
            this.UpDir = upDir;
        }

        public void ChangeP1(OCgp_Pnt p1)
        {
            this.P1 = p1;
        }

        public void ChangeP2(OCgp_Pnt p2)
        {
            this.P2 = p2;
        }

        /// <summary>
        /// AreConnected calls this on both parts, so any part type used there must override it.
        /// </summary>
        public virtual OCgp_Ax2 GetAxis(int end)
        {
            throw new System.NotSupportedException();
        }

        public virtual OCTopoDS_Edge GetCenterLineEdge()
        {
            return null;
        }

        /// <summary>
        /// Index 0 gives P1 and 1 gives P2; any other index throws.
        /// </summary>
        public OCgp_Pnt Point(int index)
        {
            if (index == 0)
                return P1;
            if (index == 1)
                return P2;

            throw new System.Exception("Invalid index");
        }

        /// <summary>
        /// UpDir is read only when the dictionary holds it, so otherwise it keeps its prior value
        /// and FETubeStraightPart then tries its own dictionary. Marker wires are found among the
        /// loaded children, and an empty set is attached when none exists, so MarkerWires is not
        /// null after loading.
        /// </summary>
        public override void LoadFromArchive(IFolder folder, AppFrameWork.ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);

            var dd = folder.LoadDataDictionary(nameof(FETubePart));
            P1 = OCSerialize.GetPoint(dd, "P1");
            P2 = OCSerialize.GetPoint(dd, "P2");
            Profile = dd.GetProfile("Profile");

            if (OCSerialize.ContainsXYZ(dd, "UpDir"))
                UpDir = OCSerialize.GetDir(dd, "UpDir");

            MarkerWires = this.FirstOfType<FEMarkerWires>();

            if (MarkerWires == null)
                this.MarkerWires = this.AddChild(new FEMarkerWires());
        }

        /// <summary>
        /// Writes under the same nameof key and entry names that LoadFromArchive reads.
        /// </summary>
        public override void StoreToArchive(IFolder folder, AppFrameWork.ISerializeContext context)
        {
            base.StoreToArchive(folder, context);

            var dd = new DataDictionary();

            OCSerialize.AddPoint(dd, "P1", this.P1);
            OCSerialize.AddPoint(dd, "P2", this.P2);
            OCSerialize.AddDir(dd, "UpDir", this.UpDir);
            dd.AddProfile("Profile", this.Profile);
            folder.StoreDataDictionary(nameof(FETubePart), dd);
        }
        #endregion

        #region Overloads

        public bool IsConnectionPart => this is FEConnectionPart;

        public bool IsBend => this.AsBend != null;
        public bool IsWedge => this.AsWedge != null;
        public bool IsStraight => this.AsStraight != null;

        public FETubeBendPart AsBend => this as FETubeBendPart;
        public FEConnectionPart AsConnection => this as FEConnectionPart;

        public FETubeStraightPart AsStraight => this as FETubeStraightPart;

        public FETubeWedgePart AsWedge => this as FETubeWedgePart;

        public static ConnectionEnd GetConected(FETubePart a, FETubePart b)
        {
            return ConnectionEnd.GetConected(a, b);
        }

        /// <summary>
        /// Uses the ends reported by GetConected (Index1 on a, Index2 on b), takes each part's axis
        /// at that end and treats the parts as connected only if the axis directions are parallel
        /// within 0.01; a null end gives false without calling GetAxis.
        /// </summary>
        public static bool AreConnected(FETubePart a, FETubePart b)
        {
            var end = GetConected(a, b);

            if (end == null)
                return false;

            var axis1 = a.GetAxis(end.Index1);
            var axis2 = b.GetAxis(end.Index2);

            var dir = axis1.Direction();

            return dir.IsParallel(axis2.Direction(), 0.01);
        }

        public virtual double GetLength()
        {
            throw new System.Exception("Expect override");
        }

        public virtual void Reverse()
        {
            throw new System.NotSupportedException();
        }

        #endregion

        internal void ChangePoints(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            this.P1 = p1;
            this.P2 = p2;
        }

        /// <summary>
        /// Moves the endpoints, up direction and marker wires before letting the base class apply
        /// the same transform.
        /// </summary>
        public override void TransForm(OCgp_Trsf tr)
        {
            ChangePoints(P1.Transformed(tr), P2.Transformed(tr));
            ChangeUpDir(UpDir.Transformed(tr));
            MarkerWires.TransForm(tr);

            base.TransForm(tr);
        }

        /// <summary>
        /// Hook used by GetUnbentInfo; returns a new list holding all marker wires.
        /// </summary>
        public virtual List<OCTopoDS_Wire> GetUnbendMarkers()
        {
            return this.MarkerWires.AllWires().ToList();
        }
        public virtual OCTopoDS_Shape GetUnbendShape()
        {
            return this.Shape;
        }
        public virtual OCgp_Trsf GetTransformationToStraight()
        {
            return new OCgp_Trsf();
        }
    }
}
