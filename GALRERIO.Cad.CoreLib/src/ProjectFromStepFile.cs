/*
 * Turns a STEP file into a Project. OCSerialize reads the file into a shape and a name map, which
 * are wrapped in one GeometryData and classified by FeatureMaker into bent tubes, plates, tubes
 * and remaining geometries. Every item left in the default group is assigned a group that the
 * project's ItemGroups finds or creates for its shape, and the four lists are then added to the
 * project.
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
    public static class ProjectFromStepFile
    {
        /// <summary>   
        /// Returnerar ett Project från den givna filen
        /// </summary>
        /// <param name="stepFileName"></param>
        public static Project MakeProject(string stepFileName)
        {
            // Fails early with an Exception carrying the path when the file is missing, so nothing
            // is parsed or created.
            if (!File.Exists(stepFileName))
                throw (new Exception("File does not exist: " + stepFileName));

            List<Plates.Plate> plates;
            List<Tube> tubes;
            List<GeometryData> geometries;
            List<CompositeBendedTube> bendedTubes;
            ItemsFromStepFile(stepFileName, out plates, out tubes, out geometries, out bendedTubes);

            Project prj = new Project();
            prj.FileName = Path.GetFileName(stepFileName);
            prj.FullPathImportFileName = stepFileName;

            // Groups are set first so that each item already carries its final GroupId when the
            // Add calls take it in.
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
            // Only default-group items are regrouped; any other GroupId is left untouched.
            if (ItemGroups.IsDefaultGroup(i.GroupId))
            {
                i.GroupId = p.ItemGroups.GetOrCreateGroupByShapeItem(i).Id;
            }
        }

        /// <summary>
        /// Collects the items found in the given step-file
        /// </summary>
        private static void ItemsFromStepFile(string stepFileName, 
            out List<Plates.Plate> plates, out List<Tube> tubes, out List<GeometryData> geometries, out List<CompositeBendedTube> bendedTubes)
        {
            // The tuple holds the read shape in Item1 and the sub-shape names in Item2;
            // FeatureMaker receives them as a one-element GeometryData array.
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
            // The file name without extension becomes Name, the name with extension
            // ImportFileName, and the full path FullPathImportFileName.
            return new GeometryData { Shape = shape, shapeNames = shapeNames, Name = Path.GetFileNameWithoutExtension(filePath), ImportFileName = Path.GetFileName(filePath), FullPathImportFileName = filePath };
        }


    }
}
