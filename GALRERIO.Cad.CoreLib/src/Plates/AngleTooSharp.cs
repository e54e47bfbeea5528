/*
 * Error-level item check for a too-sharp angle; each read of Exception returns a fresh instance.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class AngleTooSharp : ItemCheckError
    {
        private AngleTooSharp() : base(TR.Scan("Angle too sharp (<35°)"), ErrorLevel.Error)
        {
        }

        public static AngleTooSharp Exception => new AngleTooSharp();
    }
}
