/*
 * Static helpers that show a modal open or save dialog and return the chosen path or paths, or
 * null when the user cancels. Each helper builds the dialog's Filter string from description and
 * pattern pairs separated by "|", shows the dialog and disposes it before returning.
 */
using System.Windows.Forms;

namespace SOLSAREL.AppFrameWork
{
    public class FileDlgFilter
    {
        public string Category;
        public string Extension;
    }

    public static class FileDlg
    {
        public static string OpenFileDlg(string category, string extension)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // Here the extension has no leading dot: category "Part" and extension "jd2part" give
            // "Part(*.jd2part *.jd2part)|*.jd2part;*.jd2part".
            string filter = category+string.Format("(*.{0} *.{0})|*.{0};*.{0}", extension);

            dlg.Filter = filter;
            dlg.Multiselect = false;

            string retFileName = null;

            // Any result other than Cancel, not only OK, returns the file name.
            if (dlg.ShowDialog() != DialogResult.Cancel)
            {
                retFileName = dlg.FileName;
            }
            dlg.Dispose();

            return retFileName;
        }

        public static string[] OpenFileDlgMultiSelect(params FileDlgFilter[] args)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            string filter = "";
            string delim = "";

            // Example for Part and Frame: "SOLSAREL
            // Formats|*.jd2part;*.jd2frame|Part|*.jd2part|Frame|*.jd2frame". The combined entry
            // comes first, so it is the default choice.
            filter = "SOLSAREL Formats|";
            delim = "";
            // Each filter's extension already carries its dot. With no arguments, the combined
            // entry ends up with an empty pattern.
            foreach (FileDlgFilter f in args)
            {

                filter += delim + string.Format("*{0}", f.Extension);
                delim = ";";
            }
            foreach (FileDlgFilter f in args)
            {
                // After the combined entry, each filter also gets its own entry, in argument
                // order.
                filter += string.Format("|{0}|*{1}", f.Category, f.Extension);
            }

            dlg.Filter = filter;
            dlg.Multiselect = true;

            string[] retFileName = null;

            if (dlg.ShowDialog() != DialogResult.Cancel)
            {
                retFileName = dlg.FileNames;

            }
            dlg.Dispose();

            return retFileName;
        }

        public static string  OpenFileDlg(params FileDlgFilter[] args)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            string filter = "";
            string delim = "";

            foreach (FileDlgFilter f in args)
            {
                // With Part ".jd2part" and Frame ".jd2frame" this builds "Part
                // (*.jd2part)|*.jd2part|Frame (*.jd2frame)|*.jd2frame". An empty argument list
                // gives an empty filter.
                filter += delim + f.Category + string.Format(" (*{0})|*{0}", f.Extension);
                delim = "|";
            }


            dlg.Filter = filter;
            dlg.Multiselect = false;

            string   retFileName = null;

            if (dlg.ShowDialog() != DialogResult.Cancel )
            {
                retFileName = dlg.FileName;
                
            }
            dlg.Dispose();

            return retFileName;
        }

        public static string SaveFileDlg(FileDlgFilter dlgFilter)
        {

            SaveFileDialog dlg = new SaveFileDialog();

            string filter = dlgFilter.Category + string.Format("(*{0})|*{0}",
                dlgFilter.Extension);

            dlg.Filter = filter;

            string retFileName = null;

            if (dlg.ShowDialog() != DialogResult.Cancel)
            {
                retFileName = dlg.FileName;
            }
            dlg.Dispose();

            return retFileName;
        }

        public static string SaveFileDlg(string name, string extension)
        {
            // Adds the dot that this overload's caller omits, so ("Part", "jd2part") gives the
            // filter "Part(*.jd2part)|*.jd2part".
            return SaveFileDlg(new FileDlgFilter() { Category = name, Extension = "."+extension });
        }
    }
}
