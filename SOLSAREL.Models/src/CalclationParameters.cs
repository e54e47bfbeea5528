/*
 * Keeps one process-wide set of path maker input parameters. The static constructor replaces the
 * built-in defaults with a stored copy when one exists, and ChangeAndStore swaps in and persists a
 * clone of a non-null set.
 */
using SOLSAREL.Config;
using Solsarel.Core;

namespace SOLSAREL.Models
{
    public static class CalclationParameters
    {
        public static PathMakerInputParams Default { get; private set; } = new PathMakerInputParams();
        static string ID = "PathMakerInputParams.3";

        static CalclationParameters()
        {
            var p = ResourceManager.GetTypedObject<PathMakerInputParams>(ID);
            if(p != null)
            {
                Default = p;
            }
        }

       

        public static void ChangeAndStore(PathMakerInputParams p )
        {
            if(p != null)
            {
                Default = p.Clone();
                ResourceManager.StoreObject(ID, Default);
            }
        }

        
    }
}
