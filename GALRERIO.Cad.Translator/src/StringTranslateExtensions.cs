namespace GALRERIO.Cad.Translator
{
    /// <summary>
    /// Lets a key be translated where it is written: "Save".Translate().
    /// </summary>
    public static class StringTranslateExtensions
    {
        public static string Translate(this string key)
        {
            return TR.Translate(key);
        }
    }
}
