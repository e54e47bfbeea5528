/*
 * Generic helper that exchanges two variables passed by reference.
 */
namespace GALRERIO.Cad.Utils
{
    public static class Helpers
    {
        public static void Swap<T>(ref T v1, ref T v2)
        {
            var tmp = v1;
            v1 = v2;
            v2 = tmp;
        }
    }
}
