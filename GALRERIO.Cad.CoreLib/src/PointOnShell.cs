using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// This class provides a calculated curve point at a certain position, along with a perpendicular vector to the connecting shell.
    /// </summary>
    public class PointOnShell
    {
        /// <summary>
        /// Directions are flipped to follow face orientation, so they point out of the material.
        /// </summary>
        public OCgp_Dir NormalToSide; //normal to side shell
        public OCgp_Dir NormalToShell; //normal to outer shell
        public OCgp_Dir EdgeDir; // tangent to edge on outer shell
        public OCgp_Pnt Point; // point on edge
        public OCgp_Dir ProjectDir;
        /// <summary>
        /// Angle between side and shell normals minus 90 degrees; 0 means the hole wall is square
        /// to the shell.
        /// </summary>
        public double Angle;
        /// <summary>
        /// Indices into the face lists of the side shell and shell; -1 when not found.
        /// </summary>
        public int SideFaceIndex = -1;
        public int ShellFaceIndex = -1;
        public PointOnCurve PointOnCurve = new PointOnCurve();
        public OCTopoDS_Face SideFace;
        public OCTopoDS_Face ShellFace;
        /// <summary>
        /// Number of faces sharing the edge; only the first of them is used.
        /// </summary>
        public int SideFaceCandidateCount;
        public int ShellFaceCandidateCount;
    }
}
