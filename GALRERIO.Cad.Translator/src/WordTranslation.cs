using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace GALRERIO.Cad.Translator
{
    /// <summary>
    /// Represents a WordTranslation with all its translations.
    /// </summary>
    /// <example>
    /// Key is typically a word in English like: Yes
    /// Translations could be (Key -> Value):
    ///   en-US -> Yes
    ///   fr-FR -> Oui
    ///   de-DE -> Ja
    /// </example>
    public class WordTranslation: IXmlSerializable
    {
        #region properties
        /// <summary>
        /// Key of the translation. A key may not be null;
        /// </summary>
        private string _key;
        public string Key
        {
            get { return _key; }
            // Null or empty values are ignored, so a key once set can't be cleared and an unset
            // key stays null.
            set
            {
                // Since the key is needed for serialization, it must not be null.
                if (!String.IsNullOrEmpty(value))
                {
                    _key = value;
                }
            }
        }
        /// <summary>
        /// Dictionary of all translations.
        /// </summary>
        public Dictionary<string, string> Translations { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="key">Key</param>
        public WordTranslation(string key): this()
        {
            this.Key = key;
        }
        /// <summary>
        /// Constructor without params. 
        /// </summary>
        public WordTranslation()
        {
            // Language codes use the default comparer, so unlike the keys in TR they are
            // case-sensitive.
            Translations = new Dictionary<string, string>();
        }
        /// <summary>
        /// True, if translation to language exists.
        /// </summary>
        /// <param name="language">Region Language Code e.g. en-US, fr-FR, de-DE</param>
        /// <returns>True -> translation exists; False -> translation does not exist</returns>
        public bool HasTranslation(string language)
        {
            return Translations.ContainsKey(language);
        }
        /// <summary>
        /// Get translation in given language. The translation is undefined, if it does not exist.
        /// </summary>
        /// <param name="language">Language</param>
        /// <returns>Translated Text</returns>
        /// <remarks>
        /// Replaces all {nl} with a new line.
        /// </remarks>
        public string GetTranslation(string language)
        {
            // Throws KeyNotFoundException for a missing language, so check HasTranslation first.
            // For example, "Line1{nl}Line2" returns two lines.
            return Translations[language].Replace("{nl}", Environment.NewLine);
        }
        /// <summary>
        /// Sets the translation in the given language
        /// </summary>
        /// <param name="language">Language</param>
        /// <param name="translation">Translatated Text</param>
        public void SetTranslation(string language, string translation)
        {
            Translations[language] = translation;
        }

        #endregion

        #region IXML serialization related methods

        public XmlSchema GetSchema()
        {
            // IXmlSerializable expects null here.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Get Key form Attribute
            this.Key = reader.GetAttribute("Key");

            // To Read translations, it is not allowed that this is the empty element.
            //-> Store if this is an empty element before reading
            bool isEmptyElement = reader.IsEmptyElement;
            // Read start of this element -> Result are translations
            reader.Read();

            //Read translations, if element is not empty
            if (!isEmptyElement)
            {
                // Read all translations
                while (reader.MoveToContent() == XmlNodeType.Element)
                {
                    // The element name is the language code. ReadElementContentAsString moves past
                    // the element, and a repeated language makes Add throw ArgumentException.
                    Translations.Add(reader.Name, reader.ReadElementContentAsString());
                }
                // End of translations
                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Set Attributes
            writer.WriteAttributeString("Key", this.Key);

            // Write all translations
            foreach (KeyValuePair<string, string> pair in this.Translations)
            {
                // Each language becomes a child element named by its code, the form ReadXml
                // expects. XmlSerializer writes the enclosing start and end element, not this
                // method.
                writer.WriteElementString(pair.Key, pair.Value);
            }
        }

        #endregion
    }
}
