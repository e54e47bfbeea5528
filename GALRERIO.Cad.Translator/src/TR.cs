using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Reflection;
using System.IO;
using System.Globalization;

namespace GALRERIO.Cad.Translator
{
    /// <summary>
    /// Represents the translation of all words.
    /// </summary>
    /// <example>
    /// In use should be something like:
    ///   string text = TR.Translate("Yes");
    /// </example>
    public class TR
    {
        #region fields

        private const string DEFAULT_LANGUAGE = "en-US";
        /// <summary>
        /// Resolved next to the executing assembly, unlike Language.csv, which is looked up
        /// relative to the current working directory.
        /// </summary>
        private static readonly string LanguageFileLocation = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CadLang.xml");
        /// <summary>
        /// Created on first access to Instance. Every static helper goes through it, so the first
        /// call loads the language files.
        /// </summary>
        private static TR _instance = null;
        private string _language = DEFAULT_LANGUAGE;
        #endregion

        #region events
        
        // triggers when swiching language --> add evenet "LanguageChanged +=" to every class that displays text and update text there 
        public event EventHandler LanguageChanged;

        #endregion

        #region properties
        
        /// <summary>
        /// The translations. Key is a string returned from Translate.
        /// </summary>
        [XmlIgnore]
        private Dictionary<string, WordTranslation> wordTranslationDictionary { get; set; }

