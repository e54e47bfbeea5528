/*
 * Writes a list of nodes into an archive folder and reads it back. Each node whose runtime type
 * has an alias in TypeRegister stores itself, through its own StoreToArchive, into a subfolder
 * "item.N", and the ordered list of aliases goes into one data dictionary. Loading recreates each
 * node from its alias and lets it read its subfolder. Two dictionary layouts can be read, keyed by
 * TYPES_ID_V1 or TYPES_ID_V2, but only the V2 layout is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;

namespace SOLSAREL.AppFrameWork
{
    public static class JD2ItemSerializeExtensions
    {

        static string COUNT_ID = "__COUNT_ID";
        static string TYPES_ID_V1 = "__TYPES_ID";
        static string TYPES_ID_V2 = "__TYPES_ID.V2";
        static string CHILD_STORAGE_ID = "__CHILD_STORAGE_ID";



        public static void StoreJD2Items(this IFolder folder, ISerializeContext context, IEnumerable<JD2Node> items)
        {
            DataDictionary docInfo = new DataDictionary();
            // Counts every input item, including the ones skipped below for lacking an alias, so
            // this can exceed the stored list; the loaders here do not read it.
            docInfo.AddValue(COUNT_ID, items.Count());




            var typeList = new List<string>();

            // index advances only for stored items, so folder numbers have no gaps: for A
            // (registered), B (unregistered), C (registered) the folders are item.0 and item.1,
            // and the list is [A's alias, C's alias].
            int index = 0;
            foreach (var item in items)
            {
                var type = item.GetType();

                var aliasName= TypeRegister.GetAliasName(type);

                if (aliasName != null)
                {
                    string subFolderName = $"item.{index++}";
                    var subFolder = folder.SubFolderCreate(subFolderName);
                    typeList.Add(aliasName);
                    item.StoreToArchive(subFolder, context);
                }
            }

            docInfo.AddValue(TYPES_ID_V2, typeList);
            folder.StoreDataDictionary(CHILD_STORAGE_ID, docInfo);
        }

        public static List<JD2Node> LoadJD2Items(this IFolder folder, ISerializeContext context)
        {
            List<JD2Node> items = new List<JD2Node>();
            var docInfo = folder.LoadDataDictionary(CHILD_STORAGE_ID);
            // A dictionary holding the V1 key is read with the older layout; any other dictionary
            // is read as holding the V2 list.
            if (docInfo.Contains(TYPES_ID_V1))
                LoadChildren_V1(folder, context, items, docInfo);
            else
                LoadChildren_V2(folder, context, items, docInfo);


            return items;
        }

        private static void LoadChildren_V2(IFolder folder, ISerializeContext context, List<JD2Node> items, DataDictionary docInfo)
        {
            var typeList = docInfo.GetValue<List<String>>(TYPES_ID_V2);
            int i = 0;
            foreach (var aliasName in typeList)
            {
                var item = TypeRegister.CreateInstance<JD2Node>(aliasName);
                if (item != null)
                {
                    string loadItemName = $"item.{i}";
                    var subFolder = folder.SubFolder(loadItemName);



                    item.LoadFromArchive(subFolder, context);
                    items.Add(item);
                }
                // i advances even when the alias is unknown and nothing is created, so position i
                // in the list keeps pointing at folder item.i.
                i++;


            }
        }

        private static void LoadChildren_V1(IFolder folder, ISerializeContext context, List<JD2Node> items, DataDictionary docInfo)
        {
            var dict = docInfo.GetValue<Dictionary<string, string>>(TYPES_ID_V1);
            int i = 0;
            foreach (var kp in dict)
            {
                var instanceName = kp.Value;
                var itemName = kp.Key;
                var item = TypeRegister.CreateInstance<JD2Node>(instanceName);
                if (item != null)
                {
                    // The older layout names each folder by both position and dictionary key, as
                    // in item.0.someKey.
                    string loadItemName = $"item.{i}.{itemName}";
                    var subFolder = folder.SubFolder(loadItemName);



                    item.LoadFromArchive(subFolder, context);
                    items.Add(item);


                }
                i++;
            }
        }



    }
}
