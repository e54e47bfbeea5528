/*
 * Model items for a tube built from bent parts: a collection with a translated display name, and
 * an item holding a 2D profile and its list of detected tube parts.
 */
using System.Collections.Generic;
using GALRERIO.Cad.Translator;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib.Import;

using CCGeom = BELTETRA.OCDotNet;



namespace GALRERIO.Cad.CoreLib
{
    public class CompositeBendedTubeCollection : TypedModelItemCollection<CompositeBendedTube>
    {
        public CompositeBendedTubeCollection(ModelItem owner) : base(owner)
        {
            Name = TR.Translate("Bended Tubes");
        }
    }

    public class CompositeBendedTube : ShapeItem
    {
        public Profile2D Profile;

        public List<BendedTubeDetection.TubePart> Parts = null;

        public CompositeBendedTube()
        {
            Name = "BendedTube";
        }

    }
}
