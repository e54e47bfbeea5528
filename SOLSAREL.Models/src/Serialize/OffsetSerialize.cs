/*
 * Extension methods on DataDictionary that tie a WireOffset to a named entry. AddOffset writes a
 * nested DataDictionary under the given name, and GetOffset reads back the nested dictionary
 * stored under that name.
 */
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using WindMill.Archive;

namespace SOLSAREL.Models.Serialize
{ 
    public static class OffsetSerialize { 

        public static void AddOffset(this DataDictionary dd, string name, WireOffset offset)
        {
            var dt = new DataDictionary();

            dd.AddValue(name, dt);
        }

        public static WireOffset GetOffset(this DataDictionary dd, string name)
        {
            var offset = dd.GetValue<DataDictionary>(name);

            return null;
        }
    }
}
