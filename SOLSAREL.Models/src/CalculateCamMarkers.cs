/*
 * Works out cam-marker positions along each tube of a frame and stores them on the tube. For every
 * frame point flagged as a cam marker, `MakeMakers` projects it onto the tube's centre wire. A
 * point counts only if it lies on that wire. Its distance from the wire start is then converted
 * into a length on the part and kept only if it falls within the part's straight length. The
 * constructor does all the work, so `Calculate` just creates an instance and discards it.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace SOLSAREL.Models
{
    public class CalculateCamMarkers
    {
        public static void Calculate(FEFrame frame)
        {
            new CalculateCamMarkers(frame);
        }

        private CalculateCamMarkers(FEFrame frame)
        {            
            IEnumerable<FEXYZPoint> points = frame.XyzPoints.Points;
            foreach (FETubeBase tube in frame.Parts)
            {                
                List<double> list = MakeMakers(tube,points);
                // A null list means no marker fell on this tube, and its existing markers are left
                // untouched.
                if (list != null)
                {
                    tube.SetMarkers(list);
                }
            }
        }

        private List<double> MakeMakers(FETubeBase part,IEnumerable<FEXYZPoint> xyzPoints)
        {
            // Passing true makes the curve parameter the arc length along the wire, so
            // `ext.Parameter()` below is a distance from the wire start.
            OCBRepAdaptor_CompCurve center3D = new OCBRepAdaptor_CompCurve(GetCenterWire(part), true);

            List<double> lengthOnCenters = new List<double>();

            foreach (FEXYZPoint xyz in xyzPoints)
            {
                if (xyz.CamMarker)
                {
                    OCgp_Pnt pnt = xyz.GetPoint();
                    OCExtrema_POnCurv ext = ProjectPointOnWire.GetMinimalExtreme(center3D, pnt);
                    // The nearest projection must coincide with the point itself, so points off
                    // the centre line are skipped.
                    if (ext != null && ext.Value().EqualPoint(pnt))
                    {
                        double wireLenghtFromStart = ext.Parameter();
                        double length = GetLength(part);
                        // Bent tubes map the wire length onto the unbent tube. Other part types
                        // get -1 here and from `GetLength`, so the range check below rejects them.
                        wireLenghtFromStart = GetLengthOnPart(part, wireLenghtFromStart);

                        if (wireLenghtFromStart >= 0 && wireLenghtFromStart <= length)
                        {
                            lengthOnCenters.Add(wireLenghtFromStart);
                        }
                    }
                }
            }
            // An empty result is turned into null so the caller can skip `SetMarkers`.
            List<double> result = null;
            if (lengthOnCenters.Count > 0)
            {
                result = lengthOnCenters;
            }
            return result;
        }

        private double GetLengthOnPart(FETubeBase part,double lengthOnWire)
        {
            if((part is FETubeStraightPart))
            {
                return lengthOnWire;
            }
            else
            {
                FEBendedTube bend = part as FEBendedTube;
                if(bend!=null)
                {
                    return bend.GetLengthOnUnbendTube(lengthOnWire);
                }
            }
            return -1;

        }

        private OCTopoDS_Wire GetCenterWire(FETubeBase part)
        {
            return part.GetCenterWire();
        }

        private double GetLength(FETubeBase part)
        {
            FETubeStraightPart line = part as FETubeStraightPart;
            if(line!=null)
            {
                return line.Lenght();
            }
            else
            {
                FEBendedTube bend = part as FEBendedTube;
                if (bend != null)
                {
                    return bend.TotalStraightLenght();
                }
            }
            return -1;

        }
    }
}
