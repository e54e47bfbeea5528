using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Utils;

/// <summary>
/// Translates texts written in Chinese into the current language of the translator.
/// </summary>
public static class I18N
{
    public static string ChineseToCurrentLanguage(string text)
    {
        return TR.Translate(text);
    }
}
