/*
 * Stores an OCgp_Trsf in a DataDictionary as a 4x4 double array and reads it back. SetTransform
 * writes the array made by ToArray, and GetTransform rebuilds the transform with ToTransformation.
 */
using WindMill.Archive;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public static class TransformSerialize
    {
        /// <summary>
        /// Reads only rows 0–2 of the array, which must be at least 3x4. Zero-based entry [0,3]
        /// becomes the transform's one-based Value(1,4), the translation along x.
        /// </summary>
        public static OCgp_Trsf ToTransformation(this double[,] array)
        {
            var tr = new OCgp_Trsf();
            tr.SetValues(
                array[0, 0], array[0, 1], array[0, 2], array[0, 3],
                 array[1, 0], array[1, 1], array[1, 2], array[1, 3],
                 array[2, 0], array[2, 1], array[2, 2], array[2, 3]
                );

            return tr;
        }

        /// <summary>
        /// The fourth row is all zeros and is never read back by ToTransformation, so only the 3x4
        /// part survives a round trip.
        /// </summary>
        public static double[,] ToArray(this OCgp_Trsf tr)
        {
            return new double[,]
            {
                {tr.Value(1,1),tr.Value(1,2),tr.Value(1,3),tr.Value(1,4) },
                {tr.Value(2,1),tr.Value(2,2),tr.Value(2,3),tr.Value(2,4) },
                {tr.Value(3,1),tr.Value(3,2),tr.Value(3,3),tr.Value(3,4) },
                {0d, 0d, 0d, 0d},
            };
        }



        /// <summary>
        /// A null transform writes nothing, so GetTransform returns null unless the name was
        /// already present.
        /// </summary>
        public static void SetTransform(this DataDictionary dictionary, string name, OCgp_Trsf tr)
        {
            if (tr is not null)
            {
                dictionary.AddValue(name, tr.ToArray());
            }
        }

        /// <summary>
        /// Returns null for a missing name instead of throwing.
        /// </summary>
        public static OCgp_Trsf GetTransform(this DataDictionary dictionary, string name)
        {
            if (dictionary.Contains(name))
            {
                return dictionary.GetValue<double[,]>(name).ToTransformation();
            }

            return null;
        }
    }
}
