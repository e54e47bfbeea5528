/*
 * Keeps an offset wire in 2D and 3D form, together with the points of each wire and the offset
 * distance. The constructor takes the point lists from the wires. Transform moves all four with
 * one transformation, replacing each non-null member with its transformed result.
 */
using BELTETRA.OCDotNet;
using System.Collections.Generic;
using System.Linq;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public class WireOffset
    {
        public List<OCgp_Pnt2d> OffsetPoints2D { get; private set; }

        public OCTopoDS_Wire OffsetWire2D { get; private set; }

        public List<OCgp_Pnt> OffsetPoints3D { get; private set; }

        public OCTopoDS_Wire OffsetWire3D { get; private set; }

        public double Offset { get; private set; }


        public WireOffset(OCTopoDS_Wire offsetWire2D, OCTopoDS_Wire offsetWire3D, double offset)
        {
            OffsetWire2D = offsetWire2D;
            OffsetWire3D = offsetWire3D;

            OffsetPoints2D = offsetWire2D.PointsOfWire().To2D().ToList();
            OffsetPoints3D = offsetWire3D.PointsOfWire();

            Offset = offset;
        }



        /// <summary>
        /// Points and wires are transformed separately but with the same transformation, so they
        /// stay matched. Offset is left unchanged, even for a scaling transformation.
        /// </summary>
        public void Transform(OCgp_Trsf transForm)
        {
            if (OffsetPoints2D != null)
            {
                OffsetPoints2D = OffsetPoints2D.TransFormed(transForm).ToList();
            }
            if (OffsetWire2D != null)
            {
                OffsetWire2D = OffsetWire2D.Transformed(transForm).AsWire();
            }

            if (OffsetPoints3D != null)
            {
                OffsetPoints3D = OffsetPoints3D.TransFormed(transForm).ToList();
            }
            if (OffsetWire3D != null)
            {
                OffsetWire3D = OffsetWire3D.Transformed(transForm).AsWire();
            }

        }
    }
}
