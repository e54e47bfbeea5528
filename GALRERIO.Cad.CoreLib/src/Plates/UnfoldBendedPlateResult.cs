/*
 * Holds the outcome of unfolding a bent plate: the flat shell shape, K-factor notes and a result
 * type. It stores itself in a DataDictionary, or is restored from one, under a single fixed key,
 * with the shape kept as an index into a ShapeSet.
 */
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WindMill.Archive;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class UnfoldBendedPlateResult
    {
        static string NAME_OF_DATA_DICT = "UnfoldBendedPlateResult.v1.dd";
        public UnbendResultType UnbendResultype;
        public BELTETRA.OCDotNet.OCTopoDS_Shape UnfoldedShellShape;
        public List<string> KFactorInfo = new List<string>();

        /// <summary>
        /// KFactorInfo is set to null here, overriding the field's empty list.
        /// </summary>
        public static UnfoldBendedPlateResult Create(UnbendResultType t)
        {
            return new UnfoldBendedPlateResult
            {
                UnfoldedShellShape = null,
                KFactorInfo = null,
                UnbendResultype = t
            };
        }

        /// <summary>
        /// Returns null when the algorithm's outer shell produced no unfolded shape.
        /// </summary>
        public static UnfoldBendedPlateResult FromAlgo(UnfoldBendedPlateAlgo algo, UnbendResultType t)
        {
            UnfoldBendedPlateResult result = null;
            if (algo.OuterShell.UnfoldedShape != null)
            {
                result = new UnfoldBendedPlateResult();
                result.UnfoldedShellShape = algo.OuterShell.UnfoldedShape;
                result.KFactorInfo = algo.KFactorInfo;
                result.UnbendResultype = t;
            }

            return result;
        }

        /// <summary>
        /// Returns null if the key is absent. A missing KFactorInfo leaves the field's empty list,
        /// and a missing result type reads as OK.
        /// </summary>
        public static UnfoldBendedPlateResult FromDataDictionary(DataDictionary d, ShapeSet shapeSet)
        {
            UnfoldBendedPlateResult result = null;
            if (d.Contains(NAME_OF_DATA_DICT))
            {
                var dd = d.GetValue(NAME_OF_DATA_DICT) as DataDictionary;
                result = new UnfoldBendedPlateResult();
                result.UnfoldedShellShape = shapeSet[dd.GetInt32("UnfoldedShape.Index")];

                if (dd.Contains("KFactorInfo"))
                {
                    result.KFactorInfo = new List<string>((string[])dd.GetValue("KFactorInfo"));
                }
                
                result.UnbendResultype = UnbendResultType.OK;
                if (dd.Contains("UnbendResultype"))
                {
                    result.UnbendResultype = GetResultType(dd, dd.GetString("UnbendResultype"));
                }
            }

            return result;
        }

        /// <summary>
        /// A name that is not a member of UnbendResultType maps to NotUnbend instead of throwing.
        /// </summary>
        private static UnbendResultType GetResultType(DataDictionary dd, string key)
        {
            try
            {
                return (UnbendResultType)Enum.Parse(typeof(UnbendResultType), key);
            }
            catch
            {
                return UnbendResultType.NotUnbend;
            }
        }

        /// <summary>
        /// The shape is added to the ShapeSet and only its index is stored. The result type is
        /// stored by name so FromDataDictionary can parse it back.
        /// </summary>
        public void AddToDataDictionary(DataDictionary d, ShapeSet shapeSet)
        {
            var dd = new DataDictionary();

            dd.AddValue("UnfoldedShape.Index", shapeSet.Add(UnfoldedShellShape));

            if (KFactorInfo != null)
            {
                dd.AddValue("KFactorInfo", KFactorInfo.ToArray());
            }

            dd.AddValue("UnbendResultype", UnbendResultype.ToString());

            d.AddValue(NAME_OF_DATA_DICT, dd);
        }
    }
}
