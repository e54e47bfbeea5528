/*
 * References a CAM item by RefId together with a placement transformation, and stores both in a
 * CamItemRef data dictionary. Multiply composes the new transform before the current one (T·tr)
 * and PostMultiply after it (tr·T). Move and Rotate map the default Ax3 frame through the current
 * transformation, apply a translation or rotation to that frame, and then reset the transformation
 * to the displacement from the default frame to the moved frame.
 */
namespace SOLSAREL.Models
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using SOLSAREL.AppFrameWork;
    using System.Text;
    using WindMill.Archive;

    public class CamItemRef : JD2Node
    {
        public string RefId { get; protected set; }



        /// <summary>
        /// Identity by default, so an item made with the parameterless constructor, or loaded from
        /// an archive with no CamItemRef entry, is placed untransformed.
        /// </summary>
        public OCgp_Trsf Transformation { get; protected set; } = new OCgp_Trsf();

        public CamItemRef()
        {

        }

        public CamItemRef(string refId, OCgp_Trsf transformation)
        {
            RefId = refId;
            Transformation = transformation;
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            DataDictionary d = new DataDictionary();
            TransformSerialize.SetTransform(d, nameof(Transformation), Transformation);
            d.AddValue(nameof(RefId), RefId);
            folder.StoreDataDictionary(nameof(CamItemRef), d);

        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            // When the entry is missing, RefId keeps its current value and Transformation stays as
            // it was.
            if (folder.FileExist(nameof(CamItemRef)))
            {
                DataDictionary d = folder.LoadDataDictionary(nameof(CamItemRef));
                Transformation = TransformSerialize.GetTransform(d, nameof(Transformation));
                RefId = d.GetString(nameof(RefId));
            }
        }

        public void Multiply(OCgp_Trsf tr)
        {
            // In gp_Trsf terms, Multiplied(tr) gives Transformation·tr, so tr is applied to points
            // first and the existing placement second.
            Transformation = Transformation.Multiplied(tr);
        }

        public void PostMultiply(OCgp_Trsf tr)
        {
            // tr·Transformation: the existing placement is applied first and tr on top of it,
            // which moves the item in world coordinates.
            Transformation = tr.Multiplied(Transformation);
        }

        public void Reset()
        {
            Transformation = new OCgp_Trsf();
        }

        public void Move(OCgp_Vec vec)
        {
            OCgp_Ax3 inAx3 = new OCgp_Ax3();
            OCgp_Ax3 anotherAx3 = inAx3.Transformed(Transformation);
            OCgp_Trsf shift = new OCgp_Trsf();
            shift.SetTranslation(vec);
            anotherAx3 = anotherAx3.Transformed(shift);

            // Updates the existing Transformation object in place. The result maps the default
            // frame onto the shifted frame, which amounts to the translation applied after the old
            // placement.
            Transformation.SetDisplacement(inAx3, anotherAx3);
        }

        public void Rotate(OCgp_Ax1 rotationAxis, double angleRad)
        {
            OCgp_Ax3 inAx3 = new OCgp_Ax3();
            OCgp_Ax3 anotherAx3 = inAx3.Transformed(Transformation);
            OCgp_Trsf shift = new OCgp_Trsf();
            shift.SetRotation(rotationAxis, angleRad);
            anotherAx3 = anotherAx3.Transformed(shift);
            // Rotation about a world axis applied after the current placement: for example, an
            // item already moved 10 along X and rotated by π about the Z axis through the origin
            // ends up at -10 on X.
            Transformation.SetDisplacement(inAx3, anotherAx3);
        }

    }
}
