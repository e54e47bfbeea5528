/*
 * Models one editable 3D point as a tree node with three child rows of components: absolute,
 * relative to a reference point, and angles, plus reference-point data. The absolute row holds the
 * position; GetPoint builds a point and vertex shape from it and caches them until a descendant
 * changes. SetValues writes the absolute row, then derives the relative and angle rows, and also
 * the length and polar angles when a reference point is given. Check flags on the rows mark which
 * form is in use, and MasterID links a point to a master in another point list.
 */
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using System;
using System.Drawing;
using System.Linq;
using WindMill.Archive;
using SOLSAREL.ModelBase;
using BELTETRA.OCDotNet;

namespace SOLSAREL.Models
{
    public class FEXYZPoint : FEItem
    {
        /// <summary>
        /// Cached result of GetPoint; null means it must be rebuilt from the absolute row.
        /// </summary>
        private OCgp_Pnt pointCache;
        /// <summary>
        /// Child rows; LoadFromArchive rebinds these fields by the order in which they were
        /// attached (absolute, relative, angle).
        /// </summary>
        private FEXZYRow absolute;
        private FEXZYRow relative;
        private FEXZYRow angle;
        private FEXYZRefPointData refPointData;
        private bool isRefPoint;

        public bool UsePolarCoordinates { get; set; }
        public double Length { get; set; }
        public double InclinationAngleRad { get; set; }
        public double AzimuthAngleRad { get; set; }
        public FEXYZRefPointData RefPointData => refPointData;
        public FEXZYRow Absolute => absolute;
        public FEXZYRow Relative => relative;
        public FEXZYRow Angle => angle;
        public ConnectionType ConnectionType { get; set; }
        public CutType CutType { get; set; }
        public double Extension { get; set; }
        public int TabIndex { get; set; }
        public string MasterID { get; set; }
        public bool CamMarker { get; set; }
        public bool OverrideBendRadius { get; set; }
        public double BendRadius { get; set; }
        public bool InitialPoint { get; set; }
        public FECutWedgeParameters WedgeParameters { get; set; }

        /// <summary>
        /// Creates a point with no child rows; New and the coordinate constructors supply the rows
        /// that GetPoint and SetValues need.
        /// </summary>
        public FEXYZPoint()
        {
            SelectionColor = Color.Red;
        }

        public override string ToString()
        {
            return OCUtils.PointToStr(GetPoint());
        }

        /// <summary>
        /// Attaches the rows in the order absolute, relative, angle, then reference data, all zero
        /// and unchecked, so the point sits at the origin.
        /// </summary>
        public static FEXYZPoint New()
        {
            FEXYZPoint P = new FEXYZPoint();

            P.absolute = P.AddChild(new FEXZYRow());
            P.relative = P.AddChild(new FEXZYRow());
            P.angle = P.AddChild(new FEXZYRow());
            P.refPointData = P.AddChild(new FEXYZRefPointData());

            return P;
        }

        /// <summary>
        /// Copies the scalar settings and deep-clones the wedge parameters so the copy doesn't
        /// share them. The row fields stay unset here; Clone attaches copies of them.
        /// </summary>
        public FEXYZPoint(FEXYZPoint orginal) : base(orginal)
        {
            ConnectionType = orginal.ConnectionType;
            isRefPoint = orginal.isRefPoint;
            CutType = orginal.CutType;
            TabIndex = orginal.TabIndex;
            MasterID = orginal.MasterID;
            OverrideBendRadius = orginal.OverrideBendRadius;
            BendRadius = orginal.BendRadius;
            InitialPoint = orginal.InitialPoint;
            SelectionColor = orginal.SelectionColor;
            Extension = orginal.Extension;
            CamMarker = orginal.CamMarker;
            Length = orginal.Length;
            InclinationAngleRad = orginal.InclinationAngleRad;
            AzimuthAngleRad = orginal.AzimuthAngleRad;
            UsePolarCoordinates = orginal.UsePolarCoordinates;

            if (orginal.WedgeParameters != null)
            {
                this.WedgeParameters = CloneExtensions.DeepClone(orginal.WedgeParameters);
            }

        }

