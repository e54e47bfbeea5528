using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using System;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    /// <summary>
    /// One tube part placed on a nest tube: its start position along the nest tube, its length,
    /// its turn about the tube axis and whether it is flipped end for end. The placement
    /// transformation is made from these.
    /// </summary>
    public class TubeCamItemNestRef : CamItemRef
    {
        public double Position { get; private set; }
        public double Length { get; private set; }

        /// <summary>
        /// Turn about the tube axis in radians.
        /// </summary>
        public double AxisRotation { get; private set; }
        public bool IsFlipped { get; private set; }

        public TubeCamItemNestRef() { }

        public TubeCamItemNestRef(string refId, double position, double length, double axisRotation, bool isFlipped)
            : base(refId, new OCgp_Trsf())
        {
            Position = position;
            Length = length;
            AxisRotation = axisRotation;
            IsFlipped = isFlipped;
            UpdateTransformation();
        }

        public void SetPosition(double position)
        {
            Position = position;
            UpdateTransformation();
        }

        public void SetAxisRotation(double axisRotation)
        {
            AxisRotation = axisRotation;
            UpdateTransformation();
        }

        public void SetFlipped(bool isFlipped)
        {
            IsFlipped = isFlipped;
            UpdateTransformation();
        }

        /// <summary>
        /// Moves the part along the nest tube, keeping any further transformation it carries.
        /// </summary>
        internal void ShiftPosition(double delta)
        {
            Position += delta;
            var shift = new OCgp_Trsf();
            shift.SetTranslation(TubeCamNestTube.TubeDirection.ToVec(delta));
            PostMultiply(shift);
        }

        /// <summary>
        /// Turn about the tube axis, then the move to the position; a flip is a half turn about the
        /// tool axis through the middle of the placed part.
        /// </summary>
        void UpdateTransformation()
        {
            var trsf = new OCgp_Trsf();
            if (!AxisRotation.IsZero())
            {
                var rotation = new OCgp_Trsf();
                rotation.SetRotation(TubeCamNestTube.TubeAxis, AxisRotation);
                trsf = trsf.Multiplied(rotation);
            }
            if (!Position.IsZero())
            {
                var move = new OCgp_Trsf();
                move.SetTranslation(TubeCamNestTube.TubeDirection.ToVec(Position));
                trsf = trsf.Multiplied(move);
            }
            if (IsFlipped)
            {
                var axis = TubeCamNestTube.ToolAxis;
                axis = new OCgp_Ax1(axis.Location().Translated(TubeCamNestTube.TubeDirection.ToVec(Position + 0.5 * Length)), axis.Direction());
                var flip = new OCgp_Trsf();
                flip.SetRotation(axis, Math.PI);
                trsf = flip.Multiplied(trsf);
            }
            Transformation = trsf;
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var dd = new DataDictionary();
            dd.AddValue(nameof(Position), Position);
            dd.AddValue(nameof(Length), Length);
            dd.AddValue(nameof(AxisRotation), AxisRotation);
            dd.AddValue(nameof(IsFlipped), IsFlipped);
            folder.StoreDataDictionary(nameof(TubeCamItemNestRef), dd);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            if (folder.FileExist(nameof(TubeCamItemNestRef)))
            {
                var dd = folder.LoadDataDictionary(nameof(TubeCamItemNestRef));
                Position = dd.GetDouble(nameof(Position));
                Length = dd.GetDouble(nameof(Length));
                AxisRotation = dd.GetDouble(nameof(AxisRotation));
                IsFlipped = dd.GetBoolean(nameof(IsFlipped));
            }
        }
    }
}
