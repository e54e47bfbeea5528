// Part of the BELTETRA.OCDotNet stand-in: the presentations the CAD core (027 CoreLib) makes
// (length and angle dimensions, text, dimension and arrow aspects, grid aspects). They keep what
// they are given; nothing is drawn.
namespace BELTETRA.OCDotNet
{
    public enum OCAspect_GridType { Aspect_GT_Rectangular, Aspect_GT_Circular }
    public enum OCAspect_GridDrawMode { Aspect_GDM_Lines, Aspect_GDM_Points, Aspect_GDM_None }
    public enum OCAIS_DisplaySpecialSymbol { AIS_DSS_No, AIS_DSS_Before, AIS_DSS_After }

    public partial class OCAIS_LengthDimension : OCAIS_InteractiveObject
    {
        internal OCTopoDS_Edge edge;
        internal OCgp_Pln plane;
        internal OCPrs3d_DimensionAspect aspect = new OCPrs3d_DimensionAspect();
        internal double customValue = double.NaN, flyout;
        internal OCAIS_DisplaySpecialSymbol specialSymbol;
        internal OCTCollection_AsciiString displayUnits;
        /// <summary>
        /// Only stores the edge and plane, unlike the real length dimension, which measures the
        /// edge in that plane and builds a presentation; here no value is computed and nothing is
        /// drawn.
        /// </summary>
        public OCAIS_LengthDimension(OCTopoDS_Edge e, OCgp_Pln p) { edge = e; plane = p; }
        public OCPrs3d_DimensionAspect DimensionAspect() => aspect;
        public void SetDimensionAspect(OCPrs3d_DimensionAspect a) => aspect = a;
        public void SetCustomValue(double v) => customValue = v;
        public void SetDisplaySpecialSymbol(OCAIS_DisplaySpecialSymbol s) => specialSymbol = s;
        public void SetDisplayUnits(OCTCollection_AsciiString units) => displayUnits = units;
        public void SetFlyout(double f) => flyout = f;
    }

    public partial class OCAIS_AngleDimension : OCAIS_InteractiveObject { }

    public partial class OCPrs3d_TextAspect
    {
        internal OCQuantity_Color color;
        internal double height;
        public void SetColor(OCQuantity_NameOfColor name) => color = new OCQuantity_Color(name);
        public void SetHeight(double h) => height = h;
    }

    public partial class OCPrs3d_ArrowAspect
    {
        internal double length;
        public void SetLength(double l) => length = l;
    }

    public partial class OCPrs3d_DimensionAspect
    {
        internal bool arrows3d, text3d, textShaded, unitsDisplayed = true;
        internal OCQuantity_Color color;
        internal OCTCollection_AsciiString format;
        internal OCPrs3d_TextAspect textAspect = new OCPrs3d_TextAspect();
        internal OCPrs3d_ArrowAspect arrowAspect = new OCPrs3d_ArrowAspect();
        public void MakeArrows3d(bool b) => arrows3d = b;
        public void MakeText3d(bool b) => text3d = b;
        public void MakeTextShaded(bool b) => textShaded = b;
        public void MakeUnitsDisplayed(bool b) => unitsDisplayed = b;
        public void SetCommonColor(OCQuantity_Color c) => color = c;
        public void SetValueStringFormat(OCTCollection_AsciiString f) => format = f;
        public OCPrs3d_TextAspect TextAspect() => textAspect;
        public OCPrs3d_ArrowAspect ArrowAspect() => arrowAspect;
    }
}
