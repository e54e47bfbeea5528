/*
 * Converts bend tools to and from JSON with Newtonsoft.Json; the sequence overload copies into a
 * List first, so any enumerable is written as a JSON array that ToBendToolList can read back.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace SOLSAREL.Models
{
    public static class BendToolSerialize
    {
        public static string ToJson(BendTool tool)
        {
            return JsonConvert.SerializeObject(tool);
        }

        public static string ToJson(IEnumerable<BendTool> tools)
        {
            return _ToJson(new List<BendTool>(tools));
        }

        private static string _ToJson(List<BendTool> tools)
        {
            return JsonConvert.SerializeObject(tools);
        }

        public static List<BendTool> ToBendToolList(string data)
        {
            return JsonConvert.DeserializeObject<List<BendTool>>(data);
        }
    }

}
