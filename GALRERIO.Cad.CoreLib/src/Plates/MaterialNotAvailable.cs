/*
 * Error-level item check raised when a plate's assigned material is not available.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class MaterialNotAvailable:ItemCheckError
    {
        private MaterialNotAvailable() : base(TR.Scan("Plate has a material assigned that is not available"), TR.Scan("Material not available"), ErrorLevel.Error)
        {
        }
        /// <summary>
        /// The constructor is private, so this property is the only way to get one.
        /// </summary>
        public static MaterialNotAvailable Exception => new MaterialNotAvailable();
    }
}