        /// <summary>
        /// Shared by the coordinate constructors; attaches the given rows in the order
        /// LoadFromArchive expects.
        /// </summary>
        private FEXYZPoint(FEXZYRow absolute, FEXZYRow relative, FEXZYRow angle, FEXYZRefPointData refPointdata)
        {
            this.absolute = AddChild(absolute);
            this.relative = AddChild(relative);
            this.angle = AddChild(angle);
            this.refPointData = AddChild(refPointdata);
            SelectionColor = Color.Red;
        }

        /// <summary>
        /// The cache is still empty here, so a null refPoint makes SetValues use the new position
        /// itself as the reference. The relative and angle rows become zero (Atan2(0, 0) is 0) and
        /// Length is 0.
        /// </summary>
        public FEXYZPoint(double x, double y, double z, OCgp_Pnt refPoint = null) : this(new FEXZYRow(), new FEXZYRow(), new FEXZYRow(), new FEXYZRefPointData())
        {
            SetValues(x, y, z, refPoint);
        }

        public bool IsSlave()
        {
            // A point counts as a slave whenever MasterID is non-empty; FreeFromMaster clears it
            // by setting null.
            return !string.IsNullOrEmpty(MasterID);
        }

        /// <summary>
        /// Builds a point at the origin with no reference point.
        /// </summary>
        public FEXYZPoint(bool makeAbsolute) : this(0.0, 0.0, 0.0)
        {
        }

        public FEXYZPoint(OCgp_Pnt pnt, OCgp_Pnt refPoint = null) : this(pnt.X(), pnt.Y(), pnt.Z(), refPoint)
        {
            
        }

        /// <summary>
        /// Turning the flag on clears every check flag; setting the same value again does nothing.
        /// </summary>
        public bool IsReferencePoint
        {
            get { return isRefPoint; }
            set
            {
                if (value != IsReferencePoint)
                {
                    isRefPoint = value;
                    if (isRefPoint)
                    {
                        UncheckAll();
                    }
                }
            }
        }

        /// <summary>
        /// After IDs are renumbered, maps the stored master ID to its new value so the slave still
        /// refers to its master.
        /// </summary>
        public override void ResolveReferences(JD2ChangedIds ids)
        {
            base.ResolveReferences(ids);

            if (this.IsSlave())
            {
                MasterID = ids.GetNewId(MasterID);
            }
        }

        public void FreeFromMaster()
        {
            MasterID = null;
        }

        /// <summary>
        /// A null master, or one under the same FEXYZPoints ancestor as this point, leaves the
        /// point unchanged. Otherwise the point stores the master's ID, clears its check flags and
        /// takes the master's position with no reference point passed.
        /// </summary>
        public void SetMaster(FEXYZPoint master)
        {
            if (master != null)
            {
                FEXYZPoints masterParent = master.AncestorOfType<FEXYZPoints>();
                FEXYZPoints thisParent = AncestorOfType<FEXYZPoints>();

                // only if not both have the same parent (slaves are not allowed)
                if (masterParent != thisParent)
                {
                    MasterID = master.ID;
                    UnCheck();
                    SetPoint(master.GetPoint());
                }
            }
        }

        private void UnCheck()
        {
            this.Absolute.UnCheck();
            this.Relative.UnCheck();
            this.Angle.UnCheck();
        }

        /// <summary>
        /// Compares the positions returned by GetPoint via the OCgp_Pnt EqualPoint extension.
        /// </summary>
        public bool EqualPoint(FEXYZPoint other)
        {
            return EqualPoint(other.GetPoint());
        }

        public bool EqualPoint(OCgp_Pnt other)
        {
            return other.EqualPoint(GetPoint());
        }

