/*
 * Shows a coordinate system as three arrows from the Ax3 origin along its X, Y and main
 * directions, colored red, green and blue and sharing one silver material. CreateAISObjects joins
 * the interactive objects of the three arrows in that order.
 */
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    public class AxisArrows : AisObjectCreator
    {
        /// <summary>
        /// Represents an aix by 3 arrows. they are XDirection (red), YDirection (green),ZDirection (blue),
        /// </summary>
        DirectionArrow[] _arrows;

        public AxisArrows(OCgp_Ax3 ax3, double lenght)
        {
            _arrows = new DirectionArrow[3];
            _arrows[0] = new DirectionArrow(ax3.Location(), ax3.XDirection(), lenght);
            _arrows[1] = new DirectionArrow(ax3.Location(), ax3.YDirection(), lenght);
            _arrows[2] = new DirectionArrow(ax3.Location(), ax3.Direction(), lenght);

            _arrows[0].Color = System.Drawing.Color.Red;
            _arrows[1].Color = System.Drawing.Color.Green;
            _arrows[2].Color = System.Drawing.Color.Blue;

            // All three arrows get the same static material object, so a change to it reaches
            // every AxisArrows.
            _arrows[0].MaterialAspect = MaterialAspectAxis3;
            _arrows[1].MaterialAspect = MaterialAspectAxis3;
            _arrows[2].MaterialAspect = MaterialAspectAxis3;
        }
        public override BELTETRA.OCDotNet.OCAIS_InteractiveObject[] CreateAISObjects()
        {
            List<OCAIS_InteractiveObject> ais = new List<OCAIS_InteractiveObject>();

            foreach (var ar in _arrows)
            {

                foreach (var a in ar.CreateAISObjects())
                {
                    ais.Add(a);
                }
            }

            return ais.ToArray();


        }

        /// <summary>
        /// One shared, public and writable instance for the whole type, created when the type is
        /// first used.
        /// </summary>
        public static OCGraphic3d_MaterialAspect MaterialAspectAxis3 = new OCGraphic3d_MaterialAspect(OCGraphic3d_NameOfMaterial.Graphic3d_NOM_SILVER);

    }
}
