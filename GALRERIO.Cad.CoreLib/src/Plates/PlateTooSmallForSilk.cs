/*
 * Error-level item check raised when a plate is too small for the silk step.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class PlateTooSmallForSilk : ItemCheckError
    {
        private PlateTooSmallForSilk() : base(TR.Scan("The plate is too small to silk"), TR.Scan("Plate too small to silk"), ErrorLevel.Error)
        {
        }
        /// <summary>
        /// Each read of this property returns a new instance.
        /// </summary>
        public static PlateTooSmallForSilk Exception => new PlateTooSmallForSilk();
    }
}
