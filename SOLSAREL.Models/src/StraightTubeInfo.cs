/*
 * Bundles a tube part with the straight-tube data, shape and marker wires derived from it. The
 * typed accessors give `Orginal` as a bent tube or as a straight part.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;

namespace SOLSAREL.Models
{
    public class StraightTubeInfo
    {
        public StraightTubeInfo(FETubeBase orginal, TubeData tubeData,OCTopoDS_Shape shape, OCTopoDS_Shape wiresOnTube)
        {
            Orginal = orginal;
            TubeData = tubeData;
            Shape = shape;            
            WiresMarkers = wiresOnTube;
        }


        public FETubeBase Orginal { get; }
        /// <summary>
        /// Null unless `Orginal` is an `FEBendedTube`. `OrginalPart` likewise is null unless it is
        /// an `FETubeStraightPart`.
        /// </summary>
        public FEBendedTube OrginalBentTube => Orginal as FEBendedTube;
        public FETubeStraightPart OrginalPart => Orginal as FETubeStraightPart;

        public TubeData TubeData { get;  }
        public OCTopoDS_Shape Shape { get; }      
        public OCTopoDS_Shape WiresMarkers { get; }

    }
}
