/*
 * Warning-level item check saying that silk will scratch the plate surface.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class SilkSurfaceWarning : ItemCheckError
    {
        private SilkSurfaceWarning() : base(TR.Scan("Silk will result in a scratched surface"), TR.Scan("Grinding surface"), ErrorLevel.Warning)
        {
        }
        /// <summary>
        /// Each read of this property returns a new instance.
        /// </summary>
        public static SilkSurfaceWarning Exception => new SilkSurfaceWarning();
    }
}
