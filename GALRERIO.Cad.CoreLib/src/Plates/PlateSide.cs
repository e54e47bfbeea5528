namespace GALRERIO.Cad.CoreLib.Plates
{
    using BELTETRA.OCDotNet;

    /// <summary>
    /// Structure containing information for generating a DXF file for a PlateSide shell.
    /// </summary>
    public class PlateSide
    {
        /// <summary>
        /// The open compounds hold edges that are not closed contours, kept apart from Shell for
        /// DXF export.
        /// </summary>
        public OCTopoDS_Shape Shell;
        public WireMappings WireMap;
        public OCTopoDS_Face PlanerFace;
        public OCTopoDS_Face AsBuildFace;
        public OCTopoDS_Compound OpenCuttings;
        public OCTopoDS_Compound OpenIgnored;
        public OCTopoDS_Compound OpenEngraved;
    }
}
