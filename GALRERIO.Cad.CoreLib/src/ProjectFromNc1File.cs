/*
 * Builds a Project from a file on disk. The file is read by the STEP reader into one shape plus a
 * name map, wrapped in a single GeometryData, and split by FeatureMaker into bent tubes, plates,
 * tubes and leftover geometries. Each item still in the default group then gets a group found or
 * created from its shape by the project's ItemGroups, and only after that are the four lists added
 * to the project.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Groups;
using WindMill.StructStorage;
using GALRERIO.Cad.CoreLib.Import;
using System;
using System.Collections.Generic;
using System.IO;

namespace GALRERIO.Cad.CoreLib
{
    public static class ProjectFromNc1File
    {
        /// <summary>   
        /// Returnerar ett Project från den givna filen
        /// </summary>
        /// <param name="nc1FileName"></param>
        public static Project MakeProject(string nc1FileName)
        {
            // A missing file fails with a plain Exception naming the path, before any reading
            // starts.
            if (!File.Exists(nc1FileName))
                throw (new Exception("File does not exist: " + nc1FileName));

            List<Plates.Plate> plates;
            List<Tube> tubes;
            List<GeometryData> geometries;
            List<CompositeBendedTube> bendedTubes;
            ItemsFromNc1File(nc1FileName, out plates, out tubes, out geometries, out bendedTubes);

            Project prj = new Project();
            prj.FileName = Path.GetFileName(nc1FileName);
            prj.FullPathImportFileName = nc1FileName;

            // Grouping runs before the Add calls, so items enter the project with their final
            // GroupId; the lists pass as ShapeItem sequences because each item type derives from
            // ShapeItem.
            SetGroups(tubes, prj);
            SetGroups(plates, prj);
            SetGroups(geometries, prj);
            SetGroups(bendedTubes, prj);

            prj.AddTubes(tubes);
            prj.AddPlates(plates);
            prj.AddGeomtries(geometries);
            prj.AddBendedTubes(bendedTubes);

            return prj;
        }

        private static void SetGroups(IEnumerable<ShapeItem> items, Project p)
        {
            foreach (ShapeItem i in items)
            {
                SetGroup(i, p);
            }
        }
        private static void SetGroup(ShapeItem i, Project p)
        {
            // Items that already have a non-default group keep it.
            if (ItemGroups.IsDefaultGroup(i.GroupId))
            {
                i.GroupId = p.ItemGroups.GetOrCreateGroupByShapeItem(i).Id;
            }
        }

        /// <summary>
        /// Collects the items found in the given step-file
        /// </summary>
        private static void ItemsFromNc1File(string stepFileName,
            out List<Plates.Plate> plates, out List<Tube> tubes, out List<GeometryData> geometries, out List<CompositeBendedTube> bendedTubes)
        {
            // Item1 is the read shape and Item2 maps sub-shapes to names; both go into one
            // GeometryData, so FeatureMaker treats the whole file as a single input.
            var i = OCSerialize.ShapeFromStepFile(stepFileName);
            var d = MakeGeometryData(i.Item1, i.Item2, stepFileName);
            FeatureMaker vc = new FeatureMaker();
            vc.FillCandidates(new GeometryData[] { d });
            bendedTubes = vc.Candidates.CollectBendedTubes();
            plates = vc.Candidates.CollectPlates();
            tubes = vc.Candidates.CollectTubes();
            geometries = vc.Candidates.CollectGeometries();

        }
        /// <summary>
        /// Creates a GeometryData object from the shapes of the step file
        /// </summary>
        private static GeometryData MakeGeometryData(OCTopoDS_Shape shape, Dictionary<OCTopoDS_Shape, string> shapeNames, string filePath)
        {
            // Name drops the extension, ImportFileName drops the folder, and
            // FullPathImportFileName keeps the path as given.
            return new GeometryData { Shape = shape, shapeNames = shapeNames, Name = Path.GetFileNameWithoutExtension(filePath), ImportFileName = Path.GetFileName(filePath), FullPathImportFileName = filePath };
        }


    }
}
