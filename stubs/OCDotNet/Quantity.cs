// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: colours (Quantity_Color), kept as RGB
// components in 0..1.
namespace BELTETRA.OCDotNet
{
    public enum OCQuantity_TypeOfColor { Quantity_TOC_RGB }
    public enum OCQuantity_NameOfColor { Quantity_NOC_BLACK, Quantity_NOC_ROYALBLUE1 }

    public partial class OCQuantity_Color
    {
        private double r, g, b;
        /// <summary>
        /// A colour made with no arguments is black here, unlike Open CASCADE, where it is yellow.
        /// </summary>
        public OCQuantity_Color() { }
        public OCQuantity_Color(double red, double green, double blue, OCQuantity_TypeOfColor type) { r = red; g = green; b = blue; }
        public OCQuantity_Color(OCQuantity_NameOfColor name)
        {
            if (name == OCQuantity_NameOfColor.Quantity_NOC_ROYALBLUE1) { r = 72 / 255.0; g = 118 / 255.0; b = 1; }
        }
        public double Red() => r;
        public double Green() => g;
        public double Blue() => b;
        public void Values(ref double red, ref double green, ref double blue, OCQuantity_TypeOfColor type) { red = r; green = g; blue = b; }
    }
}
