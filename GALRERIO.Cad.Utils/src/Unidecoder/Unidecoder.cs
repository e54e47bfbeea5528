/*
 * Declares a private read-only dictionary mapping int keys to string arrays.
 */
using System.Collections.Generic;

namespace GALRERIO.Cad.Utils.Unidecoder;

public static partial class Unidecoder
{
    private static readonly Dictionary<int, string[]> characters;
}