        /// <summary>
        /// The copy constructor handles the scalars; here each row and the reference data are
        /// cloned and attached in the same order as New, so the clone owns its own children.
        /// </summary>
        public FEXYZPoint Clone()
        {
            FEXYZPoint clone = new FEXYZPoint(this);

            clone.absolute = clone.AddChild(absolute.Clone());
            clone.relative = clone.AddChild(relative.Clone());
            clone.angle = clone.AddChild(angle.Clone());
            clone.refPointData = clone.AddChild(refPointData.Clone());

            return clone;
        }

        /// <summary>
        /// Keeps the current absolute position and recomputes the relative row, angles, length and
        /// polar angles against a new reference point.
        /// </summary>
        internal void Update(OCgp_Pnt refPoint)
        {
            SetPoint(GetPoint(), refPoint);
        }

        public void EnsureWedgeParameters()
        {
            if(WedgeParameters == null)
            {
                // Assigns a copy of the library's selected instance, not the instance itself.
                WedgeParameters = CloneExtensions.DeepClone(FEWedgeParamLib.Instance.Selected);
            }
        }

        public void SetPoint(OCgp_Pnt point, OCgp_Pnt refPoint = null)
        {
            SetValues(point.X(), point.Y(), point.Z(), refPoint);
        }

        /// <summary>
        /// The absolute row is set first, and the relative row, angles, length and polar angles are
        /// all derived from it. If this is a reference point, its check flags are cleared
        /// beforehand.
        /// </summary>
        public void SetValues(double x, double y, double z, OCgp_Pnt refPoint = null)
        {
            OCgp_Pnt t_refPoint = refPoint;

            if (IsReferencePoint)
            {
                this.UncheckAll();
            }

            Absolute.X.Value = x;
            Absolute.Y.Value = y;
            Absolute.Z.Value = z;

            // With no refPoint, the reference is GetPoint(). That returns the cached position if
            // one is still held, or else the absolute values just written, which makes the
            // relative row zero.
            if (t_refPoint == null)
            {
                t_refPoint = GetPoint();
            }

            Relative.X.Value = x - t_refPoint.X();
            Relative.Y.Value = y - t_refPoint.Y();
            Relative.Z.Value = z - t_refPoint.Z();

            // Each angle is the direction of the relative vector in the plane normal to that axis.
            // For example, relative (0, 1, 1) gives X = atan2(1, 1) = π/4, Y = atan2(0, 1) = 0 and
            // Z = atan2(1, 0) = π/2.
            Angle.X.Value = Math.Atan2(Relative.Z.Value, Relative.Y.Value);
            Angle.Y.Value = Math.Atan2(Relative.X.Value, Relative.Z.Value);
            Angle.Z.Value = Math.Atan2(Relative.Y.Value, Relative.X.Value);

            // Length and the polar angles change only when the caller passed a reference; the
            // fallback reference above doesn't count. Without one, Length stays 0 and the previous
            // polar angles are kept.
            Length = 0.0;
            if(refPoint != null)
            {
                Length = refPoint.Distance(GetPoint());
                // Angle calculations
                double xd = Relative.X.Value;
                double yd = Relative.Y.Value;
                double zd = Relative.Z.Value;
                // Converts the relative vector to radius, theta and phi. Phi becomes the
                // inclination and theta the azimuth, each passed through PolarCoords.SameAngle
                // together with its previous value.
                PolarCoords.CartesianToPolar(new OCgp_Pnt(xd, yd, zd), out double radius, out double theta, out double phi);
                InclinationAngleRad = PolarCoords.SameAngle(InclinationAngleRad, phi);
                AzimuthAngleRad = PolarCoords.SameAngle(AzimuthAngleRad, theta);
            }

        }

        public void UncheckAll()
        {
            SetAbsoluteCheck(false);
            SetRelativeCheck(false);
            SetAngleCheck(false);
        }

        /// <summary>
        /// True only for the two tangent bend types; IsbentType also includes plain Bend.
        /// </summary>
        internal bool IsTangentBent => this.ConnectionType == ConnectionType.TangBendCW || this.ConnectionType == ConnectionType.TangBendCCW;

