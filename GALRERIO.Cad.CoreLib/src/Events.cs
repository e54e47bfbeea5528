/*
 * Event argument types for plate notifications: one carries only the plate, the other also a
 * change type and an optional data object, which is null when the two-argument constructor is
 * used.
 */
namespace GALRERIO.Cad.CoreLib
{
    using System;
    using GALRERIO.Cad.CoreLib.Plates;

    public class PlateEventArgs : EventArgs
    {
        public PlateEventArgs(Plate plate)
        {
            this.Plate = plate;
        }
        /// <summary>
        /// Plate
        /// </summary>
        public Plate Plate { get; private set; }
    }

    public class PlateChangedArgs : EventArgs
    {
        private object _data;
        public PlateChangedArgs(Plate plate, PlateChangeType type) :this(plate, type, null)
        {
        }

        public PlateChangedArgs(Plate plate, PlateChangeType type, object data)
        {
            this.Plate = plate;
            this.PlateChangeType = type;
            _data= data;
        }

        /// <summary>
        /// PlateChangeType
        /// </summary>
        public PlateChangeType PlateChangeType { get; private set; }

        /// <summary>
        /// Returns the object given to the constructor as is, with no cast to a type.
        /// </summary>
        public object Data {get {
                return _data;
                }
        }

        /// <summary>
        /// Plate
        /// </summary>
        public Plate Plate { get; private set; }
    }
}
