/*
 * Process-wide two-way map between types and alias names, used to store a node's type as an alias
 * and to recreate the node from that alias on load.
 */
using System;
using System.Collections.Generic;

namespace SOLSAREL.AppFrameWork
{
    public static class TypeRegister
    {
        static Dictionary<Type, string> registerTypes = new Dictionary<Type, string>();
        static Dictionary<string, Type> registerNames = new Dictionary<string, Type>();

        /// <summary>
        /// Overwrites both maps, so re-registering a type under a new alias leaves the old alias
        /// still mapped: Register(A,"x") then Register(A,"y") makes GetAliasName(A) "y", while "x"
        /// still creates an A.
        /// </summary>
        public static void Register(Type type, string aliasName)
        {
            registerTypes[type] = aliasName;
            registerNames[aliasName] = type;
        }

        static Type GetType(string aliasName)
        {
            if (registerNames.ContainsKey(aliasName))
                return registerNames[aliasName];
            return null;
        }
        public static string GetAliasName(Type type)
        {
            if (registerTypes.ContainsKey(type))
                return registerTypes[type];
            return null;
        }

        /// <summary>
        /// Uses Activator, so the type needs a public parameterless constructor; returns null for
        /// an unknown alias or for an instance that is not a T.
        /// </summary>
        public static T CreateInstance<T>(string aliasName) where T:class
        {
            Type type = GetType(aliasName);
            if (type == null)
                return null;
            
            return Activator.CreateInstance(type) as T;
        }
    }
}
