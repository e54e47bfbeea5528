/*
 * Bundles the geometry derived from one contour: a 2D face and point list, the 2D wire to offset
 * with its outer and inner forms, the matching 3D wires, and optional side faces, shells and tube
 * shape, plus the contour type and the open and internal flags. The first constructor forwards to
 * the full one with no side faces or shells. The single-wire constructor fills every wire slot
 * with the same wire. After construction, WireToOffset2D can be replaced directly or through
 * SetNormalizedWireCandidates, and Transform moves all stored geometry together so that every
 * member stays in one frame.
 */
using BELTETRA.OCDotNet;
using System.Collections.Generic;
using GALRERIO.Cad.CCUtils;
using System.Linq;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Every property has a private setter, so outside code changes state only through
    /// SetWireToOffset, SetNormalizedWireCandidates and Transform.
    /// </summary>
    public class ContourWiresInfo
    {

        #region Construcotrs

        /// <summary>
        /// SideFacesCompound, OuterShell, InnerShell and TubeShape stay null here, so readers of
        /// those properties must expect null.
        /// </summary>
        public ContourWiresInfo(OCTopoDS_Shape combinedFace2D, List<OCgp_Pnt2d> combinedPoints2D, OCTopoDS_Wire wireToOffset2D,
            OCTopoDS_Wire outerWire2D, OCTopoDS_Wire innerWire2D, OCTopoDS_Wire combinedWire3D,
            OCTopoDS_Wire originalWire, OCTopoDS_Wire outerWire3D, OCTopoDS_Wire innerWire3D,
            int contourType, bool isOpenWire, bool isInternal) : this(combinedFace2D, combinedPoints2D, wireToOffset2D,
            outerWire2D, innerWire2D, combinedWire3D, originalWire, outerWire3D, innerWire3D,
            null, null, null, contourType, isOpenWire, isInternal)
        {

        }

        /// <summary>
        /// Stores the references as passed, and checks none of them for null.
        /// </summary>
        public ContourWiresInfo(OCTopoDS_Shape combinedFace2D, List<OCgp_Pnt2d> combinedPoints2D, OCTopoDS_Wire wireToOffset2D,
            OCTopoDS_Wire outerWire2D, OCTopoDS_Wire innerWire2D, OCTopoDS_Wire combinedWire3D,
            OCTopoDS_Wire originalWire, OCTopoDS_Wire outerWire3D, OCTopoDS_Wire innerWire3D,
            OCTopoDS_Compound sideFacesCompound, OCTopoDS_Shape outerShell, OCTopoDS_Shape innerShell,
            int contourType, bool isOpenWire, bool isInternal, OCTopoDS_Shape tubeShape = null)
        {
            this.CombinedFace2D = combinedFace2D;
            this.CombinedPoints2D = combinedPoints2D;
            this.WireToOffset2D = wireToOffset2D;
            this.OuterWire2D = outerWire2D;
            this.InnerWire2D = innerWire2D;
            this.CombinedWire3D = combinedWire3D;
            this.OriginalWire = originalWire;
            this.OuterWire3D = outerWire3D;
            this.InnerWire3D = innerWire3D;
            this.SideFacesCompound = sideFacesCompound;
            this.OuterShell = outerShell;
            this.InnerShell = innerShell;
            this.ContourType = contourType;
            this.IsOpenWire = isOpenWire;
            this.IsInternal = isInternal;
            this.TubeShape=tubeShape;   
        }

        /// <summary>
        /// CombinedPoints2D is built from the wire's points reduced to 2D, and CombinedFace2D is
        /// built with MakeFace on the same wire. ContourType is fixed at 0, and TubeShape, both
        /// normalized candidates and NormalizationMode keep their default values.
        /// </summary>
        public ContourWiresInfo(OCTopoDS_Wire wire2D, bool isOpenWire, bool isInternal)
        {
            this.CombinedPoints2D = wire2D.PointsOfWire().To2D().ToList();
            this.CombinedFace2D = wire2D.MakeFace();
            this.WireToOffset2D = wire2D;
            this.OuterWire2D = wire2D;
            this.InnerWire2D = wire2D;
            this.CombinedWire3D = wire2D;
            this.OriginalWire = wire2D;
            this.OuterWire3D = wire2D;
            this.InnerWire3D = wire2D;
            this.SideFacesCompound = null;
            this.OuterShell = null;
            this.InnerShell = null;
            this.IsOpenWire = isOpenWire;
            this.ContourType = 0;
            this.IsInternal = isInternal;
        }

        #endregion

        #region Properties

        public int ContourType { get; private set; }

        public bool IsInternal { get; private set; }

        /// <summary>
        /// IsEnd, IsStart and IsHole are worked out by WireOnTube from ContourType on each read,
        /// and ContourType is set only in the constructors.
        /// </summary>
        public bool IsEnd { get { return WireOnTube.IsEndType(this.ContourType); } }

        public bool IsStart { get { return WireOnTube.IsStartType(this.ContourType); } }

        public bool IsHole { get { return WireOnTube.IsHoleType(this.ContourType); } }

        public OCTopoDS_Shape CombinedFace2D { get; private set; }

        public List<OCgp_Pnt2d> CombinedPoints2D { get; private set; }

        public OCTopoDS_Wire WireToOffset2D { get; private set; }

        public OCTopoDS_Wire OuterWire2D { get; private set; }

        public OCTopoDS_Wire InnerWire2D { get; private set; }

        /// <summary>
        /// Set only by SetNormalizedWireCandidates; until that call both candidate wires are null
        /// and NormalizationMode holds the enum's default value.
        /// </summary>
        public OCTopoDS_Wire LegacyNormalizedWire2D { get; private set; }

        public OCTopoDS_Wire ExperimentalNormalizedWire2D { get; private set; }

        public TubeCutNormalizationMode NormalizationMode { get; private set; }

        public OCTopoDS_Wire CombinedWire3D { get; private set; }

        public OCTopoDS_Wire OuterWire3D { get; private set; }

        public OCTopoDS_Wire InnerWire3D { get; private set; }

        public OCTopoDS_Compound SideFacesCompound { get; private set; }

        public OCTopoDS_Shape OuterShell { get; private set; }

        public OCTopoDS_Shape InnerShell { get; private set; }

        public OCTopoDS_Shape TubeShape { get; private set; }

        public OCTopoDS_Wire OriginalWire { get; private set; }

        public bool IsOpenWire { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Replaces only WireToOffset2D; the normalized candidates and NormalizationMode keep their
        /// values.
        /// </summary>
        public void SetWireToOffset(OCTopoDS_Wire wireToOffset2D)
        {
            this.WireToOffset2D = wireToOffset2D;
        }

        public void SetNormalizedWireCandidates(OCTopoDS_Wire legacyWire2D, OCTopoDS_Wire experimentalWire2D, TubeCutNormalizationMode selectedMode)
        {
            this.LegacyNormalizedWire2D = legacyWire2D;
            this.ExperimentalNormalizedWire2D = experimentalWire2D;
            this.NormalizationMode = selectedMode;
            var selectedWire2D = this.GetNormalizedWire(selectedMode);
            // If both candidates are null, the previous WireToOffset2D is kept, while the
            // candidates and the mode are still recorded.
            if (selectedWire2D != null)
            {
                this.WireToOffset2D = selectedWire2D;
            }
        }

        /// <summary>
        /// ExperimentalRayCast prefers the experimental wire and falls back to the legacy one, and
        /// every other mode does the reverse. For example, with legacy set and experimental null,
        /// either mode returns the legacy wire; the result is null only when both are null.
        /// </summary>
        public OCTopoDS_Wire GetNormalizedWire(TubeCutNormalizationMode mode)
        {
            if (mode == TubeCutNormalizationMode.ExperimentalRayCast)
            {
                return this.ExperimentalNormalizedWire2D ?? this.LegacyNormalizedWire2D;
            }

            return this.LegacyNormalizedWire2D ?? this.ExperimentalNormalizedWire2D;
        }

        /// <summary>
        /// Each member is replaced by the result of Transformed on it, and null members stay null,
        /// so a partly filled instance can still be transformed.
        /// </summary>
        public void Transform(OCgp_Trsf transForm)
        {
            // Transform all wires
            this.WireToOffset2D = TransformWire(this.WireToOffset2D, transForm);
            this.OuterWire2D = TransformWire(this.OuterWire2D, transForm);
            this.InnerWire2D = TransformWire(this.InnerWire2D, transForm);
            this.CombinedWire3D = TransformWire(this.CombinedWire3D, transForm);
            this.OuterWire3D = TransformWire(this.OuterWire3D, transForm);
            this.InnerWire3D = TransformWire(this.InnerWire3D, transForm);
            this.LegacyNormalizedWire2D = TransformWire(this.LegacyNormalizedWire2D, transForm);
            this.ExperimentalNormalizedWire2D = TransformWire(this.ExperimentalNormalizedWire2D, transForm);

            // Transform shapes
            this.SideFacesCompound = TransformShape(this.SideFacesCompound, transForm)?.AsCompound();
            this.OuterShell = TransformShape(this.OuterShell, transForm);
            this.InnerShell = TransformShape(this.InnerShell, transForm);
            this.TubeShape = TransformShape(this.TubeShape, transForm);
            this.OriginalWire = TransformWire(this.OriginalWire, transForm);

            // Transform points
            if (this.CombinedPoints2D != null)
            {
                // The points go through the TransFormed extension and are collected into a new
                // list that replaces the old list reference.
                this.CombinedPoints2D = this.CombinedPoints2D.TransFormed(transForm).ToList();
            }

            // Transform face
            if (this.CombinedFace2D != null)
            {
                this.CombinedFace2D = this.CombinedFace2D.Transformed(transForm);
            }
        }

        private OCTopoDS_Wire TransformWire(OCTopoDS_Wire wire, OCgp_Trsf transForm)
        {
            if (wire == null) return null;
            return wire.Transformed(transForm).AsWire();
        }

        private OCTopoDS_Shape TransformShape(OCTopoDS_Shape shape, OCgp_Trsf transForm)
        {
            if (shape == null) return null;
            return shape.Transformed(transForm);
        }

        #endregion
    }
}
