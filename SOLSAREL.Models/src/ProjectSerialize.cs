/*
 * Saves and loads a JD2Project to and from a structured-storage archive file. The project writes
 * itself into a "JD2PROJECT" folder, and the shared ItemSerializeContext (the shape set, and
 * optionally bend tools) is written beside it under "ITEM_STORE". On load the context is read
 * first, because project items resolve their shapes through it. Loading never throws to the
 * caller: failures come back as a ProjectLoadResult that carries the exception.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using log4net;
using System;
using System.IO;
using WindMill.Archive;
using SOLSAREL.Models;
using System.Collections.Generic;
using System.Linq;
namespace SOLSAREL.Models
{
    /// <summary>
    /// Either Project and Context are set, from the success constructor, or Error is set, from the
    /// failure constructor. Callers check HasError first.
    /// </summary>
    public class ProjectLoadResult
    {
        private JD2Project project;
        private ItemSerializeContext context;
        private Exception error;
        private string fileName;

        public ProjectLoadResult(string fileName, JD2Project project, ItemSerializeContext context)
        {
            this.project = project;
            this.context = context;
            this.fileName = fileName;
        }

        public ProjectLoadResult(string fileName, Exception e)
        {
            this.fileName = fileName;
            this.error = e;
        }
        public string FileName { get { return fileName; } }
        public JD2Project Project { get { return project; } }
        public ItemSerializeContext Context { get { return context; } }
        public Exception Error { get { return error; } }

        public bool HasError()
        {
            return this.Error != null;
        }
    }
    public static class ProjectSerialize
    {
        private static log4net.ILog Log = LogManager.GetLogger(typeof(ProjectSerialize));

        private static readonly string ARCHIVE_ID = "ARCHIVE";
        private static readonly string DOCUMENT_ID = "DOCUMENT";

        private static readonly string PROJECT_ID = "JD2PROJECT";
        private static readonly string CONTEXT_STORE_ID = "ITEM_STORE";

        private static readonly string SHAPES_ID = "SHAPES_ID";
        private static readonly string BENDTOOLS_ID = "BENDTOOLS_ID";
        private static readonly string BENDTOOLS_ID_V2 = "BENDTOOLS_ID.V2";

        /// <summary>
        /// Item types are registered before anything is written. The archive is built in memory,
        /// written to filename and then closed.
        /// </summary>
        public static void Save(JD2Project project, string filename)
        {
            RegisterModelItems.Register();
            var archiveInfo = new ArchiveInfo(ARCHIVE_ID, DOCUMENT_ID);
            var archive = WindMill.StructStorage.ArchiveProvider.Instance.CreateNewMemoryArchive(archiveInfo);
            StoreToArchive(project, archive);
            archive.SaveAs(filename);
            archive.CloseArchive();
        }

        /// <summary>
        /// The context starts empty and is filled while the project stores itself. It can only be
        /// written afterwards, once every shape has been added.
        /// </summary>
        public static void StoreToArchive(JD2Project project, IArchive archive)
        {
            var context = new ItemSerializeContext();
            var folder = archive.RootFolder.SubFolderCreate(PROJECT_ID);
            project.StoreToArchive(folder, context);
            StoreContext(context, folder);
        }

        /// <summary>
        /// The shape set is required and is read first. Bend tools are read only when their key is
        /// present, and their corner radii are then made sure of; otherwise the context gets null
        /// tools.
        /// </summary>
        public static ItemSerializeContext LoadContext(IFolder projectFolder)
        {
            DataDictionary dictionary = projectFolder.LoadDataDictionary(CONTEXT_STORE_ID);
            byte[] data = dictionary.GetValue<byte[]>(SHAPES_ID);
            var shapes = ShapeSet.FromByteArray(data);
            BendToolSet tools = null;
            if (dictionary.Contains(BENDTOOLS_ID))
            {
                tools = new BendToolSet(BendToolSerialize.ToBendToolList(dictionary.GetString(BENDTOOLS_ID)));
                tools.EnsureCornerRadius();
            }
            return new ItemSerializeContext(shapes, tools);
        }

        /// <summary>
        /// Only the shape set is written to the dictionary.
        /// </summary>
        public static void StoreContext(ItemSerializeContext context, IFolder projectFolder)
        {
            DataDictionary dictionary = new DataDictionary();
            dictionary.AddValue(SHAPES_ID, context.ShapeSet.ToByteArray());
            projectFolder.StoreDataDictionary(CONTEXT_STORE_ID, dictionary);
        }

        /// <summary>
        /// Any exception from opening or reading is logged and returned as an error result instead
        /// of being thrown.
        /// </summary>
        public static ProjectLoadResult Load(string filename)
        {
            try
            {
                return _Load(filename);
            }
            catch (Exception e)
            {
                Log.Error(e);
                return new ProjectLoadResult(filename, e);
            }
        }
        /// <summary>
        /// A missing file is reported by throwing, which Load turns into an error result. The
        /// finally block closes the archive whether loading worked or not.
        /// </summary>
        private static ProjectLoadResult _Load(string filename)
        {
            if (!File.Exists(filename))
            {
                throw new Exception(String.Format("File not exist: {0}", filename));
            }
            RegisterModelItems.Register();
            string id = filename;
            var archive = WindMill.StructStorage.ArchiveProvider.Instance.OpenExistingArchive(filename);
            ProjectLoadResult result = null;
            try
            {
                result = LoadFromArchive(id, archive);
                // LoadFromArchive catches its own errors, so an error result has no Project and
                // is logged and returned as it is.
                if (result.HasError())
                {
                    Log.Error(result.Error);
                }
                else
                {
                    // The project is named after the file name without its directory.
                    result.Project.Name = System.IO.Path.GetFileName(filename);
                }
            }
            finally
            {
                if (archive != null)
                {
                    archive.CloseArchive();
                }
            }
            return result;
        }

        /// <summary>
        /// Order matters: the context must be loaded before the project, because items such as
        /// ContourItem read their geometry through the context's ShapeSet.
        /// </summary>
        public static ProjectLoadResult LoadFromArchive(string name, IArchive archive)
        {
            ProjectLoadResult projectLoadResult = null;

            try
            {
                IFolder projectFolder = archive.RootFolder.SubFolderCreate(PROJECT_ID);
                ItemSerializeContext context = ProjectSerialize.LoadContext(projectFolder);
                JD2Project project = LoadProject(projectFolder, context);
                projectLoadResult = new ProjectLoadResult(name, project, context);
            }
            catch (Exception e)
            {
                projectLoadResult = new ProjectLoadResult(name, e);
            }

            return projectLoadResult;
        }

        public static void AddToolsToLibrary(IEnumerable<BendTool> tools)
        {
            BendToolsLibrary.AddToolsToLibrary(tools);
        }

        private static JD2Project LoadProject(IFolder folder, ISerializeContext context)
        {
            var result = new JD2Project();
            result.LoadFromArchive(folder, context);
            return result;
        }
    }
}
