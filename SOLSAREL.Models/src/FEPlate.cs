/*
 * Plate item named "Plate" by default; the shape constructor chains to the default one before
 * assigning the shape.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.DxfLib;
using SOLSAREL.AppFrameWork;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class FEPlate : FEItem
    {
        public FEPlate() : base()
        {
            Name = "Plate";
        }

        public FEPlate(OCTopoDS_Shape shape) : this()
        {
            this.Shape = shape;
        }
    }
}
