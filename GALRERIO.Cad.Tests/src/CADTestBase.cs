/*
 * Base class for MSTest CAD tests. It offers static factories for points, vectors, directions and
 * planes along the coordinate axes, and assertions that compare coordinates within a tolerance.
 * Debug-view helpers turn projects and shapes into DebugShapes trees. Loaders turn STEP files or
 * byte arrays into shapes, projects, import models and tubes. InitCadTests must run before the
 * path-based loaders, because it sets the static test-file folders, the culture and the stored
 * TestContext, and initializes DebugView and KFactorTables. Byte-array STEP loaders write the
 * bytes to a temporary file, parse that file, then delete it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Groups;
using GALRERIO.Cad.CoreLib.Import;
using GALRERIO.Cad.CoreLib.KFactor;
using GALRERIO.Cad.CoreLib.Plates;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Dxf;
using SOLSAREL.Models;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using BELTETRA.OCDotNet;
using System.IO;

namespace GALRERIO.Cad.Tests
{
    public class CADTestBase
    {
        #region Constants
        /// <summary>
        /// Per-instance stopwatch: StartTiming resets and starts it, and StopTiming stops it.
        /// </summary>
        private Stopwatch _stopWatch = new Stopwatch();

        #endregion
        /// <summary>
        /// Null until the Projects getter first creates it.
        /// </summary>
        private GALRERIO.Cad.CoreLib.ProjectCollection _projects;

        /// <summary>
        /// Unit direction along X from OCgp.DX(); YDir and ZDir follow the same pattern with DY and
        /// DZ.
        /// </summary>
        public static OCgp_Dir XDir()
        {
            return OCgp.DX();
        }

        public static OCgp_Dir YDir()
        {
            return OCgp.DY();
        }

        public static OCgp_Dir ZDir()
        {
            return OCgp.DZ();
        }

        public static OCgp_Pnt Origin()
        {
            return OCgp.Origin();
        }


        /// <summary>
        /// Vector built from the X unit direction, unlike XVec(double), which uses the given length
        /// as its X component.
        /// </summary>
        public static OCgp_Vec XVec()
        {
            return new OCgp_Vec(OCgp.DX());
        }

        public static OCgp_Vec YVec()
        {
            return new OCgp_Vec(OCgp.DY());
        }

        public static OCgp_Vec ZVec()
        {
            return new OCgp_Vec(OCgp.DZ());
        }

        public static OCgp_Pnt2d Pnt2D()
        {
            return new OCgp_Pnt2d(0,0);
        }


        public static OCgp_Pnt XPnt(double x)
        {
            return new OCgp_Pnt(x,0,0);
        }

        public static OCgp_Pnt YPnt(double y)
        {
            return new OCgp_Pnt(0,y,0);
        }

        public static OCgp_Pnt ZPnt(double z)
        {
            return new OCgp_Pnt(0,0,z);
        }

        /// <summary>
        /// Point in the XY plane with z fixed to 0, e.g. Pnt(3, 4) gives (3, 4, 0).
        /// </summary>
        public static OCgp_Pnt Pnt(double x, double y)

        {
            return new OCgp_Pnt(x,y,0);
        }

        public static OCgp_Pnt2d Pnt2D(double x, double y)
        {
            return new OCgp_Pnt2d(x, y);
        }

        public static OCgp_Pnt Pnt(double x, double y, double z)
        {
            return new OCgp_Pnt(x, y, z);
        }

        public static OCgp_Vec2d Vec2D(double x, double y)
        {
            return new OCgp_Vec2d(x,y);
        }

        /// <summary>
        /// Planar vector with z set to 0.0, matching Pnt(x, y).
        /// </summary>
        public static OCgp_Vec Vec(double x, double y)
        {
            return new OCgp_Vec(x,y, 0.0);
        }

        public static OCgp_Vec Vec(double x, double y, double z)
        {
            return new OCgp_Vec(x, y, z);
        }
        public static OCgp_Vec XVec(double x)
        {
            return new OCgp_Vec(x, 0, 0);
        }

        public static OCgp_Vec YVec(double y)
        {
            return new OCgp_Vec(0, y, 0);
        }

        public static OCgp_Vec ZVec(double z)
        {
            return new OCgp_Vec(0, 0, z);
        }


        /// <summary>
        /// Plane through the origin with normal Y, so it contains the X and Z axes; XYPlane and
        /// YZPlane use the Z and X normals.
        /// </summary>
        public static OCgp_Pln XZPlane()
        {
            return new OCgp_Pln(OCgp.Origin(), OCgp.DY());
        } 

        public static OCgp_Pln XYPlane()
        {
            return new OCgp_Pln(OCgp.Origin(), OCgp.DZ());
        }

        public static OCgp_Pln YZPlane()
        {
            return new OCgp_Pln(OCgp.Origin(), OCgp.DX());
        }

        /// <summary>
        /// Compares each coordinate with an absolute tolerance of 0.001, so (1.0, 2.0) against
        /// (1.0004, 2.0) passes, while 1.002 fails on X; msg is placed before the axis letter in
        /// the failure text.
        /// </summary>
        protected void AssertEqual(OCgp_Pnt2d expected, OCgp_Pnt2d actual, string msg)
        {
            Assert.IsNotNull(expected, "expexted");
            Assert.IsNotNull(actual, "actual");
            Assert.AreEqual(expected.X(), actual.X(), 0.001, msg+"X");
            Assert.AreEqual(expected.Y(), actual.Y(), 0.001, msg + "Y");
        }

        protected void AssertEqual(OCgp_Pnt2d expected, OCgp_Pnt2d actual)
        {
            AssertEqual(expected, actual, "");
        }

        protected void AssertEqual(OCgp_Pnt expected, OCgp_Pnt actual)
        {
            AssertEqual(expected, actual, "");
        }

        /// <summary>
        /// Delegates to the XYZ overload with "PNT." appended to msg, so a failure reads like
        /// "PNT.X".
        /// </summary>
        protected void AssertEqual(OCgp_Pnt expected, OCgp_Pnt actual, string msg)
        {
            Assert.IsNotNull(expected, "expexted");
            Assert.IsNotNull(actual, "actual");
            AssertEqual(expected.XYZ(), actual.XYZ(), msg + "PNT.");
        }

        protected void AssertEqual(OCgp_Dir expected, OCgp_Dir actual)
        {
            AssertEqual(expected, actual, "");
        }

        /// <summary>
        /// Same as the point overload, but the suffix is "DIR.".
        /// </summary>
        protected void AssertEqual(OCgp_Dir expected, OCgp_Dir actual, string msg)
        {
            Assert.IsNotNull(expected, "expexted");
            Assert.IsNotNull(actual, "actual");
            AssertEqual(expected.XYZ(), actual.XYZ(), msg + "DIR.");
        }

        /// <summary>
        /// The default message "XYZ." differs from the other short overloads, which pass an empty
        /// string.
        /// </summary>
        protected void AssertEqual(OCgp_XYZ expected, OCgp_XYZ actual)
        {
            AssertEqual(expected, actual, "XYZ.");
        }

        /// <summary>
        /// Components are checked in X, Y, Z order, and the first one out of tolerance ends the
        /// assertion.
        /// </summary>
        protected void AssertEqual(OCgp_XYZ expected, OCgp_XYZ actual, string msg)
        {
            Assert.IsNotNull(expected, "expexted");
            Assert.IsNotNull(actual, "actual");
            Assert.AreEqual(expected.X(), actual.X(), 0.001, msg + "X");
            Assert.AreEqual(expected.Y(), actual.Y(), 0.001, msg + "Y");
            Assert.AreEqual(expected.Z(), actual.Z(), 0.001, msg + "Z");
        }

        
        /// <summary>Shows one shape in the debug view (only while a debugger is attached).</summary>
        protected static void ShowShape(OCTopoDS_Shape shape, string caption)
        {
            // The caption names both the root node and the single shape inside it.
            var shapes = new DebugShapes(caption);
            shapes.AddShape(caption, shape);
            DebugView.ShowDebugShapes(shapes);
        }

        public static void ShowProjectInDebugView(Project project)
        {
            MakeDebugShapes(project);
        }

        /// <summary>
        /// Creates one child node named name under parent, then adds one shape per item under its
        /// Name; an empty sequence still leaves an empty child node.
        /// </summary>
        public static void AddShapeItems(string name, DebugShapes parent, IEnumerable<GALRERIO.Cad.CoreLib.ShapeItem> items)
        {
            DebugShapes debugs = parent.AddSubShape(name);
            foreach (GALRERIO.Cad.CoreLib.ShapeItem item in items)
            {
                debugs.AddShape(item.Name, item.Shape);
            }
        }

        /// <summary>
        /// The root is named after the project; each non-empty item group gets a node with four
        /// sub-nodes for flat plates, bended plates, tubes and geometry, created even when some of
        /// them hold no items.
        /// </summary>
        public static DebugShapes MakeDebugShapes(Project project)
        {
            DebugShapes debugs = new DebugShapes(project.Name);

            foreach (var itemGroup in project.ItemGroups)
            {
                // Groups with an ItemCount of zero or less are skipped, so the tree holds no empty
                // group nodes.
                if(itemGroup.ItemCount <= 0)
                    continue;

                var node = debugs.AddSubShape(itemGroup.Name);
                AddShapeItems("Flat plates", node, itemGroup.ItemsOfType<FlatPlate>());
                AddShapeItems("Bended plates", node, itemGroup.ItemsOfType<BendedPlate>());
                AddShapeItems("Tubes", node, itemGroup.ItemsOfType<Tube>());
                AddShapeItems("Geometry", node, itemGroup.ItemsOfType<GeometryData>());
            }

            return debugs;
        }





        /// <summary>
        /// These three folders are set by InitCadTests from the test directory and stay null until
        /// it runs.
        /// </summary>
        public static string StepFileFilesDir { get; private set; }
        public static string JD2FilesDir { get; private set; }
        public static string DxfFilesDir { get; private set; }



        /// <summary>
        /// MSTest calls this class-level initializer before the class's tests; it only forwards to
        /// InitCadTests.
        /// </summary>
        [ClassInitialize()]
        public static void InitTest(TestContext testContext)
        {
            InitCadTests(testContext);
        }

        /// <summary>
        /// Creates the collection on the first get, so later accesses on the same test instance
        /// return that same collection.
        /// </summary>
        protected ProjectCollection Projects
        {
            get
            {
                if (_projects == null)
                    _projects = new GALRERIO.Cad.CoreLib.ProjectCollection();

                return _projects;
            }
        }


        /// <summary>
        /// Relies on the point type's own EqualPoint comparison, not on the 0.001 tolerance that
        /// AssertEqual uses.
        /// </summary>
        public static void AssertEqualPoint(OCgp_Pnt p1, OCgp_Pnt p2, string description = "")
        {
            Assert.IsTrue(p1.EqualPoint(p2), description);
        }
        public static void AssertEqualPoint(FEXYZPoint p1, FEXYZPoint p2, string description = "")
        {
            AssertEqualPoint(p1.GetPoint(), p2.GetPoint(), description);
        }

        /// <summary>
        /// An existing destination file is kept as it is and never refreshed from the source.
        /// </summary>
        public static void CopyFileIfNotExist(string source, string destination)
        {
            if (!File.Exists(destination))
            {
                File.Copy(source, destination,true);
            }
        }
        

       
        /// <summary>
        /// The source is trunk\projectsFolderName\fileName, where trunk is two levels above
        /// testFoldername; the destination is testFoldername\OUT\fileName.
        /// </summary>
        protected static void CopyFromTrunkToTest(string projectsFolderName, string fileName, string testFoldername)
        {
            CopyFileIfNotExist(Path.Combine(Path.Combine(GetTrunkDir(testFoldername), projectsFolderName), fileName),
                Path.Combine(GetDestDir(testFoldername), fileName));
        }

      
        /// <summary>
        /// Appends ..\..\ without normalizing, e.g. C:\r\a\b becomes C:\r\a\b\..\..\, which the
        /// file system resolves to C:\r.
        /// </summary>
        public static string GetTrunkDir(string path)
        {
            return Path.Combine(path,@"..\..\");
        }

        /// <summary>
        /// The output folder is the OUT subfolder of the given path.
        /// </summary>
        public static string GetDestDir(string path)
        {
            return Path.Combine(path, "OUT");
        }

        protected static TestContext TestContext => _testContext;

        /// <summary>
        /// Fails the test at once when the file is missing from StepFileFilesDir, so the failure
        /// names the file instead of surfacing later as a parse error.
        /// </summary>
        protected static string GetStepFilePathByName(string filename)
        { 
            var path = Path.Combine(StepFileFilesDir, filename);
            Assert.IsTrue(File.Exists(path),"Expect file: " + filename);
            return path;
        }

        
        /// <summary>
        /// The test-file folders are resolved from the trunk two levels above testContext.TestDir.
        /// </summary>
        protected static void InitCadTests(TestContext testContext)
        {
            var outdir = GetDestDir(testContext.TestDir);
            var trunkDir = GetTrunkDir(testContext.TestDir);

            StepFileFilesDir = Path.Combine(trunkDir, @"CoreLibs\CadTests\TestFiles\stepfiles");
            JD2FilesDir = Path.Combine(trunkDir, @"CoreLibs\CadTests\TestFiles\jd2Files");
            DxfFilesDir = Path.Combine(trunkDir, @"CoreLibs\CadTests\TestFiles\dxf");




            // Setting the default culture to en-US for threads without their own culture gives
            // number formatting and parsing '.' as the decimal separator on any machine.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
            CultureInfo.DefaultThreadCurrentUICulture =
                new CultureInfo("en-US");

            string dir = GetDestDir(testContext.TestDir);

            DebugView.Init();
            KFactorTables.InitFromFile(null);

            // Stored last, so TestContext returns this context only after the rest of the setup
            // has run.
            _testContext = testContext;
        }

        /// <summary>
        /// Like CopyFromTrunkToTest, but filepath is any path relative to the trunk rather than a
        /// projects folder name.
        /// </summary>
        public static void CopyCadFile(string filepath, string filename, string testFoldername)
        {
            var path = Path.Combine(GetTrunkDir(testFoldername), filepath);
            var outputDir = GetDestDir(testFoldername);
            CopyFileIfNotExist(Path.Combine(path,filename), Path.Combine(outputDir,filename));
        }


        /// <summary>
        /// Writes the bytes to a unique temporary file from GetTempFileName, loads the project from
        /// it, then deletes it; if LoadProject throws, the file is left behind.
        /// </summary>
        protected static Project LoadProjectFromTubeFileData(byte[] data)
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, data);
            Project res = Project.LoadProject(file);
            File.Delete(file);
            return res;
        }

        /// <summary>
        /// Takes the first TubeItem in the import model; when the data yields none, FirstOrDefault
        /// returns null and reading BendedTube throws NullReferenceException.
        /// </summary>
        public static FEBendedTube BendTubeFromStepData(byte[] stepdata)
        {
            Project project = MakeProjectFromStepfileResource(stepdata);
            ImportModel model = new ImportModel();
            model.AddItemsFromProject(project);

            return model.ItemsOfType<TubeItem>().FirstOrDefault().BendedTube;
        }

        /// <summary>
        /// Follows the same path as BendTubeFromStepData, but reads a named file from
        /// StepFileFilesDir through the existence check and returns the whole model.
        /// </summary>
        public static ImportModel ModelFromStepFile(string filename)
        {
            Project project = ProjectFromStepFile.MakeProject(GetStepFilePathByName(filename));
            ImportModel model = new ImportModel();
            model.AddItemsFromProject(project);
            return model;
        }


        protected static Project MakeProjectFromStepfileResource(byte[] data)
        {
            // A GUID file name with the .stp extension gives each call its own temporary file, so
            // calls don't collide.
            string file1 = Path.Combine(Path.GetTempPath(),System.Guid.NewGuid().ToString() + ".stp");
            {
                File.WriteAllBytes(file1, data);
                Project project = ProjectFromStepFile.MakeProject(file1);
                File.Delete(file1);
                return project;
            }

        }



        /// <summary>
        /// Collects the keys of the parse result's second element in enumeration order; their
        /// values and the first element are not used.
        /// </summary>
        protected static List<OCTopoDS_Shape> LoadShapesFromStepResource(byte[] data)
        {
            string file1 = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString() + ".stp");
            File.WriteAllBytes(file1, data);

            var res = OCSerialize.ShapeFromStepFile(file1);

            File.Delete(file1);

            List<OCTopoDS_Shape> retVal = new List<OCTopoDS_Shape>();

            foreach (var kvp in res.Item2)
            {
                retVal.Add(kvp.Key);
            }

            return retVal;
        }


        /// <summary>
        /// Unlike GetStepFilePathByName, no existence check runs before parsing, and only the first
        /// element of the result is returned.
        /// </summary>
        protected static OCTopoDS_Shape LoadSingleShapeFromStepFile(string filename)
        {
            return OCSerialize.ShapeFromStepFile(Path.Combine(StepFileFilesDir, filename)).Item1;
        }

        /// <summary>
        /// Returns only the first element of the STEP result; the temporary file is deleted after
        /// parsing and before returning.
        /// </summary>
        protected static OCTopoDS_Shape LoadShapeFromStepResource(byte[] data)
        {
            string file1 = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString() + ".stp");
            File.WriteAllBytes(file1, data);

            OCTopoDS_Shape res = OCSerialize.ShapeFromStepFile(file1).Item1;
            File.Delete(file1);



            return res;



        }

        internal string GetDxfFile(string dxfFilename)
        {
            return  Path.Combine(DxfFilesDir,dxfFilename);
        }

        
       


        /// <summary>
        /// The bytes here are read by ShapeFromByteArray directly, without a temporary file, unlike
        /// the STEP loaders above.
        /// </summary>
        protected static OCTopoDS_Shape LoadShapeFromResource(byte[] data)
        {
            return OCSerialize.ShapeFromByteArray(data);
        }

        protected static OCTopoDS_Solid LoadSolidShapeFromResource(byte[] data)
        {
            return BELTETRA.OCDotNet.OCTopoDS.Solid(OCSerialize.ShapeFromByteArray(data));
        }


        /// <summary>
        /// Builds the tube from the first feature candidate only; the as-cast yields null when the
        /// made tube is not a StraightTube, and then the hole assignment throws.
        /// </summary>
        protected static StraightTube TubeFromShape(OCTopoDS_Shape shape)
        {
            FeatureCandidate candi = FeatureCandidates.Make(shape)[0];
            StraightTube retVal = FeatureMake.MakeTubeWithDefaultMaterial(candi) as StraightTube;
            // Holes are computed from the finished tube and assigned to it only after it is made.
            retVal.TubeHoles = TubeHoles.CreateHoles(retVal);

            return retVal;
        }

        protected static StraightTube TubeFromStep(byte[] data)
        {
            return TubeFromShape(LoadShapeFromStepResource(data));
        }


        protected StraightTube CreateStraightCircularTube(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            return CadModelBuilder.CreateStraightCircularTube(p1,p2);
        }

        private static TestContext _testContext;
  

        protected void StartTiming()
        {
            _stopWatch.Reset();
            _stopWatch.Start();
        }


        /// <summary>
        /// Stopping holds the elapsed time measured since StartTiming.
        /// </summary>
        protected void StopTiming(string message)
        {
            _stopWatch.Stop();
        }

   
        /// <summary>
        /// Null input returns null; otherwise the 2D points are lifted with To3D and passed to the
        /// 3D overload.
        /// </summary>
        protected static OCTopoDS_Compound MakeArrows(IEnumerable<OCgp_Pnt2d> points)
        {
            if (points == null)
                return null;

            return MakeArrows(points.To3D());
        }

        protected static OCTopoDS_Compound MakeArrows(IEnumerable<OCgp_Pnt> points)
        {
            return DebugShapes.MakeArrows(points);
        }

        protected static OCTopoDS_Compound MakeArrows(OCTopoDS_Wire wire)
        {
            return DebugShapes.MakeArrows(wire);
        }
    }

  
}
