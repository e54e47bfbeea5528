/*
 * Pairs an outer and an inner wire on a tube with an optional compound of side faces and an
 * integer contour type. The type codes are hole, start, end and other. The static predicates
 * classify a type code, and the instance properties apply them to ContourType.
 */
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    public class WireOnTube
    {
        public const int CT_HOLE = 0;
        public const int CT_START = 1;
        public const int CT_END = 2;
        /// <summary>
        /// CT_OTHER matches none of the predicates, so IsHole, IsStart and IsEnd are all false for
        /// it.
        /// </summary>
        public const int CT_OTHER = 3;

        public static bool IsStartType(int type)
        {
            return type == CT_START;
        }

        public static bool IsEndType(int type)
        {
            return type == CT_END;
        }

        public static bool IsHoleType(int type)
        {
            return type == CT_HOLE;
        }


        /// <summary>
        /// Leaves SideFacesCompound null.
        /// </summary>
        public WireOnTube(OCTopoDS_Wire outerWire, OCTopoDS_Wire innerWire, int contourType)
            : this(outerWire, innerWire, null, contourType)
        {
        }

        public WireOnTube(OCTopoDS_Wire outerWire, OCTopoDS_Wire innerWire, OCTopoDS_Compound sideFacesCompound, int contourType)
        {
            OuterWire = outerWire;
            InnerWire = innerWire;
            SideFacesCompound = sideFacesCompound;
            ContourType = contourType;
        }

        public int ContourType { get; }
        public OCTopoDS_Wire OuterWire { get; }
        public OCTopoDS_Wire InnerWire { get; }
        public OCTopoDS_Compound SideFacesCompound { get; }

        /// <summary>
        /// Reversed is true exactly for end contours. Start, hole and other contours are not
        /// reversed.
        /// </summary>
        public bool Reversed => IsEnd;
        public bool IsHole => IsHoleType(ContourType);
        public bool IsStart => IsStartType(ContourType);
        public bool IsEnd => IsEndType(ContourType);
    }
}
