/*
 * Builds the leftover sheet face after nesting by cutting each placed part's outer wire out of the
 * bin face.
 */
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    public static class RestMaterialFaceMaker
    {
        /// <summary>
        /// Returns null without a PlateCamModel ancestor or when face building fails. References
        /// that match no plate are skipped. Each outer wire is moved by its placement
        /// transformation before being added as a hole. The result is shifted by the nesting
        /// origin.
        /// </summary>
        public static OCTopoDS_Face MakeRestFace(PlateCamNesting nesting)
        {
            PlateCamModel model = nesting.AncestorOfType<PlateCamModel>();
            if (model == null)
                return null;

            OCBRepBuilderAPI_MakeFace mkFace = new OCBRepBuilderAPI_MakeFace(nesting.BinFace);
            foreach (CamItemRef camItemRef in nesting.Children)
            {
                PlateCamItem camItem = model.Plates.GetFirstById(camItemRef.RefId);
                if (camItem != null)
                {
                    OCTopoDS_Wire wire = camItem.GetSortedWires().First();
                    wire = wire.Transformed(camItemRef.Transformation);
                    mkFace.Add(wire);
                }
            }
            if (mkFace.IsDone() == false)
                return null;

            return mkFace.Face().Translated(nesting.Origin.To3D().ToVec());
        }
    }
}
