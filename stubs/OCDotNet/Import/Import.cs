// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper, members the import view (032) and the bend
// view (023) call: an axis placement rotated or moved in place is real gp math; the selection mode
// number of a shape type is the kernel's; surface/surface intersection needs the kernel and finds
// nothing; shading aspects and angle dimensions only hold what they are given (nothing is drawn).
namespace BELTETRA.OCDotNet
{
    public partial class OCgp_Ax2
    {
        public OCgp_Ax2 Rotated(OCgp_Ax1 axis, double angle)
        {
            var t = new OCgp_Trsf();
            t.SetRotation(axis, angle);
            return Transformed(t);
        }

        public void Translate(OCgp_Vec v) => loc = loc.Translated(v);
    }

    public partial class OCAIS_Shape
    {
        /// <summary>The selection mode that picks sub-shapes of the given type (0 picks the whole shape).</summary>
        public static int SelectionMode(OCTopAbs_ShapeEnum type)
        {
            switch (type)
            {
                case OCTopAbs_ShapeEnum.TopAbs_VERTEX: return 1;
                case OCTopAbs_ShapeEnum.TopAbs_EDGE: return 2;
                case OCTopAbs_ShapeEnum.TopAbs_WIRE: return 3;
                case OCTopAbs_ShapeEnum.TopAbs_FACE: return 4;
                case OCTopAbs_ShapeEnum.TopAbs_SHELL: return 5;
                case OCTopAbs_ShapeEnum.TopAbs_SOLID: return 6;
                case OCTopAbs_ShapeEnum.TopAbs_COMPSOLID: return 7;
                case OCTopAbs_ShapeEnum.TopAbs_COMPOUND: return 8;
                default: return 0;
            }
        }
    }

    public partial class OCPrs3d_ShadingAspect
    {
        internal OCQuantity_Color color;
        internal double transparency;
        public void SetColor(OCQuantity_Color c) => color = c;
        public void SetTransparency(double value) => transparency = value;
    }

    public partial class OCPrs3d_Drawer
    {
        internal OCPrs3d_ShadingAspect shadingAspect;
        public void SetShadingAspect(OCPrs3d_ShadingAspect aspect) => shadingAspect = aspect;
    }

    /// <summary>Intersection of two surfaces: done, with no lines found.</summary>
    public partial class OCGeomAPI_IntSS
    {
        public OCGeomAPI_IntSS(OCGeom_Surface s1, OCGeom_Surface s2, double tolerance) { }
        public bool IsDone() => true;
        public int NbLines() => 0;
        public OCGeom_Curve Line(int index) => null;
    }

    public partial class OCAIS_AngleDimension
    {
        internal OCgp_Pnt p1, center, p2;
        internal OCPrs3d_DimensionAspect aspect = new OCPrs3d_DimensionAspect();
        internal double flyout;
        internal OCAIS_DisplaySpecialSymbol specialSymbol;
        internal OCTCollection_AsciiString displayUnits;
        public OCAIS_AngleDimension(OCgp_Pnt first, OCgp_Pnt center, OCgp_Pnt second) { p1 = first; this.center = center; p2 = second; }
        public void SetFlyout(double f) => flyout = f;
        public void SetDimensionAspect(OCPrs3d_DimensionAspect a) => aspect = a;
        public void SetDisplaySpecialSymbol(OCAIS_DisplaySpecialSymbol s) => specialSymbol = s;
        public void SetDisplayUnits(OCTCollection_AsciiString units) => displayUnits = units;
    }
}
