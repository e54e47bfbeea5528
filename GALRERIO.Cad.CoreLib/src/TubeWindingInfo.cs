/*
 * Plain container of public fields for one tube winding: its location, two zero lines, profile
 * points in 3D and 2D, and an X range with length.
 */
namespace GALRERIO.Cad.CoreLib
{
    using BELTETRA.OCDotNet;
    using System.Collections.Generic;

    public class TubeWindingInfo
    {
        public double Deflection;
        public OCTopLoc_Location WindingLocation;
        public OCTopoDS_Edge Zero2DLine0;
        public OCTopoDS_Edge Zero2DLine1;
        public List<OCgp_Pnt> ProfilePoints3D;
        public List<OCgp_Pnt2d> ProfilePoints2D;

        public double X0;
        public double X1;
        public double TubeWindingLength;
    }

}
