/*
 * Builds a sphere of the given radius at a position, both as a geometric surface in Sphere and as
 * a B-rep shape that CreateAISObjects wraps for display.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public class ViewableSphere : AisObjectCreator
    {

        public ViewableSphere(OCgp_Pnt pos, double radius)
        {
            _color = OCColors.GetColor(OCQuantity_NameOfColor.Quantity_NOC_ROYALBLUE1);
            _transparency = 0.8;
            Radius = radius;
            Pos = pos;
            // Both forms are made at the origin and then moved by one translation from the origin
            // to Pos. For example, Pos (10,0,0) and radius 2 give a sphere centred at (10,0,0).
            OCgp_Ax3 axis = new OCgp_Ax3(OCgp.XOY());
            Sphere = new OCGeom_SphericalSurface(axis, Radius);
            OCBRepPrimAPI_MakeSphere spMake = new OCBRepPrimAPI_MakeSphere(Radius);
            _sphere = spMake.Shape();
            OCgp_Trsf sphereTrsf = new OCgp_Trsf();
            sphereTrsf.SetTranslation(OCgp.Origin(), Pos);
            Sphere.Transform(sphereTrsf);
            _sphere = _sphere.TransformShape(sphereTrsf);
        }

        public OCGeom_SphericalSurface Sphere { get; private set; }

        public OCgp_Pnt Pos { get; private set; }

        public double Radius { get; private set; }

        private OCTopoDS_Shape _sphere;

        public override BELTETRA.OCDotNet.OCAIS_InteractiveObject[] CreateAISObjects()
        {
            var interObj = new OCAIS_Shape(_sphere);
            interObj.SetSelectionMode(Selectable ? 0 : -1);
            return new OCAIS_InteractiveObject[] { interObj };
        }
    }
}
