/*
 * Error-level item check raised when a plate exceeds the size allowed for its material.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class PlateTooLarge : ItemCheckError
    {
        private PlateTooLarge() : base(TR.Scan("The plate is too large for the chosen material"), TR.Scan("Plate too large"), ErrorLevel.Error)
        {

        }
        /// <summary>
        /// Each read of this property returns a new instance.
        /// </summary>
        public static PlateTooLarge Exception => new PlateTooLarge();
    }
}
