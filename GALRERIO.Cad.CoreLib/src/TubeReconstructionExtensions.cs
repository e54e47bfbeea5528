/*
 * Plain data holders for tube reconstruction. TubeParams pairs a tube with two parameters that
 * start at 0 and are set together by SetParams. TubeReconstructionResult carries outer shell,
 * inner shell and a display shape.
 */
using System.Collections.Concurrent;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Logger;
using GALRERIO.Cad.Utils;
using WindMill.StructStorage;

namespace GALRERIO.Cad.CoreLib
{
    public class TubeParams
    {
        public Tube Tube;
        public double Param1 = 0;
        public double Param2 = 0;
        public TubeParams(Tube tube)
        {
            Tube = tube;
        }
        public void SetParams(double p1, double p2)
        {
            Param1 = p1;
            Param2 = p2;
        }
    }
    public class TubeReconstructionResult
    {
        public OCTopoDS_Shape OuterShell;
        public OCTopoDS_Shape InnerShell;
        public OCTopoDS_Shape WysiwygShape;
    }
}
