/*
 * Copies model nodes by writing each one into an in-memory archive and reading it back, with or
 * without fresh ids. ToByteArray and NodeFromByteArray form the round trip that DeepClone and
 * DeepCloneNewIds are built on. The list helpers call DeepClone once per item. The serialize
 * context filled while storing travels in the same archive and must be loaded again before the
 * item is read.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib.Tubes;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using WindMill.Archive;
using WindMill.StructStorage;
using SOLSAREL.ModelBase;
using BELTETRA.OCDotNet;

namespace SOLSAREL.Models
{
    public static class CloneExtensions
    {
        /// <summary>
        /// Clones every item first and gives all the clones new ids through one shared
        /// JD2ChangedIds. References are resolved only after that whole pass, so a clone that
        /// points at another item in the same input is mapped to that item's new id rather than the
        /// old one.
        /// </summary>
        public static List<JD2Node> DeepCloneItemsNewId(this IEnumerable<JD2Node> items)
        {
            List<JD2Node> res = new List<JD2Node>();
            JD2ChangedIds context = new JD2ChangedIds();
            foreach (JD2Node item in items)
            {
                JD2Node clone = item.DeepClone(); // containts same Id
                res.Add(clone);
                clone.ChangeId(context); //now clone's Id is changed to new one.
            }
            foreach (JD2Node node in res)
            {
                node.ResolveReferences(context);
            }
            return res;
        }


        /// <summary>
        /// The copies keep the source ids; only DeepCloneItemsNewId remaps them.
        /// </summary>
        public static List<JD2Node> DeepCloneItems(this IEnumerable<JD2Node> items)
        {
            List<JD2Node> res = new List<JD2Node>();
            foreach (JD2Node item in items)
            {
                JD2Node clone = item.DeepClone(); // containts same Id
                res.Add(clone);
            }
            return res;
        }

        /// <summary>
        /// Writes a META_DAT dictionary holding the registered alias of the runtime type, then the
        /// item's data in itemFolder. The context is stored after the item because storing the item
        /// is what fills it. Register runs first so that the alias lookup knows the model types.
        /// </summary>
        public static byte[] ToByteArray(this JD2Node item)
        {
            RegisterModelItems.Register();
            string typeName = TypeRegister.GetAliasName(item.GetType());
            ArchiveInfo info = new ArchiveInfo("", "");
            IArchive archive = ArchiveProvider.Instance.CreateNewMemoryArchive(info);
            ItemSerializeContext context = new ItemSerializeContext();
            DataDictionary meta = new DataDictionary();
            meta.AddValue("typeName", typeName);
            archive.RootFolder.StoreDataDictionary("META_DAT", meta);
            IFolder itemFolder = archive.RootFolder.SubFolderCreate("itemFolder");
            item.StoreToArchive(itemFolder, context);
            ProjectSerialize.StoreContext(context, archive.RootFolder);
            byte[] data = archive.ToArray();
            archive.CloseArchive();
            return data;
        }

        /// <summary>
        /// The context is loaded before the item because the item reads shared data through it. If
        /// no instance is created for the stored alias, null is returned and the archive is still
        /// closed.
        /// </summary>
        public static JD2Node NodeFromByteArray(this byte[] data)
        {
            RegisterModelItems.Register();
            IArchive archive = ArchiveProvider.Instance.OpenExistingArchive(data);
            string typeName = archive.RootFolder.LoadDataDictionary("META_DAT").GetString("typeName");
            IFolder itemFolder = archive.RootFolder.SubFolderCreate("itemFolder");
            ItemSerializeContext context = ProjectSerialize.LoadContext(archive.RootFolder);
            JD2Node node = TypeRegister.CreateInstance<JD2Node>(typeName);
            if (node != null)
            {
                node.LoadFromArchive(itemFolder, context);
            }
            archive.CloseArchive();
            return node;
        }


        public static T DeepClone<T>(this T item) where T : JD2Node
        {
            // The as-cast gives null when the restored node is not a T.
            return item.ToByteArray().NodeFromByteArray() as T;
        }

        public static T DeepCloneNewIds<T>(this T item) where T : JD2Node
        {
            JD2Node res = item.ToByteArray().NodeFromByteArray();
            JD2ChangedIds context = new JD2ChangedIds();
            // The id changes and references are resolved within this one clone only.
            res.ChangeId(context); //now clone's Id is changed to new one.
            res.ResolveReferences(context);
            return res as T;
        }
    }

}
