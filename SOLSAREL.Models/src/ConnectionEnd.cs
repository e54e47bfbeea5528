using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using System;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Indication of which ends of two tube parts are connected
    /// </summary>
    public class ConnectionEnd
    {
        /// <summary>
        /// Index of FETube connection end. 0 or 1
        /// </summary>
        public int Index1;
        /// <summary>
        /// Index of FETube connection end. 0 or 1
        /// </summary>
        public int Index2;

        /// <summary>
        /// Ends are compared within 0.001 in the order P1-P1, P1-P2, P2-P1, P2-P2, and the first
        /// match wins. Returns null when the parts share no end.
        /// </summary>
        public static ConnectionEnd GetConected(FETubePart a, FETubePart b)
        {   
            double tol = 0.001;
            if (a.P1.EqualPoint(b.P1, tol))
            {
                return new ConnectionEnd() { Index1 = 0, Index2 = 0 };
            }
            else if(a.P1.EqualPoint(b.P2, tol))
            {
                return new ConnectionEnd() { Index1 = 0, Index2 = 1 };
            }
            else if (a.P2.EqualPoint(b.P1, tol))
            {
                return new ConnectionEnd() { Index1 = 1, Index2 = 0 };
            }
            else if (a.P2.EqualPoint(b.P2, tol))
            {
                return new ConnectionEnd() { Index1 = 1, Index2 = 1 };
            }
            return null;
        }
    }
}
