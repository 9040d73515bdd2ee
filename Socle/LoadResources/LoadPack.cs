using System.Globalization;

namespace LoadResources
{
    /// <summary>
    /// Les textes de l'interface : Polaris est écrit en français, le texte reste tel quel
    /// </summary>
    public static class LoadPack
    {
        public static CultureInfo CurrentCulture { get; } = CultureInfo.GetCultureInfo("fr-FR");

        public static string Translate(this string Texte)
        {
            return Texte;
        }

        public static string StringFormat(this string Format, params object[] Args)
        {
            return string.Format(CurrentCulture, Translate(Format), Args);
        }
    }
}