        // Used to serialize WordTranslations
        public WordTranslation[] WordTranslations
        {
            get
            {
                // Returns a copy, so changing the array does not change the catalogue.
                // XmlSerializer reads this when writing and assigns a whole new array when
                // reading.
                return wordTranslationDictionary.Values.ToArray();
            }
            set
            {
                // Replaces the whole catalogue. Keys are compared case-insensitively, so two
                // entries that differ only in case make Add throw ArgumentException.
                wordTranslationDictionary = new Dictionary<string, WordTranslation>(StringComparer.InvariantCultureIgnoreCase);
                foreach (WordTranslation translation in value)
                {
                    // WordTranslation ignores null or empty keys. An element without a Key
                    // attribute therefore arrives here with a null key and is dropped.
                    if (translation.Key != null)
                    {
                        wordTranslationDictionary.Add(translation.Key, translation);
                    }
                }
            }
        }
        /// <summary>
        /// The language that is set. Fires LanguageChanged Event after new language is set!
        /// Language Code before -> e.g. en-US, fr-FR, de-DE
        /// </summary>
        [XmlIgnore]
        public string Language
        {
            get
            {
                return _language;
            }
            set
            {
                // Ordinal comparison, so switching between "en-us" and "en-US" still fires the
                // event. Setting the same value fires nothing.
                if (_language != value)
                {
                    _language = value;

                    if (LanguageChanged != null)
                    {
                        // The sender is always null, so handlers must read TR.CurrentLanguage
                        // instead.
                        LanguageChanged(null, EventArgs.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// Instance of the TR Translator.
        /// </summary>
        [XmlIgnore]
        public static TR Instance
        {
            get
            {
                if (_instance == null)
                {
                    try
                    {
                        // A Language.csv in the working directory takes precedence over the XML
                        // file. An empty CSV yields null, and an empty catalogue is used instead.
                        if (File.Exists("Language.csv"))
                        {
                            _instance = TR.ReadCSV("Language.csv") ?? new TR();
                        }
                        else
                        {
                            _instance = TR.Deserialize(LanguageFileLocation);
                        }
                    }
                    catch (Exception)
                    {
                        // Any read or parse failure leaves an empty catalogue, and every lookup
                        // then returns the key itself.
                        _instance = new TR();
                    }

                }

                return _instance;
            }
        }
        /// <summary>
        /// Check, if an instance exists
        /// </summary>
        [XmlIgnore]
        public static bool HasInstance
        {
            get { return _instance != null; }
        }
        /// <summary>
        /// Current Language abbrevation -> e.g. en-US, fr-FR, de-DE
        /// </summary>
        [XmlIgnore]
        public static string CurrentLanguage
        {
            get
            {
                // Reading or setting this creates the instance and loads the files if needed.
                return TR.Instance.Language;
            }
            set
            {
                TR.Instance.Language = value;
            }
        }
        #endregion

        #region global functions

        /// <summary>
        /// Stores the serialized XML file.
        /// </summary>
        public static void Store()
        {
            // Always writes XML beside the assembly, even when the catalogue came from
            // Language.csv. Only WordTranslations is written, so the selected language is not
            // stored.
            TR.Instance.Serialize(LanguageFileLocation);
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public TR()
        {
            // Keys are case-insensitive, so "Yes" and "yes" share one entry, kept under the casing
            // first added.
            wordTranslationDictionary = new Dictionary<string, WordTranslation>(StringComparer.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// Translate a key.
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>Translated string</returns>
        public static string Translate(string key)
        {
            return Instance.GetTranslation(key);
        }
        /// <summary>
        /// Translate a key to a given language.
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="language">Language</param>
        /// <returns>Translated string</returns>
        public static string Translate(string key, string language)
        {
            return Instance.GetTranslation(key, language);
        }
        #endregion

        #region functions

        /// <summary>
        /// Get all keys.
        /// </summary>
        /// <returns>Array of keys</returns>
        public string[] GetKeys()
        {
            return wordTranslationDictionary.Keys.ToArray();
        }

        /// <summary>
        /// Get all languages
        /// </summary>
        /// <returns>Array of languages</returns>
        public string[] GetLanguages()
        {
            // Languages appear in the order first met across entries. Language codes are
            // case-sensitive inside each entry, so "de-DE" and "de-de" are listed separately.
            List<string> languages = new List<string>();
            foreach (WordTranslation wordTranslation in this.WordTranslations)
            {
                // Add languages only if they are missing
                foreach (string language in wordTranslation.Translations.Keys.ToArray())
                {
                    if (!languages.Contains(language))
                    {
                        languages.Add(language);
                    }
                }
            }

            return languages.ToArray();
        }

        /// <summary>
        /// Get WordTranslation by key or null, if not exists
        /// </summary>
        public WordTranslation GetWordTranslationByKey(string key)
        {
            // A null key makes ContainsKey throw ArgumentNullException.
            if (wordTranslationDictionary.ContainsKey(key))
            {
                return wordTranslationDictionary[key];
            }
            return null;
        }

        /// <summary>
        /// Get WordTranslation by key or create a new one
        /// </summary>
        public WordTranslation GetOrCreateWordTranslationByKey(string key)
        {
            WordTranslation translation = GetWordTranslationByKey(key);
            if (translation == null)
            {
                translation = new WordTranslation(key);
                wordTranslationDictionary[key] = translation;
            }
            return translation;
        }

        /// <summary>
        /// Remove a key. Be carefull: This can cause runtime errors.
        /// </summary>
        public void RemoveWordTranslationByKey(string key)
        {
            // A removed key is recreated, with the key as its text, the next time GetTranslation
            // asks for it with autofill.
            if(wordTranslationDictionary.ContainsKey(key))
            {
                wordTranslationDictionary.Remove(key);
            }
        }

        /// <summary>
        /// Fires the LanguageChanged event, if one exist
        /// </summary>
        public static void FireLanguageChanged()
        {
            // Fires even if the language did not change, for example after loading or editing
            // translations. The sender is null.
            if (TR.Instance.LanguageChanged != null)
            {
                TR.Instance.LanguageChanged(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Check if a key has any translations
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>True -> has any translations; False -> has no translations</returns>
        public bool HasTranslation(string key)
        {
            // True for an entry with no translations at all, such as one made by
            // SetEmptyTranslation.
            if (GetWordTranslationByKey(key) != null)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Check if a translation in a specfic language exists
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="language">Language</param>
        /// <returns>True -> translation available; False -> translation not available</returns>
        public bool HasTranslation(string key, string language)
        {
            WordTranslation translation = GetWordTranslationByKey(key);
            return translation != null && translation.HasTranslation(language);
        }
        /// <summary>
        /// Get translation in current language. If the key does not exist, it will be automatically generated.
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>Translated string</returns>
        public string GetTranslation(string key)
        {
            return GetTranslation(key, Language);
        }
        /// <summary>
        /// Get translation in a specific language. If the key does not exist, it will be automatically generated.
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="language">Language</param>
        /// <param name="autofill">Automatically fill, if key does not exist</param>
        /// <returns>Translated string</returns>
        /// <remarks>
        /// If language = "DEBUG" all letters of the key will be replaced by "*"
        /// If the key does not exist, it will be automatically generated.
        /// Translation not found -> Language will be filled out with the default language.
        /// Default translation not found -> Translation will be generated automatically with the key as translated key.
        /// </remarks>
        public string GetTranslation(string key, string language, bool autofill = true)
        {
            WordTranslation wordTranslation = GetWordTranslationByKey(key);

            // Exact, case-sensitive match. Works from the key, not from any stored text, and
            // records nothing. Only ASCII letters are masked: "Save as 2" gives "**** ** 2".
            if (language == "DEBUG")
            {
                // Replaces all letters with "*"
                string text = key;
                var match = new System.Text.RegularExpressions.Regex(@"[a-zA-Z]");
                return match.Replace(text, "*");
            }

            // A stored empty string counts as missing and falls through to the fallbacks.
            if (wordTranslation != null && wordTranslation.HasTranslation(language))
            {
                string translatedText = wordTranslation.GetTranslation(language);
                if (!String.IsNullOrEmpty(translatedText))
                {
                    return translatedText;
                }
            }

            // Without autofill, nothing is recorded and a missing text comes back empty. The CSV
            // export relies on this so that it adds no entries.
            if(!autofill)
            {
                return String.Empty;
            }

            //If language has not yet translated, use default language
            if (wordTranslation != null && wordTranslation.HasTranslation(DEFAULT_LANGUAGE))
            {
                string translatedText = wordTranslation.GetTranslation(DEFAULT_LANGUAGE);
                if (!String.IsNullOrEmpty(translatedText))
                {
                    return translatedText;
                }
            }

            // If default language is missing or empty, set key as translation.
            SetTranslation(key, language, key);
            return key;
        }
        /// <summary>
        /// Sets the translation in the given language.
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="language">Language</param>
        /// <param name="translation">Translation</param>
        public void SetTranslation(string key, string language, string translation)
        {
            GetOrCreateWordTranslationByKey(key).SetTranslation(language, translation);
        }
        /// <summary>
        /// Create an empty translation. Use if a translation is currently not available.
        /// </summary>
        /// <param name="key">Key</param>
        public void SetEmptyTranslation(string key)
        {
            // Creates an entry with no translations, so the key is listed by GetKeys and exported.
            GetOrCreateWordTranslationByKey(key);
        }
        /// <summary>
        /// Gets the culture info of the current language.
        /// </summary>
        public CultureInfo GetCurrentCultureInfo()
        {
                return GetCultureInfo(Language);
        }

        public CultureInfo GetCultureInfo(string language)
        {
            try 
            {
                // An unknown or malformed name throws, as does null, and en-US is used instead.
                return new CultureInfo(language);
            }
            catch
            {
                return new CultureInfo(DEFAULT_LANGUAGE);
            }
        }

        private string FormatDate(DateTime date, string format, string language)
        {
            // DateTime.MinValue stands for no date and yields an empty string.
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            var currentCultureInfo = GetCultureInfo(language);
            var shortDatePattern = currentCultureInfo.DateTimeFormat.ShortDatePattern;

            // Reduce the year of the short date pattern to two digits.
            shortDatePattern = shortDatePattern.Replace("yyyy", "yy");

            currentCultureInfo.DateTimeFormat.ShortDatePattern = shortDatePattern;

            return date.ToString(format, currentCultureInfo);
        }

        public string FormatDate(DateTime date, string language)
        {
            return this.FormatDate(date, "d", language);
        }

        public string FormatDate(DateTime date)
        {
            return this.FormatDate(date, "d", CurrentLanguage);
        }

        public string FormatTime(DateTime date)
        {
            return this.FormatTime(date, CurrentLanguage);
        }

        public string FormatTime(DateTime date, string language)
        {
            CultureInfo ci = this.GetCultureInfo(language);
            // "t" is the culture's short time pattern, for example "3:05 PM" for en-US and "15:05"
            // for de-DE.
            return date.ToString("t", ci);
        }

        public string FormatPrice(double val)
        {
            return this.FormatPrice(val, CurrentLanguage);
        }

        public string FormatPrice(double val, string language)
        {
            CultureInfo ci = this.GetCultureInfo(language);
            // The euro sign and its position are fixed; only the decimal separator follows the
            // culture. F2 rounds to two places without grouping: 1234.5 gives "€ 1234.50" in en-US
            // and "€ 1234,50" in de-DE.
            return String.Format("€ {0}", val.ToString("F2", ci));
        }

        #endregion

        #region static deserializer/serializer functions
        /// <summary>
        /// Deserialize XML to TR
        /// </summary>
        /// <param name="path">Path to XML</param>
        /// <returns>TR instance of filled data</returns>
        public static TR Deserialize(string path)
        {
            if (!File.Exists(path))
            {
                // A missing file is not an error, and the catalogue starts empty.
                return new TR();
            }
            Encoding enc = Encoding.UTF8;
            using (StreamReader input = new StreamReader(path, enc))
            {
                // Needs TR's public parameterless constructor. Malformed XML throws
                // InvalidOperationException, which Instance catches.
                XmlSerializer xmlSer = new XmlSerializer(typeof(TR));
                return (TR)(xmlSer.Deserialize(input));
            }
        }

        /// <summary>
        /// Serialize current instance to path
        /// </summary>
        /// <param name="path">Path to XML</param>
        public void Serialize(string path)
        {
            Encoding enc = Encoding.UTF8;
            // Overwrites any existing file.
            using (StreamWriter input = new StreamWriter(path, false, enc))
            {
                XmlSerializer xmlSer = new XmlSerializer(typeof(TR));
                xmlSer.Serialize(input, this);
            }
        }

        /// <summary>
        /// Deserialize CSV 
        /// </summary>
        /// <param name="path">Path to CSV</param>
        /// <returns>TR instance of filled data</returns>
        public static TR ReadCSV(string path)
        {
            // Splits on semicolons followed by an even number of quotes up to the end of the line,
            // which means semicolons outside quotes. For example, Key;"a;b";c splits into Key,
            // "a;b" and c.
            const string patternCSV = ";(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)";
            // Reads with the system ANSI code page unless the file starts with a byte order mark,
            // so the UTF-8 file written by ExportToCSV is read as UTF-8.
            string[] lines = File.ReadAllLines(path, Encoding.Default);

            if (lines.Count() == 0)
                return null;

            var result = new TR();

            // Read Header
            var header = System.Text.RegularExpressions.Regex.Split(lines[0], patternCSV);
            // The first column holds keys, and at least one language column is required.
            if (header.Length < 2)
                throw new Exception(String.Format("CSV has invalid format {0}", path));

            // Create dictonary with language and its index
            Dictionary<string, int> language2Index = new Dictionary<string, int>();
            for (int i = 1; i < header.Length; i++)
            {
                // The header text of column 0 is ignored. A repeated language column makes Add
                // throw.
                language2Index.Add(header[i].Trim(new char[] { '\"' }), i);
            }

            // Read values
            for (int i = 2; i <= lines.Length; i++)
            {
                // A quoted cell may hold line breaks: while the quotes are unbalanced the record
                // goes on in the next line.
                string record = lines[i - 1];
                while (record.Count(c => c == '\"') % 2 == 1 && i < lines.Length)
                    record += "\n" + lines[i++];
                var line = System.Text.RegularExpressions.Regex.Split(record, patternCSV);
                // Every row must have as many cells as the header, so a blank line anywhere in the
                // body throws.
                if (line.Length != header.Length)
                    throw new Exception(String.Format("CSV has an invalid line (#{0}) {1}", i, path));

                string key = UnescapeCSVCell(line[0]);

                // Registers the key even when all its cells are empty. A repeated key in any
                // casing merges into the same entry, and later non-empty cells overwrite earlier
                // ones.
                result.SetEmptyTranslation(key);

                foreach (var pair in language2Index)
                {
                    string language = pair.Key;
                    int index = pair.Value;
                    string translation = UnescapeCSVCell(line[index]);
                    // Empty cells are not stored, so the lookup falls back to en-US or the key.
                    if (!string.IsNullOrEmpty(translation))
                        result.SetTranslation(key, language, translation);
                }
            }

            return result;
        }

        /// <summary>
        /// Serialize instance to csv file
        /// </summary>
        /// <param name="path">Path to csv file</param>
        public void ExportToCSV(string path)
        {
            StringBuilder builder = new StringBuilder();

            string[] languages = GetLanguages();

            // Write Header
            builder.AppendLine(GetCSVLine(GetHeaderForCSV(languages)));

            foreach (string key in this.GetKeys())
            {
                // Autofill is off, so missing and empty texts both become empty cells and
                // exporting adds no entries.
                builder.AppendLine(GetCSVLine(GetTranslationForCSV(this, key, languages)));
            }

            // Encoding.UTF8 writes a byte order mark, which ReadCSV uses to detect the encoding.
            // Existing files are overwritten.
            File.WriteAllText(path, builder.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Get CSV Header
        /// </summary>
        private static string[] GetHeaderForCSV(string[] languages)
        {
            List<string> values = new List<string>();

            // Key
            values.Add("Key");

            // Languages
            foreach (string language in languages)
            {
                values.Add(language);
            }

            return values.ToArray();
        }

        /// <summary>
        /// Get Translation line for CSV
        /// </summary>
        private static string[] GetTranslationForCSV(TR translation, string key, string[] languages)
        {
            List<string> values = new List<string>();

            // Key
            values.Add(key);

            // Translations
            foreach (string language in languages)
            {
                values.Add(translation.GetTranslation(key, language, false));
            }

            return values.ToArray();
        }

        /// <summary>
        /// Create a csv line out of csv cells.
        /// </summary>
        /// <param name="cells">All cells</param>
        /// <returns>Escaped csv line</returns>
        private static string GetCSVLine(string[] cells)
        {
            // No cells give an empty line.
            if (cells.Length == 0)
                return string.Empty;

            string line = EscapeCSVCell(cells[0]);
            for (int i = 1; i < cells.Length; i++)
            {
                line += ";" + EscapeCSVCell(cells[i]);
            }
            return line;
        }

        /// <summary>
        /// Escapes a CSV cell.
        /// </summary>
        private static string EscapeCSVCell(string field)
        {
            // Cells with a semicolon, a quote or a line break are quoted and their quotes doubled,
            // so the ReadCSV pattern keeps them whole and UnescapeCSVCell gives them back.
            if (field.Contains(";") || field.Contains("\"") || field.Contains("\n") || field.Contains("\r"))
            {
                return string.Format("\"{0}\"", field.Replace("\"", "\"\""));
            }
            return field;
        }

        /// <summary>
        /// Undoes EscapeCSVCell: a quoted cell loses its enclosing quotes and its doubled quotes.
        /// </summary>
        private static string UnescapeCSVCell(string cell)
        {
            if (cell.Length >= 2 && cell.StartsWith("\"") && cell.EndsWith("\""))
            {
                return cell.Substring(1, cell.Length - 2).Replace("\"\"", "\"");
            }
            return cell;
        }
#endregion

        #region shortcuts

        /// <summary>
        /// Exclusive use for SCAN file
        /// </summary>
        public static string Scan(String p)
        {
            // Returns its argument unchanged; nothing is looked up or recorded.
            return p;
        }

        public static string No()
        {
            // Like any Translate call, this adds the key if it is missing.
            return TR.Translate("No");
        }

        public static string Yes()
        {
            return TR.Translate("Yes");
        }

        #endregion
    }
}
