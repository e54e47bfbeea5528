/*
 * Creates an object of a requested type from an assembly file. An assembly already loaded whose
 * location contains the given path is reused; otherwise the assembly is loaded from that file, and
 * its first concrete class assignable to the type is instantiated.
 */
using log4net;
using System;
using System.Reflection;

namespace ScriptIDE
{
    public class ObjectCreator
    {
        private static ILog Log = LogManager.GetLogger(typeof(ObjectCreator));

        /// <summary>
        /// Any failure, including finding no matching type, is logged and yields default(T).
        /// </summary>
        public T MakeInstance<T>(string assemblyFile)
        {
            try
            {
                Assembly assembly = FindOrLoadAssembly(assemblyFile);
                Type objType = LookupType<T>(assembly);

                // Needs a public parameterless constructor on the found type.
                return (T)Activator.CreateInstance(objType);    
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }

            return default(T);
        }

        private Assembly FindOrLoadAssembly(string assemblyFile)
        {
            Assembly assembly = LookupAssembly(assemblyFile);

            if (assembly == null)
            {
                assembly = Assembly.LoadFile(assemblyFile);
            }

            return assembly;
        }

        private static Type LookupType<T>(Assembly assembly)
        {
            Type objType = null;
            // The first concrete class assignable to T in GetTypes order wins; null when there is
            // none.
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsClass && (type.IsAbstract == false) && (typeof(T).IsAssignableFrom(type)))
                {
                    objType = type;
                    break;
                }
            }
            return objType;
        }

        private Assembly LookupAssembly(string assemblyName)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in assemblies)
            {
                // Matches a substring of the location, not the whole path.
                if (!a.IsDynamic && a.Location.Contains(assemblyName))
                {
                    return a;
                }
            }
            return null;
        }
    }
}
