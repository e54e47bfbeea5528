// Replaces the commercial WW.Cad DXF library (model part): the drawing model, its tables and colours.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Drawing;
using WW.Math;

namespace WW.Cad.Model
{
    public class DxfModel
    {
        static readonly List<string> shxDirectories = new List<string>();
        public DxfModel() { Layers.Add(new DxfLayer("0")); }
        public DxfLayerCollection Layers { get; } = new DxfLayerCollection();
        public DxfLineTypeCollection LineTypes { get; } = new DxfLineTypeCollection();
        public DxfVPortCollection VPorts { get; } = new DxfVPortCollection();
        internal DxfBlockCollection Blocks { get; } = new DxfBlockCollection();
        public DxfLayout ModelLayout { get; } = new DxfLayout();
        /// <summary>The model-space entities, the same collection as ModelLayout.Entities.</summary>
        public DxfEntityCollection Entities => ModelLayout.Entities;
        /// <summary>Text here is outlined with GDI fonts; the directories are only kept.</summary>
        public static void AddShxLookupDirectories(params string[] directories) { shxDirectories.AddRange(directories); }
    }

    public class DxfLayout
    {
        public DxfEntityCollection Entities { get; } = new DxfEntityCollection();
    }

    public class DxfEntityCollection : List<DxfEntity> { }

    public class DxfBlock
    {
        internal DxfBlock(string name) { Name = name; }
        internal string Name { get; }
        internal Point3D BasePoint { get; set; }
        public DxfEntityCollection Entities { get; } = new DxfEntityCollection();
        /// <summary>Moves the base point to the origin.</summary>
        public Matrix4D BaseTransformation => Matrix4D.Translation(-BasePoint.X, -BasePoint.Y, -BasePoint.Z);
    }

    public class DxfBlockCollection : KeyedCollection<string, DxfBlock>
    {
        public DxfBlockCollection() : base(StringComparer.OrdinalIgnoreCase) { }
        protected override string GetKeyForItem(DxfBlock item) => item.Name;
    }

    /// <summary>An AutoCAD colour index (1..255) or a true colour.</summary>
    public struct Color
    {
        internal short Index;
        internal int? Rgb;
        internal static Color FromIndex(short index) => new Color { Index = index };
        public static explicit operator Color(System.Drawing.Color c) => new Color { Rgb = c.ToArgb() & 0xFFFFFF };
    }

    /// <summary>An entity colour: by layer, by block, indexed or true colour.</summary>
    public class EntityColor
    {
        internal short Index = 256;
        internal int? Rgb;
        internal static EntityColor ByLayer => new EntityColor();
        internal bool IsByLayer => Rgb == null && Index == 256;
        internal bool IsByBlock => Rgb == null && Index == 0;
        public static EntityColor CreateFrom(Color color) => new EntityColor { Index = color.Index, Rgb = color.Rgb };
        public ArgbColor ToArgbColor(DxfIndexedColorSet colors) =>
            Rgb != null ? new ArgbColor(unchecked((int)0xFF000000) | Rgb.Value) : colors[Index];
    }

    /// <summary>The 256 AutoCAD colour indices as ARGB.</summary>
    public class DxfIndexedColorSet
    {
        readonly ArgbColor[] colors = new ArgbColor[257];
        public ArgbColor this[int index] => index >= 0 && index < colors.Length ? colors[index] : colors[7];

        public static DxfIndexedColorSet AcadClassicIndexedColors { get; } = new DxfIndexedColorSet();

        DxfIndexedColorSet()
        {
            int[] basic = { 0xFFFFFF, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };
            int[] grays = { 0x33, 0x50, 0x69, 0x82, 0xBE, 0xFF };
            double[] values = { 1, 0.65, 0.5, 0.3, 0.15 };
            for (int i = 0; i < 257; i++)
            {
                int rgb;
                if (i < 10 || i == 256) rgb = basic[i % 256 == 0 ? 7 : i];
                else if (i >= 250) rgb = grays[i - 250] * 0x010101;
                else
                {
                    // 24 hues 15° apart; even indices full colour, odd ones half saturated, darker
                    // towards the end of each ten.
                    double h = (i / 10 - 1) * 15 / 60.0, v = values[i % 10 / 2], s = i % 2 == 0 ? 1 : 0.5;
                    double f = h - System.Math.Floor(h), p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
                    double[] c = new[] { new[] { v, t, p }, new[] { q, v, p }, new[] { p, v, t }, new[] { p, q, v }, new[] { t, p, v }, new[] { v, p, q } }[(int)h % 6];
                    rgb = (int)(c[0] * 255) << 16 | (int)(c[1] * 255) << 8 | (int)(c[2] * 255);
                }
                colors[i] = new ArgbColor(unchecked((int)0xFF000000) | rgb);
            }
        }
    }

