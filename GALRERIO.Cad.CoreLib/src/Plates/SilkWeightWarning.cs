/*
 * Error-level item check raised when a plate is heavier than the silk weight limit.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class SilkWeightWarning : ItemCheckError
    {
        private SilkWeightWarning() : base(TR.Scan("Weight of plate can't be silked (max. 40 kg)"), TR.Scan("Plate too heavy to silk"), ErrorLevel.Error)
        {
        }
        /// <summary>
        /// Despite the Warning name, the level passed is Error.
        /// </summary>
        public static SilkWeightWarning Exception => new SilkWeightWarning();
    }
}
