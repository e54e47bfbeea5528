/*
 * Writes OpenCASCADE shapes to STEP files through OCSerialize. Export merges the shapes into one
 * compound in a single file. The ExportInSeperateFiles overloads write one file per item, tube or
 * plate, named after it, into a given directory. The static helpers create a throwaway exporter
 * and call Export, and every method reports the outcome as a bool.
 */
namespace GALRERIO.Cad.CoreLib.Step
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using GALRERIO.Cad.CoreLib.Plates;
    using System.Collections.Generic;
    using System.IO;

    public class StepExporter
    {
        public static bool ExportToStepFile(string filename, IEnumerable<OCTopoDS_Shape> shapes)
        {
            StepExporter exporter = new StepExporter();
            return exporter.Export(filename, shapes);
        }

        public static bool ExportToStepFile(string filename, OCTopoDS_Shape shape)
        {
            StepExporter exporter = new StepExporter();
            List<OCTopoDS_Shape> shapes = new List<OCTopoDS_Shape>();
            shapes.Add(shape);
            return exporter.Export(filename, shapes);
        }

        public bool Export(string filename, IEnumerable<OCTopoDS_Shape> shapes)
        {
            OCTopoDS_Compound cmpd = new OCTopoDS_Compound();
            OCBRep_Builder bb = new OCBRep_Builder();
            bb.MakeCompound(cmpd);
            int i = 0;
            foreach (OCTopoDS_Shape shape in shapes)
            {
                // Null shapes and shapes with null topology are skipped; i counts how many were
                // actually added.
                if ((shape != null) && !shape.IsNull())
                {
                    bb.Add(cmpd, shape);
                    i++;
                }
            }
            // With no usable shape, && skips the write and false is returned.
            return ((i > 0) && OCSerialize.ShapeToStepFile(cmpd, filename, OCSTEPControl_StepModelType.STEPControl_AsIs));
        }

        public bool ExportInSeperateFiles(string directory, IEnumerable<ShapeItem> items)
        {
            bool success = true;
            if (items != null)
            {
                foreach (ShapeItem item in items)
                {
                    // The file name is the item name plus ".STP" inside the directory, so items
                    // that share a name map to the same path.
                    string file = Path.Combine(directory, item.Name + ".STP");
                    // A failed write records the failure, but the loop continues and the remaining
                    // items are still written.
                    if (!OCSerialize.ShapeToStepFile(item.Shape, file, OCSTEPControl_StepModelType.STEPControl_AsIs))
                    {
                        success = false;
                    }
                }
            }
            return success;
        }

        public bool ExportInSeperateFiles(string directory, IEnumerable<Tube> tubes, IEnumerable<Plate> plates)
        {
            bool success = true;
            bool platesSuccess = true;
            if (tubes != null)
            {
                foreach (Tube tube in tubes)
                {
                    string file = Path.Combine(directory, tube.Name + ".STP");
                    // Tubes are exported using MostCompleteShape, while plates below use Shape.
                    if (!OCSerialize.ShapeToStepFile(tube.MostCompleteShape, file, OCSTEPControl_StepModelType.STEPControl_AsIs))
                    {
                        success = false;
                    }
                }
            }
            if (plates != null)
            {
                foreach (Plate plate in plates)
                {
                    string file = Path.Combine(directory, plate.Name + ".STP");
                    if (!OCSerialize.ShapeToStepFile(plate.Shape, file, OCSTEPControl_StepModelType.STEPControl_AsIs))
                    {
                        platesSuccess = false;
                    }
                }
            }
            // True only when every tube write and every plate write succeeded; a null collection
            // counts as success.
            return (success && platesSuccess);
        }
    }
}
