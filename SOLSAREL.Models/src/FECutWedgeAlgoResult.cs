/*
 * Holds the outcome of a wedge cut: the new straight tube, its as-built shape and the original
 * parts. The constructor snapshots orginalParts with ToList.
 */
using BELTETRA.OCDotNet;

using System.Collections.Generic;
using System.Linq;
using GALRERIO.Cad.CCUtils;

namespace SOLSAREL.Models
{
    public sealed class FECutWedgeAlgoResult
    {
        internal FECutWedgeAlgoResult(IEnumerable<FETubeStraightPart> orginalParts, FETubeStraightPart newTube, OCTopoDS_Shape asBuildShape)
        {
            this.OrginalParts = orginalParts.ToList();
            this.NewTube = newTube;
            this.AsBuildShape = asBuildShape;
        }

        public FETubeStraightPart NewTube { get; }
        public OCTopoDS_Shape AsBuildShape { get; }
        public IEnumerable<FETubeStraightPart> OrginalParts { get; }
    }
}
