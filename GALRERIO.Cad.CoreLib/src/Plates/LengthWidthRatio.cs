/*
 * Warning-level item check raised when a plate is too narrow for its length.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class LengthWidthRatio : ItemCheckError
    {
        /// <summary>
        /// The long text gives the advised minimum width for each length band; the short text is
        /// the compact label.
        /// </summary>
        private LengthWidthRatio() : base(TR.Scan("The plate is too small for the length. Minimum advised dimensions to avoid warp and difference in tolerances are:{nl}   >15mm for 0-750{nl}   >40mm for 750-1500{nl}   >60mm for 1500-3000"), TR.Scan("Too small for the length"), ErrorLevel.Warning)
        {

        }
        public static LengthWidthRatio Exception => new LengthWidthRatio();
    }
}
