/*
 * Holds the listed wall thickness, height and width values for rectangular tubes as public static
 * arrays, each in ascending order. Callers can change the entries because the arrays are not
 * readonly.
 */
namespace SOLSAREL.Models
{
    /// <summary>
    /// 方管尺寸范围
    /// 
    /// 按照《钢结构制作、安装与验收规范》
    /// </summary>
    public static class FERectTubeDims
    {
        public static double[] WallThckness = new double[]
        {
            0.5, 0.6, 0.8,
            1, 1.2, 1.4, 1.6, 1.8,
            2, 2.3, 2.6, 2.9,
            3.2, 3.6,
            4, 4.5,
            5, 5.4, 5.6, 6.3, 7.1,
            8.0
        };
        /// <summary>
        /// Height and Width contain the same seven values, from 20 to 80 in steps of 10.
        /// </summary>
        public static double[] Height = new double[]
        {
             20, 30,40, 50, 60,70,80
        };
        public static double[] Width = new double[]
        {
             20, 30,40, 50, 60,70,80
        };
    }
}
