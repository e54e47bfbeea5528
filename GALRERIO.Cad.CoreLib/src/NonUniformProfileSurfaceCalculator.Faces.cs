namespace GALRERIO.Cad.CoreLib;

using System;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

public partial class NonUniformProfileSurfaceCalculator
{
    /// <summary>
    /// The first face of the shell whose surface is a T (trimmed ones count by the surface they
    /// trim), with that surface; null when there is none.
    /// </summary>
    static Tuple<OCTopoDS_Face, T> FindFaceBySurfaceType<T>(OCTopoDS_Shape shell) where T : OCGeom_Surface
    {
        foreach (OCTopoDS_Face face in OCIt.Faces(shell))
        {
            T surface = new FaceInfo(face).GetSurfaceOfType<T>();
            if (surface != null)
            {
                return Tuple.Create(face, surface);
            }
        }
        return null;
    }
}
