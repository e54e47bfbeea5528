/*
 * Saves objects as one file per id in the Resource folder and reads them back. StoreObject writes
 * the object's JSON together with its full type name. GetObject resolves that name to a type and
 * deserializes the data into it. The typed getters cast its result and return the caller's default
 * for a missing file, a failed read or a type mismatch. Errors are logged instead of thrown.
 */
using System;
using System.IO;
using log4net;
using Newtonsoft.Json;

namespace SOLSAREL.Config
{

    /*
     * Resource Manager to assist storing objects in user's App Data Folder
     */

    public static class ResourceManager
    {
        private static ILog Log = LogManager.GetLogger(typeof(ResourceManager));

        /// <summary>
        /// This is the on-disk envelope: Data holds the object's own JSON text, and Type holds the
        /// name of the type to deserialize it into.
        /// </summary>
        protected class ConfigInfo 
        {
            public string Type;
            public string Data;
        }

        // Get object from Manager
        public static T GetTypedObject<T>(string id) where T : class
        {
            return GetObject(id) as T;
        }

        public static double GetDouble(string id, double @default = 0)
        {
            if (!Exist(id))
                return @default;
            try
            {
                // This is an unboxing cast, so it succeeds only when the stored object was a
                // double; a stored int throws here and the default is returned.
                return (double)GetObject(id);
            }
            catch
            {
                return @default;
            }
        }

        public static int GetInt(string id, int @default = 0)
        {
            if (!Exist(id))
                return @default;
            try
            {
                return (int)GetObject(id);
            }
            catch
            {
                return @default;
            }
        }

        public static string GetString(string id, string @default = null)
        {
            if (!Exist(id))
                return @default;
            try
            {
                return (string)GetObject(id);
            }
            catch
            {
                return @default;
            }
        }

        public static object GetObject(string id, object @default = null)
        {
            if (!Exist(id))
                return @default;
            try
            {
                ConfigInfo info = JsonConvert.DeserializeObject<ConfigInfo>(File.ReadAllText(Path.Combine(ConfigPaths.ResourceFolder, id)));

                if (info == null)
                    return @default;

                Type t = GetType(info.Type);

                if (t == null)
                    throw new Exception("Invalid type to deserialze");

                // If the data deserializes to null, as the JSON text null does, the method falls
                // through and returns the default.
                object o = JsonConvert.DeserializeObject(info.Data, t);
                if (o != null)
                    return o;
            }
            catch (Exception e)
            {
                Log.Error(e, e);
            }

            return @default;
        }

        private static Type GetType(string fullTypename)
        {
            // Type.GetType with a name that is not assembly-qualified searches only the calling
            // assembly and the core library, so when it misses, every loaded assembly is scanned.
            Type type = Type.GetType(fullTypename);
            if(type == null)
                type = LookupType(fullTypename);
            return type;
        }

        private static Type LookupType(string fullTypename)
        {
            foreach (var domainAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Dynamic assemblies are skipped, and assemblies whose GetTypes throws are
                // ignored, so one unreadable assembly does not end the search.
                if (domainAssembly.IsDynamic) continue;

                try
                {
                    foreach (var type in domainAssembly.GetTypes())
                    {
                        if (type.FullName == fullTypename)
                            return type;
                    }
                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        // Store an object in Manager
        public static void StoreObject(string id, object obj)
        {
            // A null object gives a null string, and the check below turns that into a logged
            // error instead of a written file.
            string str = obj == null ? null : JsonConvert.SerializeObject(new ConfigInfo 
            {
                Data = JsonConvert.SerializeObject(obj), 
                Type = obj.GetType().FullName 
            });

            if (!string.IsNullOrEmpty(str))
            {
                try
                {
                    File.WriteAllText(Path.Combine(ConfigPaths.ResourceFolder, id), str);
                }
                catch (Exception e)
                {
                    Log.Error(e, e);
                }
            }
            else
            {
                Log.Error("Tried to serialize null object");
            }
        }

        // Check if exist in Manager
        public static bool Exist(string id)
        {
            // The id is used unchanged as a file name inside the Resource folder.
            return File.Exists(Path.Combine(ConfigPaths.ResourceFolder, id));
        }
    }
}
