/*
 * Plain settings for one file-type association: extension, program id, description and executable
 * path, plus an associate flag that defaults to true.
 */
namespace SOLSAREL.AppFrameWork
{
    public class FileAssociation
    {
        public string Extension { get; set; }
        public string ProgId { get; set; }
        public string FileTypeDescription { get; set; }
        public string ExecutableFilePath { get; set; }
        public bool AssociateWithAppliaction { get; set; } = true;
    }
}
