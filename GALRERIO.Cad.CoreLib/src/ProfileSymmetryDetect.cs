/*
 * Derives symmetry data for a 2D section contour from its wire's linear properties: principal
 * properties, whether a symmetry point or axis exists within 0.001, the centre of mass, and
 * whether principal axes are parallel to a coordinate axis. Detect computes the properties, and
 * the SymmetryInfo constructor does all evaluation, exposing results as read-only properties.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// 截面的对称信息
    /// </summary>
    public class SymmetryInfo
    {
        public SymmetryInfo(OCGProp_GProps props, Contour2D contour)
        {
            Props = props;
            PrincipalProp = Props.PrincipalProperties();

            //竖向对称，横向对称，围绕中心的转动对称
            var tolerance = 0.001;
            HasSymmetryPoint = PrincipalProp.HasSymmetryPoint(tolerance);
            HasSymmetryAxis = PrincipalProp.HasSymmetryAxis(tolerance);

            CenterOfMass = Props.CentreOfMass();

            Contour = contour;

            // Axis orientation is tested only when symmetry is missing: with a symmetry point all
            // three flags stay false, and with a symmetry axis but no point only the first axis is
            // tested.
            if(!HasSymmetryPoint)
            {
                FirstIsOrthogonal = IsOrtho(PrincipalProp.FirstAxisOfInertia());
                if(!HasSymmetryAxis)
                {
                    SecondIsOrthogonal = IsOrtho(PrincipalProp.SecondAxisOfInertia());
                    ThirdIsOrthogonal = IsOrtho(PrincipalProp.ThirdAxisOfInertia());
                }
            }
        }

        /// <summary>
        /// Converts the axis vector to a direction and compares it with the global X, Y and Z
        /// directions using EqualDir.
        /// </summary>
        private bool IsOrtho(OCgp_Vec vec)
        {
            var dir = vec.ToDir();
            return dir.EqualDir(OCGP.XDir()) ||
                dir.EqualDir(OCGP.YDir()) ||
                dir.EqualDir(OCGP.ZDir());
        }

        public OCGProp_PrincipalProps PrincipalProp { get; }
        public OCGProp_GProps Props { get; }
        /// <summary>
        /// 整个截面是否具有对称点
        /// </summary>
        public bool HasSymmetryPoint { get; }
        /// <summary>
        /// 整个截面是否具有对称轴
        /// </summary>
        public bool HasSymmetryAxis { get; }
        /// <summary>
        /// 截面轮廓
        /// </summary>
        public Contour2D Contour { get; }
        /// <summary>
        /// 质心
        /// </summary>
        public OCgp_Pnt CenterOfMass { get; }
        /// <summary>
        /// 第一惯性主轴是否与坐标轴平行
        /// </summary>
        public bool FirstIsOrthogonal { get; }
        /// <summary>
        /// 第二惯性主轴是否与坐标轴平行
        /// </summary>
        public bool SecondIsOrthogonal { get; }
        /// <summary>
        /// 第三惯性主轴是否与坐标轴平行
        /// </summary>
        public bool ThirdIsOrthogonal { get; }
    }

    /// <summary>
    /// 截面对称性探测
    /// </summary>
    static public class ProfileSymmetryDetect
    {
        static public SymmetryInfo Detect(Contour2D contour)
        {
            var props = new OCGProp_GProps();
            // Linear properties integrate along the wire's edges, so the values reflect the
            // outline's length rather than the enclosed area.
            OCBRepGProp.LinearProperties(contour.Wire, props);
            return new SymmetryInfo(props,contour);
        }
    }
}
