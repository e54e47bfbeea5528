/*
 * Loads named resource shapes and adds them to a visual node. The motor case is first moved along
 * the tube direction by the nest tube's displacement. It then gets an image texture on one of its
 * faces. The chuck shape is added as loaded, in a colour the caller passes.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;
using System.Drawing;
using System.Linq;

namespace SOLSAREL.Model.UI
{
	public static class ChuckShapeVisualiser
	{
		public static void ShowMotorShape(VisualNode visuals, TubeCamNestTube nestTube)
		{
			var shape = ShapeFromResource.LoadShape("motor_case");
			var d = nestTube.GetDisplacement();
			// The translation is built only for a non-zero displacement, so a tube at rest shows
			// the motor case where the resource places it.
			if (!d.IsZero())
			{
				var vec = TubeCamNestTube.TubeDirection.ToVec(d);
				var t = new OCgp_Trsf();
				t.SetTranslation(vec);
				shape = shape?.Transformed(t);
			}
			visuals.AddShape(shape, Color.Red);
			// The texture goes on the third face returned by Faces() (index 2), and the image is
			// rotated 90° and flipped on X before mapping.
			AddTexture(shape.Faces().ElementAt(2), "RC6.JPG", visuals,RotateFlipType.Rotate90FlipX);
		}

		/// <summary>
		/// Reads the image file from the resource folder and applies the requested rotate/flip. It
		/// converts the image to a pixmap and wraps the face in a textured AIS shape with a white
		/// material. Texture modulation is turned off, so the image's own colours are shown.
		/// </summary>
		private static void AddTexture(OCTopoDS_Shape shape ,string textureName, VisualNode visuals, RotateFlipType flipType = RotateFlipType.RotateNoneFlipNone)
		{
			var bitmap = new System.Drawing.Bitmap(Image.FromFile(ShapeFromResource.GetFullFilePath(textureName)));
			bitmap.RotateFlip(flipType);
			var pixmap = bitmap.ToPixmap();
			var tshape = new OCAIS_TexturedShape(shape);
			var ma = new OCGraphic3d_MaterialAspect();
			ma.SetColor(Color.White.ToOCCColor());
			tshape.SetMaterial(ma);

			tshape.SetTextureMapOn();
			tshape.SetTexturePixMap(pixmap);
			tshape.SetDisplayMode(3);
			tshape.DisableTextureModulate();
			visuals.AddAisShape(tshape);

		}
		public static void ShowChuckShape(VisualNode visuals, TubeCamNestTube nestTube, Color color)
		{
			var shape = ShapeFromResource.LoadShape("chuck");

			visuals.AddShape(shape, color);
		}
	}




}
