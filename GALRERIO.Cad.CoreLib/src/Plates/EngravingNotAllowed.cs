/*
 * Error-level item check raised when engraving is requested on a material that does not allow it.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class EngravingNotAllowed : ItemCheckError
    {
        private EngravingNotAllowed() : base(TR.Scan("Engraving is not allowed for this material"), TR.Scan("Engraving is not allowed"), ErrorLevel.Error)
        {

        }
        /// <summary>
        /// Each read builds a new instance, so callers never share one.
        /// </summary>
        public static EngravingNotAllowed Exception => new EngravingNotAllowed();
    }
}
