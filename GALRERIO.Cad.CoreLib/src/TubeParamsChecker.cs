/*
 * Defines the errors reported when a tube fails a parameter check: material problems, a missing or
 * out-of-range corner radius, or a bad length. Each type hides its constructor and exposes a
 * static Exception member that builds a new instance at Error level with translated messages. The
 * length errors pass only a long message, with no short one.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using static GALRERIO.Cad.CoreLib.CheckRectangualProfileForValidRadius;


namespace GALRERIO.Cad.CoreLib
{
    public class NoTubeMaterial : ItemCheckError
    {
        private NoTubeMaterial() : base(TR.Translate("Tube has no material assigned"), TR.Translate("No material"), ErrorLevel.Error) { }

        /// <summary>
        /// A property, so each read builds a new object.
        /// </summary>
        public static NoTubeMaterial Exception => new NoTubeMaterial();
    }

    public class TubeRectangularWithNoRadius : ItemCheckError
    {
        private TubeRectangularWithNoRadius() : base(TR.Translate("Tube has no corner radius"), TR.Translate("No radius"), ErrorLevel.Error) { }

        public static TubeRectangularWithNoRadius Exception => new TubeRectangularWithNoRadius();
    }

    public class TubeRectangularWithInvalidRadius : ItemCheckError
    {
        private TubeRectangularWithInvalidRadius(string message, string shortMessage) : base(message, shortMessage, ErrorLevel.Error) { }

        /// <summary>
        /// Maps a corner check result to an error. TooBig and TooSmall get their own messages, and
        /// NoCornerRadius reuses TubeRectangularWithNoRadius. Any other kind returns null, so
        /// callers must handle a null result.
        /// </summary>
        public static ItemCheckError Exception(CornerKind kind)
        {
            switch (kind)
            {
                case CornerKind.TooBig:
                    return new TubeRectangularWithInvalidRadius(TR.Translate("Tube has corner radius that is too big (outer radius/thickness > 2.0)"), TR.Translate("TubeRadius too big"));
                case CornerKind.TooSmall:
                    return new TubeRectangularWithInvalidRadius(TR.Translate("Tube has corner radius that is too small (outer radius/thickness < 2.0)"), TR.Translate("TubeRadius too small"));
                case CornerKind.NoCornerRadius:
                    return TubeRectangularWithNoRadius.Exception;
                default:
                    return null;
            }
        }
    }

    public class TubeMaterialNotAvailable : ItemCheckError
    {
        private TubeMaterialNotAvailable() : base(TR.Translate("Tube has a material assigned that is not available"), TR.Translate("Material not available"), ErrorLevel.Error) { }

        public static TubeMaterialNotAvailable Exception => new TubeMaterialNotAvailable();
    }

    public class TubeMaterialExpired : ItemCheckError
    {
        private TubeMaterialExpired() : base(TR.Translate("Tube has a material that is expired"), TR.Translate("Material expired"), ErrorLevel.Error) { }

        public static TubeMaterialExpired Exception => new TubeMaterialExpired();
    }

    public class TubeTooLong : ItemCheckError
    {
        private TubeTooLong() : base(TR.Translate("Tube is too long"), ErrorLevel.Error) { }

        public static TubeTooLong Exception => new TubeTooLong();
    }

    public class TubeTooShort : ItemCheckError
    {
        private TubeTooShort() : base(TR.Translate("Tube is too short"), ErrorLevel.Error) { }
        public static TubeTooShort Exception => new TubeTooShort();
    }
}
