/*
 * Saves and loads objects as XML with XmlSerializer, either through a stream or a file. Writing
 * logs failures and rethrows them, while reading catches every exception and falls back to a new
 * default-constructed T.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace GALRERIO.Cad.Utils
{
    public  class XMLSerialzeHelper
    {
        /// <summary>Writes to file.</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="obj">The object.</param>
        public static void WriteToFile<T>(string fileName, T obj) where T : class
        {
            try
            {
                // FileMode.Create truncates an existing file or creates a new one.
                var fileStream = new FileStream(fileName, FileMode.Create);
                WriteToXmlStream(fileStream, obj);
                fileStream.Close();
            }
            catch
            {
                // Failures are logged and passed on to the caller.
                Logger.Logger.LogError("Error saving: " + fileName);
                // A bare throw rethrows the original exception with its stack trace intact.
                throw;
            }
        }

        /// <summary>Writes to XML stream.</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="stream">Teh stream.</param>
        /// <param name="obj">The object.</param>
        public static void WriteToXmlStream<T>(Stream stream, T obj) where T : class
        {
            XmlWriter writer = System.Xml.XmlWriter.Create(stream);
            XmlSerializer x = new XmlSerializer(typeof(T));
            x.Serialize(writer, obj);
        }

        /// <summary>Reads from XML stream.</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="stream">The stream.</param>
        /// <returns>The object.</returns>
        public static T ReadFromXmlStream<T>(Stream stream) where T : class, new()
        {
            // Any failure, including malformed XML or a root element that does not match T, is
            // swallowed and replaced by a fresh new T().
            try
            {
                XmlReader reader = System.Xml.XmlReader.Create(stream);
                XmlSerializer s = new XmlSerializer(typeof(T));
                var newObject = s.Deserialize(reader);
                return newObject as T;
            }
            catch
            {
                return new T();
            }
        }

        /// <summary>
        /// Returns new T() when the file does not exist; otherwise opens it and delegates to
        /// ReadFromXmlStream, whose own fallback means the inner catch only sees errors from
        /// opening or closing the file.
        /// </summary>
        public static T ReadFromFile<T>(string fileName) where T : class, new()
        {
            try
            {
                if (System.IO.File.Exists(fileName))
                {
                    try
                    {
                        var fileStream = new FileStream(fileName, FileMode.Open);
                        var result = ReadFromXmlStream<T>(fileStream);
                        fileStream.Close();
                        return result;
                    }
                    catch
                    {
                        return new T();
                    }
                }

                return new T();
            }
            catch
            {
                return new T();
            }
        }
    }
}
