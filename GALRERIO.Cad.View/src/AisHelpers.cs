using System;
using System.Drawing;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.View
{
    public static class AisHelpers
    {
        private static readonly Random random = new Random();

        /// <summary>A matt material: shapes shaded with it show no highlights.</summary>
        public static OCGraphic3d_MaterialAspect NonReflectMaterial()
        {
            return CreateNonReflectMaterial(-1);
        }

        /// <summary>The non-reflecting material with the transparency; a negative transparency keeps it opaque.</summary>
        public static OCGraphic3d_MaterialAspect CreateNonReflectMaterial(double transparency)
        {
            var material = new OCGraphic3d_MaterialAspect(OCGraphic3d_NameOfMaterial.Graphic3d_NOM_MATT);
            if (transparency >= 0)
                material.SetTransparency(transparency);
            return material;
        }

        public static Color GetRandomColor()
        {
            lock (random)
                return Color.FromArgb(random.Next(256), random.Next(256), random.Next(256));
        }

        /// <summary>The axis drawn as an edge of the length from its location along its direction.</summary>
        public static OCAIS_Shape CreateAisAxis(OCgp_Ax1 axis, double length, Color color)
        {
            var start = axis.Location();
            var end = start.Translated(new OCgp_Vec(axis.Direction()).Multiplied(length));
            var ais = new OCAIS_Shape(new OCBRepBuilderAPI_MakeEdge(start, end).Edge());
            ais.SetColor(OCColors.ToOCCColor(color));
            ais.SetWidth(2);
            return ais;
        }
    }
}
