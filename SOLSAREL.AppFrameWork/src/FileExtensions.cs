/*
 * A table of known file extensions, indexed by the int constants below, with helpers that test a
 * path or extension against it without regard to case. Only the first four entries, Part through
 * Frame, get file associations and dialog filters, and GetFileTypeDescription searches only those.
 * The association and filter arrays are built on first use and then reused.
 */
using SOLSAREL.AppFrameWork;
using System.IO;

namespace SOLSAREL.AppFrameWork
{
    public class FileExtensions
    {
        /// <summary>
        /// The order must match the constants below, because each constant is the index of its
        /// extension here.
        /// </summary>
        public static readonly string[] Extensions = { ".jd2part", ".jd2job", ".jd2pjob",
            ".jd2frame", ".stp",".step",".nc",".nc1"};

        public const int Part = 0;
        public const int TubeJob = 1;
        public const int PlateJob = 2;
        public const int Frame = 3;
        public const int Stp = 4;
        public const int Step = 5;
        public const int Nc = 6;
        public const int Nc1 = 7;

        public static void EnsureFileAssociations(string executableFilePath)
        {

            if (associations == null)
            {
                // Built only on the first call, so the executable path given then is kept for all
                // later calls.
                associations = new FileAssociation[]
                {
            new FileAssociation { Extension = Extensions[Part], ProgId = "SOLSAREL_PART_File",
                FileTypeDescription = "SOLSAREL Part File", ExecutableFilePath = executableFilePath},
            new FileAssociation {Extension = Extensions[TubeJob], ProgId = "SOLSAREL_JOB_File",
                FileTypeDescription = "SOLSAREL Tube Job File", ExecutableFilePath = executableFilePath},
            new FileAssociation {Extension = Extensions[PlateJob], ProgId = "SOLSAREL_PLATEJOB_File",
                FileTypeDescription = "SOLSAREL Plate Job File", ExecutableFilePath = executableFilePath},
            new FileAssociation {Extension = Extensions[Frame], ProgId = "SOLSAREL_FRAME_File",
                FileTypeDescription = "SOLSAREL Frame File", ExecutableFilePath = executableFilePath},

                };                
            }

            FileAssociations.EnsureAssociationsSet(associations);
        }

        public static bool IsFileType(int fileType, string filePath)
        {
            string fileExtension = Path.GetExtension(filePath);

            return IsTypeExtension(fileType,fileExtension);
        }

        public static string GetFileTypeDescription(string filePath) 
        {
            // Checks only indices Part through Frame, the ones that have association entries. It
            // reads associations, which stays null until EnsureFileAssociations has run, so that
            // call must come first.
            for (int i = 0; i <= Frame; i++)
            {
                if (IsFileType(i, filePath))
                    return associations[i].FileTypeDescription;
            }

            return null;
        }

        public static bool IsTypeExtension(int fileType, string extension)
        {             
            // Both sides are lowercased, so ".JD2PART" matches Part. The extension includes its
            // dot, as Path.GetExtension returns it, for example ".nc1" for "a.nc1".
            return Extensions[fileType].ToLower() == extension.ToLower();
        }


        public static bool IsFileExtensionKnown( string filePath)
        {
            string fileExtension = Path.GetExtension(filePath);

            return IsExtensionKnow(fileExtension);
        }

        public static bool IsExtensionKnow(string extension)
        {

            foreach (string ext in Extensions)
            {
                if (ext.ToLower() == extension.ToLower())
                    return true;
            }

            return false;
        }

        private  static FileAssociation[] associations = null;

        private static FileDlgFilter[] fileFilters = null;
        public static FileDlgFilter[] GetFileFilters()
        {
            if (fileFilters == null)
            {

                // Sized Frame+1 = 4, one slot for each of the program's own formats, filled by
                // index.
                fileFilters =new FileDlgFilter[Frame+1];
                fileFilters[Part] = new FileDlgFilter { Category="Part", Extension = FileExtensions.Extensions[FileExtensions.Part] };
                fileFilters[TubeJob] = new FileDlgFilter { Category = "Tube Job", Extension = FileExtensions.Extensions[FileExtensions.TubeJob] };
                fileFilters[PlateJob] = new FileDlgFilter { Category = "Plate Job", Extension = FileExtensions.Extensions[FileExtensions.PlateJob] };
                fileFilters[Frame] = new FileDlgFilter { Category = "Frame", Extension = FileExtensions.Extensions[FileExtensions.Frame] };
            }
            return fileFilters;
        }

    }
}
