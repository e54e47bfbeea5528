/*
 * Extends ShapeItem with an item type, a source file name and an error message, stored in a
 * dictionary of their own after the base data. GetShape returns null here, and subclasses supply
 * the real shape.
 */
using System.Text;
using BELTETRA.OCDotNet;
using SOLSAREL.AppFrameWork;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class ImportItem : ShapeItem
    {
        private static string STORAGE_ID = "ImportItem.Base";
        public string ItemType;
        public string FileName;
        public string ErrorMessage;

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            DataDictionary dd = new DataDictionary();
            dd.AddValue("ItemType", ItemType);
            dd.AddValue("FileName", FileName);
            dd.AddValue("ErrorMessage", ErrorMessage);

            folder.StoreDataDictionary(STORAGE_ID, dd);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            // Archives without this dictionary keep the current field values, so loading older
            // data does not fail.
            if (folder.FileExist(STORAGE_ID))
            {
                DataDictionary dd = folder.LoadDataDictionary(STORAGE_ID);
                ItemType = dd.GetString("ItemType");
                FileName = dd.GetString("FileName");
                ErrorMessage = dd.GetString("ErrorMessage");
            }
        }

        public virtual OCTopoDS_Shape GetShape()
        {
            return null;
        }


        /// <summary>
        /// True for any non-empty message; both null and "" count as no error.
        /// </summary>
        public bool HaveError()
        {
            return !string.IsNullOrEmpty(ErrorMessage);
        }

        public void ClearErrors()
        {
            ErrorMessage = null;
        }
    }
}
