/*
 * Saves and loads a frame editor document, either inside a given archive folder or as a whole
 * file. Save stores the document first and the serialize context after it, because storing the
 * document fills the context. Load reads the context back before the document, since the
 * document's data is read through it. FrameLoadResult hands the caller both the document and the
 * loaded context.
 */
using SOLSAREL.AppFrameWork;
using WindMill.Archive;
using WindMill.StructStorage;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Pairs the loaded document with its context so that the caller can still reach the data the
    /// context holds after the file is closed.
    /// </summary>
    public class FrameLoadResult
    {
        private FEDocument document;
        private ItemSerializeContext context;

        public FrameLoadResult(FEDocument document, ItemSerializeContext context)
        {
            this.document = document;
            this.context = context;
        }

        public FEDocument Document => document;
        public ItemSerializeContext Context => context;
    }

    public static class FrameSerialize
    {
        /// <summary>
        /// Both ToArchive and FromArchive nest the document under this subfolder name, so the two
        /// must agree on it.
        /// </summary>
        static string FOLDER_ID = "DocFolder";

        public static void ToArchive(this FEDocument doc, IFolder folder, ISerializeContext context)
        {
            IFolder docFolder = folder.SubFolderCreate(FOLDER_ID);
            doc.StoreToArchive(docFolder, context);
        }

        public static FEDocument FromArchive(this IFolder folder, ISerializeContext context)
        {
            // Uses SubFolder rather than SubFolderCreate, so the folder must have been written by
            // ToArchive.
            IFolder docFolder = folder.SubFolder(FOLDER_ID);
            FEDocument document = new FEDocument();
            document.LoadFromArchive(docFolder, context);
            return document;
        }




        static string ARCHIVE_ID = "FrameEditor";
        static string DOCUMENT_ID = "FrameEditor.Doc";

        public static readonly string FILE_EXTENSION = "jd2f";

        public static void Save(this FEDocument doc, string filename)
        {
            // These two ids go into the archive header, unlike the empty ids used for in-memory
            // clone archives.
            ArchiveInfo info = new ArchiveInfo(ARCHIVE_ID, DOCUMENT_ID);
            IArchive archive = ArchiveProvider.Instance.CreateNewArchive(info);
            ItemSerializeContext context = new ItemSerializeContext();
            doc.ToArchive(archive.RootFolder, context);
            ProjectSerialize.StoreContext(context, archive.RootFolder);
            archive.SaveAs(filename);
            archive.CloseArchive();
        }

        public static FrameLoadResult Load(string filename)
        {
            // The archive is closed before returning, so only the objects built from it remain in
            // use.
            IArchive archive = ArchiveProvider.Instance.OpenExistingArchive(filename);
            ItemSerializeContext context = ProjectSerialize.LoadContext(archive.RootFolder);
            FEDocument doc = archive.RootFolder.FromArchive(context);
            archive.CloseArchive();
            return new FrameLoadResult(doc, context);
        }
    }
}
