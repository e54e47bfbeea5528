namespace UpdateLib
{
    /// <summary>
    /// How the program is to be started: from the local installation, or after an update.
    /// </summary>
    public enum StartType
    {
        Local,
        Update
    }
}
