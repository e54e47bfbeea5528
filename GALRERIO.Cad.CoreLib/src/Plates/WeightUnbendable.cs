/*
 * Error-level item check raised when a plate is heavier than the bending weight limit.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class WeightUnbendable : ItemCheckError
    {
        private WeightUnbendable() : base(TR.Scan("Weight of plate can't be bend  (max. 40 kg)"), TR.Scan("Plate too heavy to bend"), ErrorLevel.Error)
        {

        }
        /// <summary>
        /// Each read of this property returns a new instance.
        /// </summary>
        public static WeightUnbendable Exception => new WeightUnbendable();
    }
}
