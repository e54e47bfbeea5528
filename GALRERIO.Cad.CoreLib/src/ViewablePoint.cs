/*
 * Displays a single point as a vertex shape, with the base color defaulting to royal blue.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public class ViewablePoint : AisObjectCreator
    {
        public ViewablePoint(OCgp_Pnt pos)
        {
            _color = OCColors.GetColor(OCQuantity_NameOfColor.Quantity_NOC_ROYALBLUE1);
            Pos = pos;
        }

        public OCgp_Pnt Pos { get; private set; }


        public override BELTETRA.OCDotNet.OCAIS_InteractiveObject[] CreateAISObjects()
        {
            // A new vertex is built from Pos on every call, so each call returns a fresh display
            // object.
            var interObj = new OCAIS_Shape(new OCBRepBuilderAPI_MakeVertex(Pos).Vertex());
            interObj.Attributes().SetPointAspect(PointAspect);
            interObj.SetSelectionMode(Selectable ? 0 : -1);
            return new OCAIS_InteractiveObject[] { interObj };
        }
    }
}
