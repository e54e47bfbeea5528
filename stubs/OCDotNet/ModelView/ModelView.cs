// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper, members the model views (018 SOLSAREL.Utils)
// call: an axis placement transformed in place is real gp math; a textured shape and polygon
// offsets are rendering and are only held (nothing is drawn).
namespace BELTETRA.OCDotNet
{
    public partial class OCgp_Ax2
    {
        public void Transform(OCgp_Trsf t)
        {
            var a = Transformed(t);
            loc = a.loc; z = a.z; x = a.x; y = a.y;
        }
    }

    public partial class OCGraphic3d_MaterialAspect
    {
        internal OCQuantity_Color color;
        public OCGraphic3d_MaterialAspect() : this(OCGraphic3d_NameOfMaterial.Graphic3d_NOM_DEFAULT) { }
        public void SetColor(OCQuantity_Color color) { this.color = color; }
    }

    public partial class OCAIS_InteractiveObject
    {
        internal int displayMode;
        public void SetDisplayMode(int mode) { displayMode = mode; }
    }

    public partial class OCAIS_Shape
    {
        internal int polygonOffsetMode;
        internal float polygonOffsetFactor, polygonOffsetUnits;
        public void SetPolygonOffsets(int mode, float factor = 1, float units = 0)
        {
            polygonOffsetMode = mode; polygonOffsetFactor = factor; polygonOffsetUnits = units;
        }
    }

    /// <summary>A shape shown with a picture on its faces; the picture is only held.</summary>
    public partial class OCAIS_TexturedShape : OCAIS_Shape
    {
        internal bool textureMapOn, textureModulate = true;
        internal OCImage_PixMap texture;
        public OCAIS_TexturedShape(OCTopoDS_Shape shape) : base(shape) { }
        public void SetTextureMapOn() { textureMapOn = true; }
        public void SetTexturePixMap(OCImage_PixMap pixmap) { texture = pixmap; }
        public void DisableTextureModulate() { textureModulate = false; }
    }
}
