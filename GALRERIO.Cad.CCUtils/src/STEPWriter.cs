/*
 * Builds an XCAF document from a tree of StepItem objects, one label per item with its name, color
 * and children attached recursively. Each static Write call creates a fresh writer and passes the
 * items to WriteStepfile, so the document and tool fields are never shared between calls.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public partial class STEPWriter
    {
        public static bool Write(IEnumerable<StepItem> items, string filename)
        {
            var writer = new STEPWriter();
            return writer.WriteStepfile(items, filename);
        }

        /// <summary>
        /// Wraps the single item in a one-element array and reuses the sequence overload.
        /// </summary>
        public static bool Write(StepItem item, string filename)
        {
            return Write(new StepItem[] { item }, filename);
        }

        private void AddItem(StepItem stepItem)
        {
            var label = _shapeTool.AddShape(stepItem.Shape, true, true);
            SetShapeLabel(label, stepItem);
        }

        /// <summary>
        /// A null or IsNull label ends the call quietly, so a sub-shape that could not be added
        /// drops its whole subtree.
        /// </summary>
        private void SetShapeLabel(OCTDF_Label shapeLabel, StepItem stepItem)
        {
            if (shapeLabel == null || shapeLabel.IsNull())
            {
                return;
            }

            OCXCAFDoc_ShapeMapTool.Set(shapeLabel)
                .SetShape(stepItem.Shape);
            if (stepItem.HasName)
            {
                OCTDataStd_Name.Set(shapeLabel, new OCTCollection_ExtendedString(stepItem.Name));
            }

            if (stepItem.HasColor)
            {
                _colorTool.SetColor(shapeLabel, stepItem.Color.Value.ToOCCColor(), stepItem.ColorType);
                _colorTool.AddColor(stepItem.Color.Value.ToOCCColor());
            }

            if (stepItem.HasSubItems)
            {
                foreach (var subitem in stepItem.SubItems)
                {
                    var subLabel = _shapeTool.AddSubShape(shapeLabel, subitem.Shape);
                    SetShapeLabel(subLabel, subitem);
                }
            }
        }

        private OCTDocStd_Document _document;
        private OCTDF_Label _mainLabel;
        private OCXCAFDoc_ShapeTool _shapeTool;
        private OCXCAFDoc_ColorTool _colorTool;
    }
}
