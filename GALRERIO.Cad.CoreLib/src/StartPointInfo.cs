/*
 * Holds one start-point hint that can be matched against another by point equality, copied under a
 * transform, or transformed in place.
 */
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    using BELTETRA.OCDotNet;

    public class StartPointInfo
    {
        public StartPointInfo(OCgp_Pnt point)
        {
            StartPointHint = point;
        }
        public OCgp_Pnt StartPointHint { get; private set; }

        /// <summary>
        /// A null other never matches; otherwise EqualPoint on the two hints decides.
        /// </summary>
        public bool Match(StartPointInfo other)
        {
            if (other == null)
                return false;
            return other.StartPointHint.EqualPoint(StartPointHint);
        }

        public StartPointInfo Clone(OCgp_Trsf transform)
        {
            return new StartPointInfo(StartPointHint.Transformed(transform));
        }

        /// <summary>
        /// Changes this instance, unlike Clone, and leaves a null hint untouched.
        /// </summary>
        public void Transform(OCgp_Trsf transForm)
        {
            if (StartPointHint != null)
            {
                StartPointHint = StartPointHint.Transformed(transForm);
            }
        }
    }
}
