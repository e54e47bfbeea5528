/*
 * Two-state status; NotCalculated is 0 and so the default.
 */
namespace GALRERIO.Cad.CoreLib.Import
{
    public enum TubeCandidateStatus
    {
        NotCalculated = 0,
        Calculated = 1,
    }
}
