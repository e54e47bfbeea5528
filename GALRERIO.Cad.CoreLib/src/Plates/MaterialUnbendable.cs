/*
 * Error-level item check raised when a plate's material cannot be bent.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class MaterialUnbendable : ItemCheckError
    {
        private MaterialUnbendable() : base(TR.Scan("This material can't be bend "), TR.Scan("Material can't be bend"), ErrorLevel.Error)
        {
        }

        /// <summary>
        /// Each read of this property returns a new instance.
        /// </summary>
        public static MaterialUnbendable Exception => new MaterialUnbendable();
    }
}
