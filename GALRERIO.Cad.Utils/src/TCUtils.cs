/*
 * Static helpers for lenient number parsing with fallback defaults, a nesting wait cursor,
 * single-entry zip handling through SharpZipLib, and file-extension checks. It also covers
 * colour-name lookup, linear interpolation, and filename-length filtering that reports rejects in
 * a message box. The zip helpers chain together: GetZipFile checks the header, IsZipFile and
 * UnzipSingleZipfileToTempFile build on it, and UnzipSingleZipfileInplace copies the temp file
 * back over the original. The wait-cursor counter is the only shared state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using ICSharpCode.SharpZipLib.Zip;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Utils
{
    public class TCUtils
    {
        /// <summary>
        /// Nesting depth of BeginWaitCursor calls; each Begin needs exactly one matching End.
        /// </summary>
        static int _waitCursor;

        /// <summary>
        /// Converts a string value to an integer (just one change)
        /// </summary>
        public static int StrToInt(string text, int defaultValue)
        {
            int result;
            // Uses the current culture, unlike StrToDouble below; any failure, including null text
            // or overflow, returns defaultValue.
            if (!int.TryParse(text, out result))
            {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Converts a string value to an double (just one change)
        /// </summary>
        public static double StrToDouble(string text, double defaultValue)
        {
            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }
            double result;
            // Commas are turned into dots and parsed with the invariant culture, so "1,5" and
            // "1.5" both give 1.5 on any system locale, and "1,000" gives 1.
            if (!double.TryParse(text.Replace(",", "."), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
            {
                result = defaultValue;
            }
            return result;
        }

        public static string DateTimeToSortString(DateTime datetime)
        {
            // Parts are joined by underscores and not zero-padded, so month 3 appears as 3, not
            // 03.
            return string.Format("{0}_{1}_{2}_{3}_{4}_{5}", datetime.Year, datetime.Month, datetime.Day, datetime.Hour,
                datetime.Minute, datetime.Second);
        }

        public static bool CanParseToDouble(string text)
        {
            double db;
            // Current-culture parse, so whether a comma is accepted depends on the system locale,
            // unlike StrToDouble(string, double).
            return (double.TryParse(text, out db));
        }


        public static bool CanParseToInt(string text)
        {
            int db;
            return (int.TryParse(text, out db));
        }


        /// <summary>
        /// Converts a string value to an integer (just one change)
        /// </summary>
        public static int StrToInt(string text, int defaultValue, NumberStyles s, IFormatProvider fp)
        {
            int result;
            if (!int.TryParse(text, s, fp, out result))
            {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Converts a string value to an double (just one change)
        /// </summary>
        public static double StrToDouble(string text, double defaultValue, NumberStyles s, IFormatProvider fp)
        {
            double result;
            // The caller chooses style and culture; no comma replacement is done here.
            if (!double.TryParse(text, s, fp, out result))
            {
                result = defaultValue;
            }
            return result;
        }

        public static void BeginWaitCursor()
        {
            _waitCursor++;
            Cursor.Current = Cursors.WaitCursor;
        }

        public static void EndWaitCursor()
        {
            // Only the outermost End restores the default cursor: after two Begins, the first End
            // leaves the count at 1 and keeps the wait cursor.
            _waitCursor--;
            if (_waitCursor == 0)
            {
                Cursor.Current = Cursors.Default;
            }
        }

        public static ZipFile GetZipFile(string filename)
        {
            // works for Zip and GZip
            ZipFile zf = null;
            try
            {
                // Reads just the first four bytes to check the header; the stream is closed before
                // ZipFile reopens the file.
                byte[] data = new byte[4];
                using (FileStream fs = File.OpenRead(filename))
                {
                    fs.Read(data, 0, 4);
                }

                // Zip and GZip header values, compared through BitConverter in machine byte order
                // against the start of the file.
                int i = 0x04034b50;
                UInt16 u = 0x8b1f;

                // Only ZipException is caught below, so a missing or locked file throws out of
                // this method.
                if (BitConverter.ToInt32(data, 0) == i
                    ||
                    BitConverter.ToUInt16(data, 0) == u)
                {
                    // The returned ZipFile is open and the caller must Close it; a header mismatch
                    // returns null.
                    zf = new ZipFile(filename);
                }

                return zf;
            }
            catch (ZipException)
            {
                // not a zip file
                return null;
            }
        }

        public static void Swap<T>(ref T v1, ref T v2)
        {
            var tmp = v1;
            v1 = v2;
            v2 = tmp;
        }

        /// <summary>
        /// Replaces the file with a zip archive containing it. The archive is built in a temp file
        /// and copied over the original, and a missing file is ignored.
        /// </summary>
        public static void ZipSingleZipfileInplace(string filename)
        {
            if (File.Exists(filename) == false)
            {
                return;
            }
            // create a tempfile
            string tempFile = Path.GetTempFileName();

            // create the zip
            ZipFile zf = ZipFile.Create(tempFile);
            // The update is committed and the archive closed before the temp file is copied over
            // the original.
            zf.BeginUpdate();
            zf.Add(filename);
            zf.CommitUpdate();
            zf.Close();
            File.Copy(tempFile, filename, true);
            File.Delete(tempFile);

        }

        public static void UnzipSingleZipfileInplace(string filename)
        {
            // Null when the file is not a single-entry zip, and in that case the original is left
            // untouched.
            var tempFile = TCUtils.UnzipSingleZipfileToTempFile(filename);

            if (tempFile != null)
            {
                File.Copy(tempFile, filename, true);

                File.Delete(tempFile);
            }
        }

        public static bool IsZipFile(string filename)
        {
            // True only when the header matches and SharpZipLib opens the archive; the handle is
            // closed at once.
            var zf = TCUtils.GetZipFile(filename);
            if (zf != null)
            {
                zf.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Extracts the sole entry of a zip into a new temp file and returns its path; a non-zip
        /// file or a multi-entry archive gives null.
        /// </summary>
        public static string UnzipSingleZipfileToTempFile(string filename)
        {
            var zf = GetZipFile(filename);
            if (zf == null)
            {
                return null;
            }

            // must only contain 1 file
            if (zf.Count != 1)
            {
                zf.Close();
                return null;
            }

            // create a tempfile
            string tempFile = Path.GetTempFileName();

            // Entry 0 is the only one, given the Count check, and it is copied in 2048-byte chunks
            // until Read returns 0.
            Stream sIn = zf.GetInputStream(0);
            using (FileStream fs = File.Create(tempFile))
            {
                int size = 2048;
                byte[] data = new byte[2048];
                while (true)
                {
                    size = sIn.Read(data, 0, data.Length);
                    if (size > 0)
                    {

                        fs.Write(data, 0, size);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            sIn.Close();
            zf.Close();
            return tempFile;
        }



        public static bool IsStepOrIgsFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            // Platform newline sequences are removed first, so a name with a trailing line break
            // still yields its extension.
            fileName = fileName.Replace(Environment.NewLine, "");
            // ToLower makes the match case-insensitive, so .STEP and .Igs both count.
            if (Path.GetExtension(fileName).ToLower() == ".stp" ||
                Path.GetExtension(fileName).ToLower() == ".step"
                || Path.GetExtension(fileName).ToLower() == ".igs" ||
                Path.GetExtension(fileName).ToLower() == ".iges")
            {
                return true;
            }
            return false;
        }

        public static bool IsDxfFile(string fileName)
        {
            return (IsExtension(fileName, ".dxf"));
        }

        /// <summary>
        /// Shared check behind the single-extension tests: null or empty names give false, and ext
        /// must be lowercase with its dot, e.g. ".dxf".
        /// </summary>
        static bool IsExtension(string fileName, string ext)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            fileName = fileName.Replace(Environment.NewLine, "");
            if (Path.GetExtension(fileName).ToLower() == ext)
            {
                return true;
            }
            return false;
        }

        public static bool IsCsvFile(string fileName)
        {
            return (IsExtension(fileName, ".csv"));
        }

        public static bool IsTubFile(string fileName)
        {
            return (IsExtension(fileName, ".tub"));
        }

        public static bool IsXmlFile(string fileName)
        {
            return (IsExtension(fileName, ".xml"));
        }

        public static bool IsDwgFile(string fileName)
        {
            return (IsExtension(fileName, ".dwg"));
        }
        
        public static bool IsStlFile(string fileName)
        { 
            return (IsExtension(fileName, ".stl"));
        }

        public static bool IsDxfOrDwgFile(string fileName)
        {
            return IsDxfFile(fileName) || IsDwgFile(fileName);
        }
        
        /// <summary>
        /// Only .tub counts, so this gives the same result as IsTubFile.
        /// </summary>
        public static bool IsCADExtension(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            fileName = fileName.Replace(Environment.NewLine, "");
            if (Path.GetExtension(fileName).ToLower() == ".tub")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts STEP, IGES and DXF names, not DWG, STL or CSV.
        /// </summary>
        public static bool IsValidImportFileExtension(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            fileName = fileName.Replace(Environment.NewLine, "");
            if (IsStepOrIgsFile(fileName) || IsDxfFile(fileName))
            {
                return true;
            }
            return false;
        }




        public static void ShowStringList(string[] fileNames)
        {
            string sout = "";
            foreach (string f in fileNames)
            {
                sout += f;
                sout += Environment.NewLine;
            }

            MessageBox.Show(sout + "Count : " + fileNames.Length);
        }

        public static double Interpolate(double x1, double x2, double x, double y1, double y2)
        {
            // Straight-line interpolation: x1=0, x2=10, y1=0, y2=100 and x=2.5 give 25. Equal x1
            // and x2 divide by zero and give infinity or NaN, not an exception.
            return y1 + (x - x1) * (y2 - y1) / (x2 - x1);
        }

        public static string GetColorNameFromARGBCol(Color col)
        {
            string cname = "";
            var c = GetNamedColorFromARGBColor(col);
            // Color equality also compares how a colour was made, so a named match differs from an
            // unnamed ARGB input and its name is used; no match returns col itself and an empty
            // name.
            if (c != col)
                cname = c.Name;
            return cname;
        }

        public static Color GetNamedColorFromARGBColor(Color col)
        {
            // Scans the static Color properties and returns the first whose ARGB matches. Several
            // names can share one value, so reflection order decides which one is returned.
            foreach (var pi in typeof(Color).GetProperties(
                    BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public))
            {
                if (pi.PropertyType == typeof(Color))
                {
                    var myColor = Color.FromName(pi.Name);
                    if (myColor.A == col.A && myColor.R == col.R && myColor.G == col.G && myColor.B == col.B)
                    {
                        return myColor;
                    }
                }
            }
            return col;
        }

        public static string[] CheckFileNameLength(string[] files, int length)
        {
            var goodfiles = new List<string>();
            var badfiles = new List<string>();
            foreach (string f in files)
            {
                // Only the name without folder and extension is measured: with length 8,
                // "abcdefghi.dxf" (9 characters) is rejected.
                if (Path.GetFileNameWithoutExtension(f).Length <= length)
                {
                    goodfiles.Add(f);
                }
                else
                {
                    badfiles.Add(f);
                }
            }

            // All rejected files are listed in one message box before the accepted ones are
            // returned.
            if (badfiles.Count > 0)
            {
                ShowBadFiles(badfiles, length);
            }

            return goodfiles.ToArray();
        }

        private static void ShowBadFiles(List<string> badfiles,int length)
        {
            // The format text is translated before {0} is filled, so a translation must keep the
            // placeholder.
            string sOut = string.Format(TR.Translate( "The following files could not be imported because the filename length is longer then {0} signs:"), length.ToString());
            sOut += Environment.NewLine;
            foreach (string s in badfiles)
            {
                sOut += s;
                sOut += Environment.NewLine;
            }

            MessageBox.Show(sOut);
        }
    }
}
