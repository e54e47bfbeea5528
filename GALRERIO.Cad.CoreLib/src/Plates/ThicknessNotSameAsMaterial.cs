/*
 * Error-level item check raised when a plate's thickness does not match its material.
 */
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class ThicknessNotSameAsMaterial : ItemCheckError
    {
        private ThicknessNotSameAsMaterial() : base(TR.Scan("Thickness of plate does not correspond to material"), TR.Scan("Wrong thickness"), ErrorLevel.Error)
        {

        }
        /// <summary>
        /// Each read of this property returns a new instance.
        /// </summary>
        public static ThicknessNotSameAsMaterial Exception => new ThicknessNotSameAsMaterial();
    }
}
