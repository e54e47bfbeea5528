/*
 * Stores a `TubeData` in a nested archive dictionary and reads it back. The axis goes through
 * `AddAx2`, the length is a plain value and the profile is a byte array.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CCUtils;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public static class TubeDataSerialize
    {
        public static void AddTubeData(this DataDictionary dd, string name, TubeData data)
        {
            DataDictionary valueData = new DataDictionary();
            valueData.AddAx2("Axis", data.Axis2);
            valueData.AddValue("Length", data.Length);
            // The profile is kept as raw bytes and rebuilt with `Profile2D.FromByteArray`, so both
            // sides must use the same byte format.
            valueData.AddValue("Profile", data.Profile.ToByteArray());

            dd.AddValue(name, valueData);
        }

        public static TubeData GetTubeData(this DataDictionary dd, string name)
        {
            DataDictionary valueData = dd.GetValue<DataDictionary>(name);
            BELTETRA.OCDotNet.OCgp_Ax2 axis = valueData.GetAx2("Axis");
            double length = valueData.GetDouble("Length");
            byte[] profileBytes = valueData.GetValue<byte[]>("Profile");
            Profile2D profile = Profile2D.FromByteArray(profileBytes);

            return new TubeData(axis, length, profile);
        }
    }
}
