// Part of the BELTETRA.OCDotNet stand-in: the plain result of a fuse (BRepAlgoAPI_Fuse). Merging
// the shapes needs the kernel; the result holds both of them side by side in a compound, so that
// what is fused keeps all its faces, edges and extent.
namespace BELTETRA.OCDotNet
{
    internal static class Booleans
    {
        /// <summary>A compound of both shapes; a missing or null one leaves the other.</summary>
        internal static OCTopoDS_Shape Joined(OCTopoDS_Shape s1, OCTopoDS_Shape s2)
        {
            if (s2 == null || s2.IsNull()) return s1;
            if (s1 == null || s1.IsNull()) return s2;
            var b = new OCBRep_Builder();
            var c = new OCTopoDS_Compound();
            b.MakeCompound(c);
            b.Add(c, s1);
            b.Add(c, s2);
            return c;
        }
    }
}
