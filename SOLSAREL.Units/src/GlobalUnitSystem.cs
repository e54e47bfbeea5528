/*
 * Holds the program-wide display unit choice, converts between internal millimeter lengths and
 * that display unit, and saves or restores the choice through ResourceManager. The static
 * constructor loads the stored unit names once, before first use. Later changes are kept only if
 * Store is called. Replacing Units raises UnitSystemChanged so listeners can refresh.
 */
using SOLSAREL.Config;
using System;
using System.Globalization;

namespace SOLSAREL.Units
{
    /// <summary>
    /// A new instance defaults to meters and cubic meters, the first enum value. GlobalUnitSystem
    /// sets millimeters and barrels before it reads storage.
    /// </summary>
    public class UnitSystem
    {
        public VolumeUnit Volume;
        public LengthUnit Length = LengthUnit.Meter;
    }
    public static class GlobalUnitSystem
    {
        /// <summary>
        /// Persisted form holding enum names as strings, which the constructor reads back with
        /// Enum.TryParse.
        /// </summary>
        public class UnitStore
        {
            public string Length;
            public string Volume;
        }
        private static UnitSystem units = new UnitSystem();
        /// <summary>
        /// Key under which the unit choice is stored and looked up.
        /// </summary>
        private static string StorageID = "GlobalUnitSystem.2";
        public static event Action UnitSystemChanged;

        public static UnitSystem Units
        {
            get
            {
                return units;
            }
            // Only assigning a whole UnitSystem raises the event; changing fields of the current
            // instance does not.
            set
            {
                units = value;
                RaiseChanged();
            }
        }

        #region Conversion Methods
        /// <summary>
        /// Converts internal millimeters to the current display unit, e.g. 2500 with display meters
        /// gives 2.5.
        /// </summary>
        public static double ToDisplayLength(this double dblValue)
        {
            return dblValue.ConvertLength(Converter.InternalLength, Units.Length);
        }
        public static double ToDisplayLength(this double dblValue, int decimals)
        {
            return Math.Round(dblValue.ToDisplayLength(), decimals);
        }
        public static string ToDisplayLengthStringWithUnits(this double dblValue, int decimals)
        {
            // Produces text such as "2.5 [mtr]" using the label of the current display unit.
            return string.Format("{0} [{1}]", dblValue.ToDisplayLengthString(decimals), GlobalUnitSystem.LengthName());
        }
        public static string ToDisplayLengthString(this double dblValue, int decimals)
        {
            return dblValue.ToDisplayLength(decimals).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        public static double ToInternalLength(this double lengthValue)
        {
            // Inverse of ToDisplayLength: a value given in display units becomes millimeters.
            return lengthValue.ConvertLength(Units.Length, Converter.InternalLength);
        }
        public static string LengthName()
        {
            return Converter.LenghtNames[Units.Length];
        }
        #endregion

        private static void RaiseChanged()
        {
            // The event is null when nobody has subscribed, and invoking it then would throw
            // NullReferenceException.
            if (UnitSystemChanged != null)
                UnitSystemChanged();
        }

        public static void Store()
        {
            // Uses ToString so the names match what Enum.TryParse expects when they are loaded.
            UnitStore us = new UnitStore
            {
                Length = units.Length.ToString(),
                Volume = units.Volume.ToString(),
            };
            ResourceManager.StoreObject(StorageID, us);
        }

        static GlobalUnitSystem()
        {
            // Static field initializers have already run; both branches below replace this
            // instance again.
            units = new UnitSystem();


            if (ResourceManager.Exist(StorageID))
            {
                // A stored name that no longer exists in the enum keeps the default for that unit.
                UnitStore us = ResourceManager.GetObject(StorageID, null) as UnitStore;
                // Defaults are set first, so if the stored object is not a UnitStore, us is null
                // and millimeters and barrels remain.
                units = new UnitSystem() { Length = LengthUnit.Milimeter, Volume = VolumeUnit.Barrels };
                LengthUnit length;
                VolumeUnit volume;
                if (us != null && Enum.TryParse(us.Length, out length))
                    units.Length = length;
                if (us != null && Enum.TryParse(us.Volume, out volume))
                    units.Volume = volume;
            }
            else
            {
                units = new UnitSystem()
                {
                    Length = LengthUnit.Milimeter,
                    Volume = VolumeUnit.Barrels
                };
            }
        }
    }


}
