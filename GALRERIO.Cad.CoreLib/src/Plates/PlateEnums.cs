/*
 * Declares plate enumerations; in each the 0 member, Ignored, DontCare or NotUnbend, is the
 * default of an unset field.
 */
namespace GALRERIO.Cad.CoreLib.Plates
{
    public enum CompoundType
    {
        Ignored = 0,
        EngravingLines = 1,
        OpenCuttings = 2,
    }

    public enum GrindingDirectionType
    {
        DontCare = 0,
        X = 1,
        Y = 2,
    }

    /// <summary>
    /// Only OK marks success, and NotUnbend at 0 means no unbend result was set.
    /// </summary>
    public enum UnbendResultType
    {
        NotUnbend = 0,
        OK = 1,
        NoMaterial = 2,
        NoMachine = 3,
        NoKFactorFound = 4,
        NOUnfoldedShape = 5,
        UnknownFailure = 6,
    }
}
