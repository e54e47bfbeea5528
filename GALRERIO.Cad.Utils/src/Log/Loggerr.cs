using GALRERIO.Cad.Logger;

namespace GALRERIO.Cad.Utils.Log;

/// <summary>
/// Writes a labelled value to the program's log.
/// </summary>
public static class Loggerr
{
    public static void Info(string label, string value)
    {
        Logger.Logger.LogMessage(label + value);
    }
}
