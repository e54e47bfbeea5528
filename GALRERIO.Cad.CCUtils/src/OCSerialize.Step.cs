using System.Collections.Generic;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public static partial class OCSerialize
    {
        /// <summary>
        /// Transfers the shape in the given mode and writes the STEP file; false when either step
        /// fails.
        /// </summary>
        public static bool ShapeToStepFile(OCTopoDS_Shape shape, string fileName, OCSTEPControl_StepModelType mode)
        {
            var writer = new OCSTEPControl_Writer();
            if (writer.Transfer(shape, mode) != OCIFSelect_ReturnStatus.IFSelect_RetDone)
            {
                return false;
            }
            return writer.Write(fileName) == OCIFSelect_ReturnStatus.IFSelect_RetDone;
        }

        /// <summary>
        /// Reads the file into an XCAF document with names and collects its shapes through
        /// AddShapes. False when the document cannot be read or holds no top-level shape, so the
        /// caller falls back to the plain reader.
        /// </summary>
        private static bool AddShapesFromOCAFModel(string filename, List<OCTopoDS_Shape> shapes, Dictionary<OCTopoDS_Shape, string> shapeNames)
        {
            var reader = new OCSTEPCAFControl_Reader();
            reader.SetNameMode(true);
            var doc = new OCTDocStd_Document(new OCTCollection_ExtendedString("storageformat"));
            if (!reader.Perform(filename, doc))
            {
                return false;
            }

            var shapeTool = OCXCAFDoc_DocumentTool.ShapeTool(doc.Main());
            var labels = new OCTDF_LabelSequence();
            shapeTool.GetShapes(labels);
            AddShapes(labels, shapes, shapeTool, shapeNames);
            return shapes.Count > 0;
        }
    }
}
