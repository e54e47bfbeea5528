/*
 * Error-level item check raised when a plate is too large for the silk step.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class PlateTooLargeForSilk : ItemCheckError
    {
        private PlateTooLargeForSilk() : base(TR.Scan("The plate is too large to silk"), TR.Scan("Plate too large to silk"), ErrorLevel.Error)
        {
        }
        /// <summary>
        /// Each read of this property returns a new instance.
        /// </summary>
        public static PlateTooLargeForSilk Exception => new PlateTooLargeForSilk();
    }
}
