using Microsoft.Win32;

namespace SOLSAREL.AppFrameWork
{
    /// <summary>
    /// Registers file extensions for the current user so that opening such a file starts the
    /// program with the file as its argument.
    /// </summary>
    public static class FileAssociations
    {
        /// <summary>
        /// Returns true when any registration had to be written.
        /// </summary>
        public static bool EnsureAssociationsSet(params FileAssociation[] associations)
        {
            bool madeChanges = false;
            foreach (var association in associations)
            {
                if (!association.AssociateWithAppliaction)
                    continue;
                string command = "\"" + association.ExecutableFilePath + "\" \"%1\"";
                madeChanges |= SetKeyDefaultValue(@"Software\Classes\" + association.Extension, association.ProgId);
                madeChanges |= SetKeyDefaultValue(@"Software\Classes\" + association.ProgId, association.FileTypeDescription);
                madeChanges |= SetKeyDefaultValue(@"Software\Classes\" + association.ProgId + @"\shell\open\command", command);
            }
            return madeChanges;
        }

        private static bool SetKeyDefaultValue(string keyPath, string value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(keyPath))
            {
                if (key.GetValue(null) as string == value)
                    return false;
                key.SetValue(null, value);
                return true;
            }
        }
    }
}
