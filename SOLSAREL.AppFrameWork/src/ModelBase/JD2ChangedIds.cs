/*
 * Maps old IDs to new GUID strings. ChangeId creates a new ID the first time it is asked for an
 * old one and returns that same ID afterwards, while HasNewId and GetNewId only look up, GetNewId
 * giving null when there is no entry.
 */
using System;
using System.Collections.Generic;

namespace SOLSAREL.ModelBase
{
    public sealed class JD2ChangedIds
    {
        Dictionary<string, string> idMap = new Dictionary<string, string>();

        public string ChangeId(string oldId)
        {
            if (!idMap.ContainsKey(oldId))
                idMap[oldId] = Guid.NewGuid().ToString();

            return idMap[oldId];
        }

        public bool HasNewId(string oldId)
        {
            return idMap.ContainsKey(oldId);
        }
        public string GetNewId(string oldId)
        {
            if (idMap.ContainsKey(oldId))
                return idMap[oldId];
            return null;
        }
    }
}