    public static class DxfUtil
    {
        /// <summary>
        /// The DXF arbitrary axis algorithm: the object coordinate system's X axis for a normal.
        /// </summary>
        public static Vector3D GetToWcsTransformXAxis(Vector3D zAxis)
        {
            var n = zAxis.Unit();
            var w = System.Math.Abs(n.X) < 1.0 / 64 && System.Math.Abs(n.Y) < 1.0 / 64 ? new Vector3D(0, 1, 0) : new Vector3D(0, 0, 1);
            return Vector3D.Cross(w, n).Unit();
        }

        public static Matrix4D GetToWCSTransform(Vector3D zAxis)
        {
            var n = zAxis.Unit();
            var x = GetToWcsTransformXAxis(n);
            return Matrix4D.FromAxes(x, Vector3D.Cross(n, x), n);
        }
    }
}

namespace WW.Cad.Base
{
    public enum ReferenceResolutionType { CloneMissing }

    /// <summary>
    /// Clones within one model share its layers, line types and blocks, so no reference is left
    /// to resolve.
    /// </summary>
    public class CloneContext
    {
        public CloneContext(Model.DxfModel source, Model.DxfModel target, ReferenceResolutionType type) { }
        public void ResolveReferences() { }
    }
}

namespace WW.Cad.Model.Tables
{
    public class DxfLayer
    {
        public DxfLayer(string name) { Name = name; }
        public string Name { get; }
        public Color Color { get; set; } = Color.FromIndex(7);
        public DxfLineType LineType { get; set; }
        public short LineWeight { get; set; } = -3;
        public bool Frozen { get; set; }
        /// <summary>False when the layer is off (a negative colour index in the file).</summary>
        public bool Enabled { get; set; } = true;
        /// <summary>Inside a block, layer 0 stands for the layer of the insert.</summary>
        public DxfLayer GetEffectiveLayer(DxfLayer insertLayer) => Name == "0" && insertLayer != null ? insertLayer : this;
    }

    public class DxfLineType
    {
        public DxfLineType(string name, params double[] pattern)
        {
            Name = name;
            Elements = new List<double>(pattern);
        }
        public string Name { get; }
        /// <summary>Dash lengths: positive drawn, negative gaps, 0 dots.</summary>
        public List<double> Elements { get; }
    }

    public class DxfVPort
    {
        internal DxfVPort(string name) { Name = name; }
        public string Name { get; }
        internal Point2D Center { get; set; }
        public Vector3D Direction { get; set; } = new Vector3D(0, 0, 1);
        internal Point3D Target { get; set; }
        internal double Height { get; set; } = 1;
        internal double TwistAngle { get; set; }

        /// <summary>
        /// World to view: looks along Direction at Target, centres the view centre and scales the
        /// view height to the target height.
        /// </summary>
        public Matrix4D GetTransform(Size2D targetSize)
        {
            double s = Height > 0 ? targetSize.Y / Height : 1;
            return Matrix4D.Scaling(s, s, s) * Matrix4D.Translation(-Center.X, -Center.Y, 0) * Matrix4D.RotateZ(-TwistAngle)
                * DxfUtil.GetToWCSTransform(Direction).Transpose() * Matrix4D.Translation(-Target.X, -Target.Y, -Target.Z);
        }
    }

    public class DxfLayerCollection : KeyedCollection<string, DxfLayer>
    {
        public DxfLayerCollection() : base(StringComparer.OrdinalIgnoreCase) { }
        protected override string GetKeyForItem(DxfLayer item) => item.Name;
    }

    public class DxfLineTypeCollection : KeyedCollection<string, DxfLineType>
    {
        public DxfLineTypeCollection() : base(StringComparer.OrdinalIgnoreCase) { }
        protected override string GetKeyForItem(DxfLineType item) => item.Name;
    }

    public class DxfVPortCollection : KeyedCollection<string, DxfVPort>
    {
        public DxfVPortCollection() : base(StringComparer.OrdinalIgnoreCase) { }
        protected override string GetKeyForItem(DxfVPort item) => item.Name;
        /// <summary>The "*Active" viewport, or null when the drawing has none.</summary>
        public DxfVPort GetActiveVPort() => Contains("*Active") ? this["*Active"] : null;
    }
}
