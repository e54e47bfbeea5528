/*
 * Classifies the start and end cuts of a tube by the number and shape of their side faces.
 * MustReverse reports true when the end cut ranks as more complex than the start cut.
 */
namespace GALRERIO.Cad.CoreLib
{
    using System;
    using System.Linq;

    using BELTETRA.OCDotNet;

    using GALRERIO.Cad.CCUtils;

    public class CheckTubeSide
    {
        /// <summary>
        /// The numeric values order the types from most complex (Complex = 1) to simplest
        /// (StraightCut = 4), and MustReverse compares them by that order.
        /// </summary>
        public enum EndType
        {
            Complex = 1,
            SingleFace,
            SinglePlane,
            StraightCut,
        }

        /// <summary>
        /// Builds the tube's holes on first use and stores them on the tube; returns false if none
        /// can be created. Example: a start of StraightCut (4) and an end of Complex (1) give 1
        /// &lt; 4, so true; equal types give false.
        /// </summary>
        public static bool MustReverse(Tube tube)
        {
            var th = tube.TubeHoles;
            if (th == null)
            {
                th = TubeHoles.CreateHoles(tube);
                tube.TubeHoles = th;
            }

            if (th == null)
            {
                return false;
            }

            var beginType = GetEndType(th.StartContour);
            return GetEndType(th.EndContour) < beginType;
        }

        /// <summary>
        /// A single planar face whose axis direction at its UV midpoint is parallel to the tube
        /// direction within 0.001 is a StraightCut. A tilted plane is SinglePlane, and a single
        /// non-planar face is SingleFace. Zero faces or several faces give Complex.
        /// </summary>
        public static EndType GetEndType(TubeHole tubeHole)
        {
            if (tubeHole.HoleType != HoleType.EndContour && tubeHole.HoleType != HoleType.StartContour)
            {
                throw new Exception("tubeHole must be start or end hole");
            }

            var faces = OCIt.Faces(tubeHole.SideFacesCompound).ToList();
            if (faces.Count == 1)
            {
                var face = faces[0];
                var surf = face.Surface();
                if (surf is OCGeom_Plane)
                {
                    var ax = face.GetAxisAtUVMid();
                    if (ax.Direction().IsParallel(tubeHole.Tube.Dir, 0.001))
                    {
                        return EndType.StraightCut;
                    }
                    else
                    {
                        return EndType.SinglePlane;
                    }
                }
                else
                {
                    return EndType.SingleFace;
                }
            }

            return EndType.Complex;
        }
    }
}
