/*
 * Root node of a project, named "Project", whose children are models. It adds an export path that
 * is saved in its own "ProjectInfo" dictionary beside the base node data.
 */
using System;
using WindMill.Archive;

namespace SOLSAREL.AppFrameWork
{
    public class JD2Project : JD2ModelSameChildType<JD2Model>
    {
        public String ExportPath { get; set; }
        public JD2Project()
        {
            Name = "Project";
        }

        /// <summary>
        /// Checks only direct children of type T and returns the first whose subtree holds the ID;
        /// a child that has that ID itself does not count.
        /// </summary>
        public T FindModelContainsItem<T>(String iD) where T : JD2Node
        {

            foreach (var model in ItemsOfType<T>())
            {
                if (model.HasDecendent(iD))
                    return model;
            }

            return null;
        }

        /// <summary>
        /// ExportPath keeps its current value when the folder has no ProjectInfo.
        /// </summary>
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);


            if (folder.FileExist("ProjectInfo"))
            {
                var docInfo = folder.LoadDataDictionary("ProjectInfo");
                ExportPath = docInfo.GetString("ExportPath");
            }
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);

            var docInfo = new DataDictionary();
            docInfo.AddValue("ExportPath", ExportPath);
            folder.StoreDataDictionary("ProjectInfo", docInfo);
        }
    }





}
