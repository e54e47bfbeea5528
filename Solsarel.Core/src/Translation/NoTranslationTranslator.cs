using System.Globalization;

namespace Solsarel.Core.Translation
{
    public interface ITranslator
    {
        /// <summary>
        /// Culture for the numbers shown next to translated texts.
        /// </summary>
        CultureInfo Culture { get; }

        string Translate(string text);
    }

    /// <summary>
    /// Hands every text back unchanged.
    /// </summary>
    public class NoTranslationTranslator : ITranslator
    {
        public NoTranslationTranslator(CultureInfo culture)
        {
            Culture = culture;
        }

        public CultureInfo Culture { get; }

        public string Translate(string text) => text;
    }
}
