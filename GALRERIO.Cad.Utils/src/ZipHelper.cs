/*
 * Packs a list of files into a new zip archive with SharpZipLib, copying each file's bytes through
 * a fixed-size buffer. Entries are named by file name only, so folder paths are dropped.
 */
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using System.Collections.Generic;
using System.IO;


namespace GALRERIO.Cad.Utils
{
    public class ZipHelper
    {
        private const int cDefaultBufferSize = 16384;

        /// <summary>
        /// Returns true once every entry has been written and the archive finished; if a file
        /// cannot be read, the exception propagates after the output stream is closed.
        /// </summary>
        public static bool MakeZipFile(string zipfilename, List<string> filenames, UseZip64 useZip64)
        {
            bool flag = false;
            ZipOutputStream zipOutputStream = new ZipOutputStream(File.Create(zipfilename));
            zipOutputStream.UseZip64 = useZip64;
            try
            {
                foreach (string filename in filenames)
                {
                    ZipEntry zipEntry = new ZipEntry(Path.GetFileName(filename));
                    zipOutputStream.PutNextEntry(zipEntry);
                    using (FileStream fileStream = File.OpenRead(filename))
                    {
                        ZipHelper.CopyStream(fileStream, zipOutputStream);
                    }
                }
                zipOutputStream.Finish();
            }
            finally
            {
                zipOutputStream.Close();
                flag = true;
            }
            return flag;
        }

        public static int CopyStream(Stream SourceStream, Stream destinationStream, int bufferSize)
        {
            int num = 0;
            byte[] numArray = new byte[bufferSize];
            // Reads until Read returns 0 and returns the total byte count; for example, a
            // 40000-byte source read 16384 bytes at a time copies 16384, 16384, then 7232 bytes.
            int num2 = SourceStream.Read(numArray, 0, bufferSize);
            while (num2 > 0)
            {
                destinationStream.Write(numArray, 0, num2);
                num = num + num2;
                num2 = SourceStream.Read(numArray, 0, bufferSize);
            }
            return num;
        }

        public static int CopyStream(Stream SourceStream, Stream destinationStream)
        {
            return ZipHelper.CopyStream(SourceStream, destinationStream, 16384);
        }
    }
}
