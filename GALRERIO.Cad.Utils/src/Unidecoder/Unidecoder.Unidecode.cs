using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GALRERIO.Cad.Utils.Unidecoder;

public static partial class Unidecoder
{
    static Unidecoder()
    {
        characters = new Dictionary<int, string[]>();
    }

    /// <summary>
    /// Turns a text into plain ASCII: accents are dropped, characters with a table entry are
    /// replaced by it, and anything else becomes '?'.
    /// </summary>
    public static string Unidecode(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        var result = new StringBuilder(text.Length);
        foreach (var c in text.Normalize(NormalizationForm.FormD))
        {
            if (c < 0x80)
                result.Append(c);
            else if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark)
                continue;
            else if (characters.TryGetValue(c >> 8, out var table) && table != null && (c & 0xff) < table.Length)
                result.Append(table[c & 0xff]);
            else
                result.Append('?');
        }
        return result.ToString();
    }
}
