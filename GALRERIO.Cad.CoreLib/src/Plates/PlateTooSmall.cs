/*
 * Error-level item check raised when a plate is under the size allowed for its material.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class PlateTooSmall : ItemCheckError
    {
        private PlateTooSmall() : base(TR.Scan("The plate is too small for the chosen material"), TR.Scan("Plate too small"), ErrorLevel.Error)
        {

        }
        /// <summary>
        /// Each read of this property returns a new instance.
        /// </summary>
        public static PlateTooSmall Exception => new PlateTooSmall();
    }
}
