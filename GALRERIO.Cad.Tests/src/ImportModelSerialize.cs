/*
 * Round-trips imported tube models through an in-memory archive: a square of four straight tubes
 * is built, wrapped in import models, written either as a whole project or as a bare item list
 * with its serialize context, turned into bytes, reopened and read back. Each test then checks
 * that the item count survives. On the item-list path, writing stores the items before the context
 * and takes the bytes before closing the archive. Reading restores the context first, because
 * LoadJD2Items needs it to rebuild the items.
 */
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using WindMill.Archive;
using SOLSAREL.Models;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using WindMill.StructStorage;
using SOLSAREL.AppFrameWork;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ImportModelSerialize : CADTestBase
    {
        [ClassInitialize]
        public static void InitTests(TestContext testContext)
        {
            CADTestBase.InitTest(testContext);
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestProjectSerialize()
        {
            // Each test calls this before anything is stored or loaded.
            RegisterModelItems.Register();

            JD2Project dataDoc = new JD2Project();

            // Two separate models are built from two fresh projects, so the project holds two
            // children.
            dataDoc.AddChild(MakeTestImportModel());
            dataDoc.AddChild(MakeTestImportModel());

            Assert.AreEqual(2, dataDoc.Count, "Expect  models");

            //write test
            ArchiveInfo archiveInfo = new ArchiveInfo("ARCHIVE_ID", "DOCUMENT_ID");

            IArchive archive = ArchiveProvider.Instance.CreateNewMemoryArchive(archiveInfo);

            ProjectSerialize.StoreToArchive(dataDoc, archive);

            // The bytes are taken before CloseArchive and are the only thing the reading half
            // reopens.
            byte[] bytes = archive.ToArray();

            archive.CloseArchive();

            //read test

            archive = ArchiveProvider.Instance.OpenExistingArchive(bytes);

            //document from disk

            ProjectLoadResult res = ProjectSerialize.LoadFromArchive("", archive);

            Assert.IsNotNull(res, "Expect load not null");

            Assert.IsNull(res.Error, "Expect no errorl");

            dataDoc = res.Project;

            Assert.AreEqual(2, dataDoc.Count, "Expect  models");
        }

        private JD2Project LoadProject(IFolder folder, ISerializeContext context)
        {
            JD2Project project = new JD2Project();

            project.LoadFromArchive(folder, context);

            return project;
        }

        [TestMethod]
        [TestCategory("Tubes")]
        public void TestImportModelSerialize()
        {
            RegisterModelItems.Register();

            ImportModel dataDoc = MakeTestImportModel();

            Assert.AreEqual(4, dataDoc.Count, "Expect  tubes");

            //write test
            ArchiveInfo archiveInfo = new ArchiveInfo("ARCHIVE_ID", "DOCUMENT_ID");

            IArchive archive = ArchiveProvider.Instance.CreateNewMemoryArchive(archiveInfo);

            // The same context object is passed to the item write and then stored in the root
            // folder, so it is written only after the items have used it.
            ItemSerializeContext context = new ItemSerializeContext();
            StoreModel(archive.RootFolder, context, dataDoc);

            ProjectSerialize.StoreContext(context, archive.RootFolder);

            byte[] bytes = archive.ToArray();

            archive.CloseArchive();

            //read test

            archive = ArchiveProvider.Instance.OpenExistingArchive(bytes);

            //document from disk
            context = ProjectSerialize.LoadContext(archive.RootFolder);
            // The context must be loaded from the root folder before the items, since they are
            // read with it.
            dataDoc = LoadModel(archive.RootFolder, context);

            Assert.AreEqual(4, dataDoc.Count, "Expect  tubes");

        }

        /// <summary>
        /// Each call builds a new project, so the model gets its four tubes without sharing them
        /// with other models.
        /// </summary>
        ImportModel MakeTestImportModel()
        {
            Project project = MakeTestProject();

            ImportModel model = new ImportModel();
            model.AddItemsFromProject(project);

            return model;
        }

        ImportModel LoadModel(IFolder folder, ISerializeContext context)
        {

            List<JD2Node> modelItems = folder.LoadJD2Items(context);

            ImportModel model = new ImportModel();

            model.AddChilds(modelItems);

            return model;
        }

        void StoreModel(IFolder folder, ISerializeContext context, ImportModel model)
        {
            folder.StoreJD2Items(context, model.Children);
        }

        /// <summary>
        /// Builds a 100 by 100 square with corners p1 (0,0), p2 (100,0), p4 (100,100) and p3
        /// (0,100). The tubes run p1 to p2 to p4 to p3 and back to p1, closing the loop.
        /// </summary>
        Project MakeTestProject()
        {
            Project project = new Project();

            float w = 100;

            OCgp_Pnt p1 = Pnt(0, 0);
            OCgp_Pnt p2 = Pnt(w, 0);
            OCgp_Pnt p3 = Pnt(0, w);
            OCgp_Pnt p4 = Pnt(w, w);

            project.AddTube(CreateStraightCircularTube(p1, p2));
            project.AddTube(CreateStraightCircularTube(p2, p4));
            project.AddTube(CreateStraightCircularTube(p4, p3));
            project.AddTube(CreateStraightCircularTube(p3, p1));

            // Holes are created only after all four tubes have been added, one call per tube.
            foreach(Tube t in project.Tubes)
            {
                t.TubeHoles = TubeHoles.CreateHoles(t);
            }

            return project;
        }
    }
}
