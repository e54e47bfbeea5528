/*
 * CAM trajectory for one nested tube. It narrows the base Nesting and Model to the tube types, and
 * builds TubeData from the shared axis, the nest tube's length and the given profile. The typed
 * properties return null when the base objects are of other types.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Utils;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class TubeCamTraject : CamTraject
    {
        public TubeCamNestTube NestTube
        {
            get
            {
                return Nesting as TubeCamNestTube;
            }
        }

        public TubeCamModel TubeCamModel
        {
            get
            {
                return Model as TubeCamModel;
            }
        }


        public TubeData Tube
        {
            get;
        }
        public ProfileInfo ProfileInfo { get; }

        public TubeCamTraject(TubeCamModel model, TubeCamNestTube nestTube, Profile2D profile) : base(model, nestTube)
        {
            ProfileInfo = model.Profile;
            Tube = new TubeData(TubeCamNestTube.Axis, nestTube.Length, profile);

        }

    }
}
