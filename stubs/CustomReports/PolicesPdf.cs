// Bouchon : les polices des PDF dessinés par les bouchons des moteurs d'états et d'étiquettes.
// PDFsharp 6 ne trouve pas seul les polices du système hors de Windows : ce résolveur lui donne
// DejaVu Sans (paquet Debian fonts-dejavu-core) pour toute famille demandée, en gras avec
// DejaVuSans-Bold, l'italique étant simulé.
using System.IO;
using PdfSharp.Fonts;

namespace Bouchons
{
    public class PolicesPdf : IFontResolver
    {
        public const string Dossier = "/usr/share/fonts/truetype/dejavu";
        private static readonly object _Verrou = new object();

        /// <summary>
        /// Donne ce résolveur à PDFsharp, une fois
        /// </summary>
        public static void Initialiser()
        {
            lock (_Verrou)
                if (!(GlobalFontSettings.FontResolver is PolicesPdf))
                    GlobalFontSettings.FontResolver = new PolicesPdf();
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans", false, isItalic);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(Path.Combine(Dossier, faceName + ".ttf"));
        }
    }
}
