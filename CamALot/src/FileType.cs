using SOLSAREL.AppFrameWork;

namespace VelviZa
{
    /// <summary>
    /// The file types the main window opens, as positions in FileExtensions.Extensions. That list
    /// has no IGES entry: Iges stands at ".stp", the other STEP spelling beside ".step", so both
    /// are imported as step files.
    /// </summary>
    public static class FileType
    {
        public const int PartCross = FileExtensions.Part;
        public const int Tubecam = FileExtensions.TubeJob;
        public const int Platecam = FileExtensions.PlateJob;
        public const int Frame = FileExtensions.Frame;
        public const int Step = FileExtensions.Step;
        public const int Iges = FileExtensions.Stp;
    }
}
