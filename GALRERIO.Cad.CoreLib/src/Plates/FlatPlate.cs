/*
 * A plate built from a single planar face, extruded to a thickness when that thickness is
 * non-zero. CreateThickShape rebuilds the solid for a new thickness, re-detects shells, and
 * carries over planar faces, dimension, open wires and holes. When the corner direction turns
 * opposite, it reverses the open wires and flips the plate. Transform moves the plate by writing
 * it to a DataDictionary, relocating every shape in the ShapeSet, and reading it back.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using WindMill.Archive;
using System.Linq;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class FlatPlate : Plate
    {
        /// <summary>
        /// Stores the shape as both current and original; no shell detection runs here.
        /// </summary>
        public FlatPlate(OCTopoDS_Shape shape, double thickness = 0)
            : base()
        {
            this._orginalThickness = thickness;           
            this._shape = shape;
            this._orginalShape = shape;
            
        }

        public FlatPlate()
            : base()
        { }


        public FlatPlate(string id)
            : base(id)
        { }

        protected override void OnMaterialChanged()
        {
            // The solid is rebuilt for the new thickness before the base class handles the
            // material change.
            if (AllowThicknessChange)
            {
                CreateThickShape(this.Thickness);
            }
            base.OnMaterialChanged();
        }

        public void CreateThickShape(double thick)
        {
            var oldShellIndex = this.ShellIndex;
            var oldDim = this.PlateDimension;
            // Offset vector for copying open wires: the reversed corner direction scaled by the
            // new thickness, so thick 5 gives a vector of length 5.
            var oldDir = (PlateDimension.Corner.Direction().Reversed()).Multiply(thick);
            var oldShape = this.Shape;
            var wasPlaner = IsPlanerShape();
            var newShape = BuildNewShape(thick);
            var newDetection = ShellsDetect.Detect(newShape, true);
            // If the new shape yields no shells, the method returns and the plate keeps its old
            // state.
            if (!newDetection.IsDetected)
                return;
            this.ShellDetection = newDetection;

            this.OuterShell = this.ShellDetection.ShellFeature.OuterShell.Shell;
            this.InnerShell = this.ShellDetection.ShellFeature.InnerShell.Shell;
            // The first face of each shell is taken as its planar face.
            this.OuterPlanerFace = this.OuterShell.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE).First();
            this.InnerPlanerFace = this.InnerShell.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE).First();
            this.PlateDimension = GetPlateDimension(TopPlanerFace());
            // A flip is detected when the new corner direction is opposite the old one within a
            // tolerance of 0.01.
            var flip = PlateDimension.Corner.Direction().IsOpposite(oldDim.Corner.Direction(), 0.01);

            CopyOpenWires(ShellIndex, oldDir);
            if (flip)
            {
                ReverseOpenWires();
            }
            this.Holes = PlateHoles.CreateFromShells(this.ShellDetection, this);
            // Hole cutting attributes are restored from the engraving and ignored compounds only
            // when the shape was planar before.
            if (wasPlaner)
                SetHolesAttributesFromCompounds();
            InvalidateWireMapping();
            InvalidateAsBuildShapes();
            CalculateAsBuildShapes();
            this.SetCompoundsFromHoles();

            this.Shape = newShape;
            if (flip)
            {
                Flip();
            }

        }

        /// <summary>
        /// Every edge in the engraving compound marks its hole Engraved, and every edge in the
        /// ignored compound marks its hole Ignore; edges with no hole are skipped.
        /// </summary>
        public void SetHolesAttributesFromCompounds()
        {
            if (this.Holes == null)
                return;
            var compEngravedLines = GetCompound(CompoundType.EngravingLines);
            if (compEngravedLines != null)
            {
                foreach (var e in compEngravedLines.Edges())
                {
                    var hole = Holes.LookupHoleByEdge(e);
                    if (hole != null)
                    {
                        hole.CuttingAttribute = HoleCuttingAttribute.Engraved;
                    }
                }
            }
            var compIgnored = GetCompound(CompoundType.Ignored);
            if (compIgnored != null)
            {
                foreach (var e in compIgnored.Edges())
                {
                    var hole = Holes.LookupHoleByEdge(e);
                    if (hole != null)
                    {
                        hole.CuttingAttribute = HoleCuttingAttribute.Ignore;
                    }
                }
            }

        }
        private OCTopoDS_Shape BuildNewShape(double thickness)
        {
            var planerFace = TopPlanerFace();
            if (planerFace == null && Shape.IsFace())
            {
                planerFace = Shape.AsFace();
            }
            // Extrusion runs opposite the face axis at its UV middle; zero thickness keeps the
            // bare face as the shape.
            var dir = planerFace.GetAxisAtUVMid().Direction().Reversed();
            OCTopoDS_Shape newShape;
            if (OCUtils.IsZero(thickness))
            {
                newShape = planerFace;
            }
            else
            {
                newShape = OCUtils.MakePrism(planerFace, dir, 0, thickness);
            }
            var dbg = new DebugShapes("BuildNewShape");
            dbg.AddWires("wires", planerFace.Wires());
            dbg.AddShape("planer", planerFace);
            dbg.AddShape("newShape", newShape);
            return newShape;
        }

        /// <summary>
        /// All shapes pass through the ShapeSet, so multiplying each location by the transform
        /// moves the whole plate consistently before it is read back.
        /// </summary>
        public void Transform(OCgp_Trsf transform)
        {
            var set = new ShapeSet();
            var dd = new DataDictionary();
            ToDataDictionary(dd, set);
            var location = new OCTopLoc_Location(transform);
            for (int ix = 0; ix < set.Count; ++ix)
            {
                var oldShape = set[ix];
                var oldLoc = oldShape.Location();
                oldLoc = location.Multiplied(oldLoc);
                var newShape = oldShape.Located(oldLoc);
                set.Set(ix, newShape);
            }

            FromDataDictionary(dd, set);
            var pf = TopPlanerFace();
            _plateDimension = GetPlateDimensionFromInfo(new FaceInfo(pf));
            InvalidateAsBuildShapes();
        }


        public void TransFormToDimension(OCgp_Ax3 toAxis)
        {
            var transform = new OCgp_Trsf();
            // The displacement maps the plate's corner axis onto toAxis.
            transform.SetDisplacement(this.PlateDimension.Corner, toAxis);
            Transform(transform);
        }


    }
}
