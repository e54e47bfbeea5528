/*
 * Describes one positioning helper on a tube and builds its geometry on demand. Its base, preview
 * and offset shapes are cached in fields. The property getters build them lazily through
 * PosHelperLocation, and InvalidateShapes clears them when a setter changes the type, size,
 * location, tube, tolerance or configuration. CreatePosHelpersPeers turns one helper into a list
 * of one, two or four, by cloning, mirroring, rotating around the tube axis or shifting sideways,
 * and can then widen the extra helpers. The offset shape depends on the base shape, and neither
 * the base nor the preview shape is built until the location has an intersection point.
 */
namespace GALRERIO.Cad.CoreLib.PosHelpers
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using System;

    using System.Collections.Generic;

    public class PosHelperInfo : ModelItem
    {
        private PosHelperSize _posHelperSize;
        private Tube _tube;
        private PosHelperLocation _locationInfo;
        private PosHelperConfiguration _configuration;
        private OCTopoDS_Shape _posHelperBaseShape;
        private OCTopoDS_Shape _posHelperPreviewShape;
        private OCTopoDS_Shape _posHelperOffsetShape;
        /// <summary>
        /// Clearance used for the offset shape. The Tolerance setter turns negative values into 0.1
        /// and values above 2 into 2.
        /// </summary>
        private double _tolerance = 0.25;
        private PosHelperShapeType _posHelperType = PosHelperShapeType.ChampferType;

        public PosHelperInfo()
        {
            this._locationInfo = new PosHelperLocation();
            this._posHelperSize = new PosHelperSize();
            this._configuration = new PosHelperConfiguration();
        }

        /// <summary>
        /// Copies this helper and gives the copy a mirrored location; its shapes are cleared so
        /// they are rebuilt for the new position.
        /// </summary>
        public PosHelperInfo CreateMirror(bool flip)
        {
            PosHelperInfo helper = this.Clone();
            helper.LocationInfo = PosHelperLocation.CreateMirrorLocation(this.LocationInfo, flip);
            helper.InvalidateShapes();
            return helper;
        }

        /// <summary>
        /// Only drops the cached references; the next property read or EnsureShapesExist rebuilds
        /// them.
        /// </summary>
        public void InvalidateShapes()
        {
            this._posHelperBaseShape = null;
            this._posHelperPreviewShape = null;
            this._posHelperOffsetShape = null;
        }

        public OCTopoDS_Shape PosHelperBaseShape
        {
            get
            {
                this.CreateBaseShapeIfNull();
                return this._posHelperBaseShape;
            }
        }

        public OCTopoDS_Shape PosHelperPreviewShape
        {
            get
            {
                this.CreatePreviewShapeIfNull();
                return this._posHelperPreviewShape;
            }
        }

        public OCTopoDS_Shape PosHelperOffsetShape
        {
            get
            {
                this.CreateOffsetShapeIfNull();
                return this._posHelperOffsetShape;
            }
        }

        /// <summary>
        /// The offset step reads PosHelperBaseShape, so the base shape is always built before the
        /// offset shape.
        /// </summary>
        public void EnsureShapesExist()
        {
            this.CreateBaseShapeIfNull();
            this.CreatePreviewShapeIfNull();
            this.CreateOffsetShapeIfNull();
        }

        private void CreateOffsetShapeIfNull()
        {
            // Reading PosHelperBaseShape builds the base shape if it is missing. With no
            // intersection point it stays null, and then no offset shape is made either.
            if ((this._posHelperOffsetShape == null) && (this.PosHelperBaseShape != null))
            {
                double tolerance = this.Tolerance;
                // Miter helpers keep the helper's angle and hook helpers force angle 0. Every
                // other type reuses CreateBaseShape, passing the tolerance as an enlargement
                // instead of 0.
                if (this.PosHelperType == PosHelperShapeType.MitterType)
                {
                    this._posHelperOffsetShape = PosHelperLocation.CreateOffsetCuttingShape(this, tolerance, this.Angle);
                }
                else if (this.PosHelperType == PosHelperShapeType.HookShape)
                {
                    this._posHelperOffsetShape = PosHelperLocation.CreateOffsetCuttingShape(this, tolerance, 0.0);
                }
                else
                {
                    this._posHelperOffsetShape = PosHelperLocation.CreateBaseShape(this.DirectionType, this.PosHelperType, this.LocationInfo, this.PosHelperSize, tolerance, this.Angle);
                }
            }
        }

        private void CreatePreviewShapeIfNull()
        {
            // Without an intersection point the field stays null, and the getter returns null.
            if ((this._posHelperPreviewShape == null) && (this.LocationInfo.InterSectionPoint != null))
            {
                this._posHelperPreviewShape = PosHelperLocation.CreatePreviewShape(this.DirectionType, this.PosHelperType, this.LocationInfo, this.PosHelperSize, this.Angle);
            }
        }

        private void CreateBaseShapeIfNull()
        {
            if ((this._posHelperBaseShape == null) && (this.LocationInfo.InterSectionPoint != null))
            {
                // The base shape is built with 0.0 where the offset path passes the tolerance, so
                // it has no clearance added.
                this._posHelperBaseShape = PosHelperLocation.CreateBaseShape(this.DirectionType, this.PosHelperType, this.LocationInfo, this.PosHelperSize, 0.0, this.Angle);
            }
        }

        public PosHelperInfo(StraightTube tube) : this()
        {
            this.Tube = tube;
        }

        /// <summary>
        /// Auto-property: changing Angle does not clear the cached shapes, so call InvalidateShapes
        /// after editing it.
        /// </summary>
        public double Angle { get; set; }

        public PosHelperDirectionType DirectionType =>
            this.Configuration.PosHelperDirectionType;

        /// <summary>
        /// Downward helpers invert the location's own flag. For example, a location with IsReversed
        /// false reports true when the direction is DownWards.
        /// </summary>
        public bool IsReversed
        {
            get
            {
                bool flag = this.LocationInfo.IsReversed;
                if (this.DirectionType == PosHelperDirectionType.DownWards)
                {
                    flag = !flag;
                }
                return flag;
            }
        }

        private void SnapToPointIfNeeded()
        {
            if (this.Configuration.SnapToMid)
            {
                this.LocationInfo.SnapToMidPoint();
            }
        }

        public PosHelperConfiguration Configuration
        {
            get => 
                this._configuration;
            // Compared by reference. Assigning a different object, even with equal values, clears
            // the shapes; editing fields of the current object does not.
            set
            {
                if (value != this._configuration)
                {
                    this._configuration = value;
                    this.InvalidateShapes();
                }
            }
        }

        /// <summary>
        /// Snapping runs before any cloning, so every generated peer starts from the snapped
        /// location.
        /// </summary>
        public List<PosHelperInfo> CreatePosHelpersPeers()
        {
            this.SnapToPointIfNeeded();
            List<PosHelperInfo> list = this.CreateHelpers();
            this.AdjustPoshelpersWidthIfNeeded(this.Configuration, list);
            return list;
        }

        private List<PosHelperInfo> CreateHelpers()
        {
            List<PosHelperInfo> helpers = new List<PosHelperInfo>();
            PosHelperConfiguration configuration = this.Configuration;
            // Single, or any value other than Double and Quad, gives a list holding only this
            // helper.
            if (configuration.PosHelperNumberType == PosHelperNumberType.Double)
            {
                this.AddDoubleHelpers(helpers);
            }
            else if (configuration.PosHelperNumberType == PosHelperNumberType.Quad)
            {
                this.AddQuadHelpers(helpers);
            }
            else
            {
                helpers.Add(this);
            }
            return helpers;
        }

        private void AdjustPoshelpersWidthIfNeeded(PosHelperConfiguration config, List<PosHelperInfo> helpers)
        {
            // Hook-shaped helpers always keep equal widths, whatever the width setting says.
            if ((config.PosHelperWidthType != PosHelperWidthType.AllSameWidth) && (this.PosHelperType != PosHelperShapeType.HookShape))
            {
                this.AdjustPoshelpersWidth(helpers);
            }
        }

        private void AddQuadHelpers(List<PosHelperInfo> helpers)
        {
            // Circular tubes get this helper plus three copies rotated about the tube axis through
            // Point(0), by 90, 180 and 270 degrees.
            if (this.Tube.MaterialDescription.IsCicular)
            {
                double num = 1.5707963267948966;
                OCgp_Trsf trsf = new OCgp_Trsf();
                helpers.Add(this);
                for (int i = 0; i < 3; i++)
                {
                    trsf.SetRotation(new OCgp_Ax1(this.Tube.Point(0), this.Tube.Dir), num * (i + 1));
                    PosHelperInfo item = this.Clone();
                    // Only the shell point is rotated; CalcIntersectionPoint then recomputes the
                    // intersection from it.
                    item.LocationInfo.PointOnShell = item.LocationInfo.PointOnShell.Transformed(trsf);
                    item.LocationInfo.CalcIntersectionPoint();
                    item.InvalidateShapes();
                    helpers.Add(item);
                }
            }
            else
            {
                // Rectangular tubes get a helper shifted by +1.1 times the width and one shifted
                // by -1.1 times the width along GetShiftDirection, each followed by its flipped
                // mirror. This helper itself is not in the list. With width 6 the shift is 6.6.
                double num = this.PosHelperSize.Width * 1.1;
                PosHelperInfo item = this.CreateShiftHelper(num);
                helpers.Add(item);
                helpers.Add(item.CreateMirror(true));
                item = this.CreateShiftHelper(-num);
                helpers.Add(item);
                helpers.Add(item.CreateMirror(true));
            }
        }

        private void AddDoubleHelpers(List<PosHelperInfo> helpers)
        {
            // The mirror is flipped only on non-circular tubes. The mirror comes first in the
            // list, then this helper.
            bool flag = !this.Tube.MaterialDescription.IsCicular;
            PosHelperInfo item = this.CreateMirror(flag);
            // Clears this helper's cached shapes so they are rebuilt from its current location.
            this.InvalidateShapes();
            helpers.Add(item);
            helpers.Add(this);
        }

        private void AdjustPoshelpersWidth(List<PosHelperInfo> helpers)
        {
            // Every helper other than this one gets a growing width in list order: with width 6
            // the others become 6.5, 7.0 and 7.5. Each clone owns its own PosHelperSize copy, so
            // the change does not reach this helper.
            double width = this.PosHelperSize.Width;
            double num2 = 0.5;
            foreach (PosHelperInfo info in helpers)
            {
                if (info != this)
                {
                    info.PosHelperSize.Width = width + num2;
                    num2 += 0.5;
                }
            }
        }

        private PosHelperInfo CreateShiftHelper(double shiftWidth)
        {
            // The shift starts from the location's near snap point, not from the current shell
            // point.
            OCgp_Pnt another = this.LocationInfo.GetNearSnapPoint();
            OCgp_Trsf trsf = new OCgp_Trsf();
            OCgp_Dir shiftDirection = this.GetShiftDirection();
            trsf.SetTranslation(OCUtils.GetVec(shiftDirection, shiftWidth));
            another = another.Transformed(trsf);
            PosHelperInfo info = this.Clone();
            info.LocationInfo.PointOnShell = another;
            info.LocationInfo.CalcIntersectionPoint();
            info.InvalidateShapes();
            return info;
        }

        /// <summary>
        /// Converts the slot width s into the angle it covers on the tube's circumference,
        /// 2*pi*s/(pi*D) = 2s/D radians. A slot width of 2 on diameter 40 gives 0.1 rad. The result
        /// is negated when IsReversed is true.
        /// </summary>
        public double GetBajonetShiftAngle()
        {
            double num = PosHelperLocation.HOOK_SHAPE_SLOT_RATIO * this.PosHelperSize.Width;
            double num2 = this.Tube.MaterialDescription.Diameter * 3.1415926535897931;
            double num3 = (6.2831853071795862 * num) / num2;
            if (this.IsReversed)
            {
                num3 = -num3;
            }
            return num3;
        }

        public OCgp_Dir GetShiftDirection()
        {
            // The normal is flipped for reversed helpers, so the sideways direction (tube
            // direction crossed with the normal) flips too.
            OCgp_Dir direction = this.LocationInfo.Normal;
            if (this.IsReversed)
            {
                direction = direction.Reversed();
            }
            return this.LocationInfo.Dir.Crossed(direction);
        }

        public double Tolerance
        {
            get => 
                this._tolerance;
            set
            {
                // The limits apply after the change check, so setting -1 stores 0.1 and setting 5
                // stores 2. Values between 0 and 0.1 are kept as given.
                if (value != this._tolerance)
                {
                    this._tolerance = value;
                    if (this._tolerance < 0.0)
                    {
                        this._tolerance = 0.1;
                    }
                    if (this._tolerance > 2.0)
                    {
                        this._tolerance = 2.0;
                    }
                    this.InvalidateShapes();
                }
            }
        }

        public PosHelperShapeType PosHelperType
        {
            get => 
                this._posHelperType;
            set
            {
                if (value != this._posHelperType)
                {
                    this._posHelperType = value;
                    this.InvalidateShapes();
                }
            }
        }

        public PosHelperSize PosHelperSize
        {
            get => 
                this._posHelperSize;
            set
            {
                // Always invalidates, even when the same instance is assigned again; changing
                // fields of the size object in place does not.
                this._posHelperSize = value;
                this.InvalidateShapes();
            }
        }

        /// <summary>
        /// Order in the initializer matters. The shape fields are copied, and then Configuration is
        /// assigned last with a fresh clone. That clone differs by reference from the new object's
        /// default configuration, so its setter clears the copied shapes and the clone rebuilds
        /// them lazily. LocationInfo and PosHelperSize are cloned, while Tube is shared.
        /// </summary>
        public PosHelperInfo Clone() => 
            new PosHelperInfo { 
                Tube = this.Tube, LocationInfo = this.LocationInfo.Clone(), PosHelperSize = this.PosHelperSize.Clone(), Tolerance = this.Tolerance, Angle = this.Angle, 
                _posHelperBaseShape = this._posHelperBaseShape, _posHelperOffsetShape = this._posHelperOffsetShape, _posHelperPreviewShape = this._posHelperPreviewShape, _posHelperType = this._posHelperType, Configuration = this.Configuration.Clone()
             };

        public PosHelperLocation LocationInfo
        {
            get => 
                this._locationInfo;
            set
            {
                // Always invalidates; edits made inside the existing location object do not.
                this._locationInfo = value;
                this.InvalidateShapes();
            }
        }

        public Tube Tube
        {
            get => 
                this._tube;
            set
            {
                // Reference comparison, so assigning the same tube again keeps the cached shapes.
                if (value != this._tube)
                {
                    this._tube = value;
                    this.InvalidateShapes();
                }
            }
        }
    }
}
