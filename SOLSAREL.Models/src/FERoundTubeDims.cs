/*
 * Holds the listed wall thickness and diameter values for round tubes as public static arrays,
 * each in ascending order.
 */
namespace SOLSAREL.Models
{
    public static class FERoundTubeDims
    {
        /// <summary>
        /// This list holds every rectangular tube thickness, plus 0.2 at the low end and six more
        /// values from 8.8 to 16 at the high end.
        /// </summary>
        public static double[] WallThckness = new double[]
        {
            0.2, 0.5, 0.6, 0.8,
            1, 1.2, 1.4, 1.6, 1.8,
            2, 2.3, 2.6, 2.9,
            3.2, 3.6,
            4, 4.5,
            5, 5.4, 5.6, 6.3, 7.1,
            8.0,

            8.8, //只存在于《钢结构制作、安装与验收规范》
            10.0,//只存在于《钢结构制作、安装与验收规范》
            11.0,//只存在于《钢结构制作、安装与验收规范》
            12.5,//只存在于《钢结构制作、安装与验收规范》
            14.2,//只存在于《钢结构制作、安装与验收规范》
            16.0 //只存在于《钢结构制作、安装与验收规范》
            };
        /// <summary>
        /// The values run from 6.35 to 139.7 and mix fractional sizes such as 6.35 or 48.3 with
        /// whole ones.
        /// </summary>
        public static double[] Diam = new double[]
        {
            6.35,10.2,12,12.7,//《钢结构制作、安装与验收规范》  
            13.5,14, 16,17.2,18, 
            19, 20,21.3,22 ,//《钢结构制作、安装与验收规范》
            25,25.4, 26.9,30,
            31.8,32, 33.7,35,38,
            40, 42.4,44.5,48.3,
            51,54, 57,60.3,
            63.5,
            70,73,76.1,82.5,
            88.9,101.6,108,114.3,
            121,127,133, 139.7
            //只存在于《钢结构制作、安装与验收规范》
        };
    }
}