        /// <summary>
        /// Makes the absolute row the only checked one; MakeRelativeAll does the same for the
        /// relative row.
        /// </summary>
        public void MakeAbsoluteAll()
        {
            SetAbsoluteCheck(true);
            SetRelativeCheck(false);
            SetAngleCheck(false);
        }

        public void MakeRelativeAll()
        {
            SetAbsoluteCheck(false);
            SetRelativeCheck(true);
            SetAngleCheck(false);
        }

        /// <summary>
        /// True only in the exact state MakeRelativeAll leaves: all relative components checked and
        /// no absolute or angle component checked.
        /// </summary>
        public bool IsRelativeAll()
        {
            return relative.AllChecked() && absolute.NoneChecked() && angle.NoneChecked();
        }

        private void SetAbsoluteCheck(bool cheked)
        {
            Absolute.X.IsChecked = cheked;
            Absolute.Y.IsChecked = cheked;
            Absolute.Z.IsChecked = cheked;
        }

        private void SetAngleCheck(bool cheked)
        {
            Angle.X.IsChecked = cheked;
            Angle.Y.IsChecked = cheked;
            Angle.Z.IsChecked = cheked;
        }

        private void SetRelativeCheck(bool check)
        {
            Relative.X.IsChecked = check;
            Relative.Y.IsChecked = check;
            Relative.Z.IsChecked = check;
        }

        public bool IsAbsoluteAllChecked()
        {
            return Absolute.AllChecked();
        }

        public bool IsRelativeAllChecked()
        {
            return Relative.AllChecked();
        }

        /// <summary>
        /// Any change below this node drops the cached point, so the next GetPoint reads the rows
        /// again.
        /// </summary>
        protected override void OnDescendentChanged(ItemEventArgs e)
        {
            pointCache = null;
            base.OnDescendentChanged(e);
        }

        /// <summary>
        /// A rebuild also replaces Shape with a vertex at the point, so Shape tracks the absolute
        /// row only once GetPoint is called after a change.
        /// </summary>
        public OCgp_Pnt GetPoint()
        {
            if(pointCache == null)
            {
                double x = Absolute.X.Value;
                double y = Absolute.Y.Value;
                double z = Absolute.Z.Value;

                pointCache = new OCgp_Pnt(x, y, z);
                Shape = TopoCast.ToVertex(pointCache);
            }

            return pointCache;
        }

