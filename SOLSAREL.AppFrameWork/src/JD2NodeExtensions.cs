/*
 * Compares nodes by ID. Match is true for equal IDs, including a node compared with itself;
 * IsPartner excludes the same instance. Both return false on null.
 */
namespace SOLSAREL.AppFrameWork
{
    public static class JD2NodeExtensions
    {
        public static bool Match(this JD2Node a , JD2Node b)
        {
            if (a == null || b == null)
                return false;
            return a.MatchID(b.ID);
        }


        public static bool IsPartner(this JD2Node a, JD2Node b)
        {
            if (a == null || b == null)
                return false;
            if (a == b)
                return false;
            return a.MatchID(b.ID);

        }
    }
}
