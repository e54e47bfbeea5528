using System.Collections.Generic;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    /// <summary>
    /// The document side of STEPWriter: a new XCAF document per writer, its shape and colour
    /// tools, and the STEP file written from it with names and colours.
    /// </summary>
    public partial class STEPWriter
    {
        public STEPWriter()
        {
            _document = new OCTDocStd_Document(new OCTCollection_ExtendedString("storageformat"));
            _mainLabel = _document.Main();
            _shapeTool = OCXCAFDoc_DocumentTool.ShapeTool(_mainLabel);
            _colorTool = OCXCAFDoc_DocumentTool.ColorTool(_mainLabel);
        }

        public bool WriteStepfile(IEnumerable<StepItem> items, string filename)
        {
            foreach (var item in items)
            {
                AddItem(item);
            }

            var writer = new OCSTEPCAFControl_Writer();
            writer.SetNameMode(true);
            writer.SetColorMode(true);
            return writer.Perform(_document, filename);
        }
    }
}