        /// <summary>
        /// Shifts the absolute position by the vector and derives the relative values from prev.
        /// For example, (1, 2, 3) moved by (1, 0, 0) with prev at the origin becomes (2, 2, 3),
        /// with relative values (2, 2, 3).
        /// </summary>
        public void Move(OCgp_Vec move, OCgp_Pnt prev)
        {
            SetValues(Absolute.X.Value + move.X(), Absolute.Y.Value + move.Y(), Absolute.Z.Value + move.Z(), prev);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            // Clear runs before the base load so that the rows found further down come from the
            // archive.
            Clear();
            // call underlying base method first.
            base.LoadFromArchive(folder, context);

            DataDictionary dic = folder.LoadDataDictionary(nameof(FEXYZPoint));

            // isRefPoint and ConnectionType must be present in the archive. Each later key is read
            // only if present; when it is missing, the property keeps its current value.
            isRefPoint = dic.GetBoolean(nameof(isRefPoint));
            ConnectionType = PlasmaSerialize.GetEnum<ConnectionType>(dic, nameof(ConnectionType));

            if (dic.Contains(nameof(CutType)))
            {
                CutType = PlasmaSerialize.GetEnum<CutType>(dic, nameof(CutType));
            }

            if (dic.Contains(nameof(TabIndex)))
            {
                TabIndex = dic.GetInt32(nameof(TabIndex));
            }

            if (dic.Contains(nameof(MasterID)))
            {
                MasterID = dic.GetString(nameof(MasterID));
            }

            if (dic.Contains(nameof(OverrideBendRadius)))
            {
                OverrideBendRadius = dic.GetBoolean(nameof(OverrideBendRadius));
            }

            if (dic.Contains(nameof(BendRadius)))
            {
                BendRadius = dic.GetDouble(nameof(BendRadius));
            }

            if (dic.Contains(nameof(InitialPoint)))
            {
                InitialPoint = dic.GetBoolean(nameof(InitialPoint));
            }

            if (dic.Contains(nameof(Extension)))
            {
                Extension = dic.GetDouble(nameof(Extension));
            }

            if (dic.Contains(nameof(CamMarker)))
            {
                CamMarker = dic.GetBoolean(nameof(CamMarker));
            }

            if(dic.Contains(nameof(UsePolarCoordinates)))
            {
                UsePolarCoordinates = dic.GetBoolean(nameof(UsePolarCoordinates));
            }

            if(dic.Contains(nameof(Length)))
            {
                Length = dic.GetDouble(nameof(Length));
            }

            if(dic.Contains(nameof(InclinationAngleRad)))
            {
                InclinationAngleRad = dic.GetDouble(nameof(InclinationAngleRad));
            }

            if(dic.Contains(nameof(AzimuthAngleRad)))
            {
                AzimuthAngleRad = dic.GetDouble(nameof(AzimuthAngleRad));
            }

            // Rows are rebound by position in the order they were attached: absolute, relative,
            // angle. An archive with fewer than three rows makes the indexing throw, and one with
            // no reference data makes First() throw.
            var rows = ItemsOfType<FEXZYRow>().ToList();

            absolute = rows[0];
            relative = rows[1];
            angle = rows[2];

            refPointData = ItemsOfType<FEXYZRefPointData>().First();

            // Without the subfolder the wedge parameters stay as they are; StoreToArchive writes
            // the subfolder only for non-null parameters.
            if(folder.FolderExist(nameof(WedgeParameters)))
            {
                WedgeParameters = MemberSerialize.LoadFromSubfolder<FECutWedgeParameters>(folder, context, nameof(WedgeParameters));
            }
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);

            DataDictionary dic = new DataDictionary();

            dic.AddValue(nameof(isRefPoint), isRefPoint);
            // Enums are stored as their names and read back through PlasmaSerialize.GetEnum.
            dic.AddValue(nameof(ConnectionType), ConnectionType.ToString());
            dic.AddValue(nameof(CutType), CutType.ToString());
            dic.AddValue(nameof(TabIndex), TabIndex);
            dic.AddValue(nameof(MasterID), MasterID);
            dic.AddValue(nameof(OverrideBendRadius), OverrideBendRadius);
            dic.AddValue(nameof(BendRadius), BendRadius);
            dic.AddValue(nameof(InitialPoint), InitialPoint);
            dic.AddValue(nameof(Extension), Extension);
            dic.AddValue(nameof(CamMarker), CamMarker);
            dic.AddValue(nameof(UsePolarCoordinates), UsePolarCoordinates);
            dic.AddValue(nameof(Length), Length);
            dic.AddValue(nameof(InclinationAngleRad), InclinationAngleRad);
            dic.AddValue(nameof(AzimuthAngleRad), AzimuthAngleRad);

            if (WedgeParameters != null)
            {
                MemberSerialize.StoreToSubfolder(folder, WedgeParameters, context, nameof(WedgeParameters));
            }

            folder.StoreDataDictionary(nameof(FEXYZPoint), dic);
        }

        public bool IsbentType()
        {
            return ConnectionType == ConnectionType.Bend || ConnectionType == ConnectionType.TangBendCCW || ConnectionType == ConnectionType.TangBendCW;
        }

        public bool DoCut()
        {
            return CutType != CutType.None;
        }

        /// <summary>
        /// Straight-line distance between the two positions returned by GetPoint.
        /// </summary>
        public double Distance(FEXYZPoint other)
        {
            return this.GetPoint().Distance(other.GetPoint());
        }

    }
}
