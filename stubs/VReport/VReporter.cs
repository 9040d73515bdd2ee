// Bouchon : tient lieu du moteur de mise en page des planches d'étiquettes de Polaris
// (VReport). Il dessine ce qu'on lui donne : chaque étiquette de la planche, dans son
// format (taille, colonnes et lignes par page A4), avec ses textes, son prix et son code
// barre écrit en clair ; l'aperçu montre les pages dans une fenêtre, l'impression les
// envoie en PDF à l'imprimante que désigne le réglage Imprimante.Etiquettes du poste.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using AvForm;
using DesignProgress;
using EditionsSpec.Etiquettes;
using EditionsSpec.TravailPrepare;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace LienSGBDM.Impressions
{
    public static class VReporter
    {
        private const int PixelsParMm = 4;

        /// <summary>
        /// Montre les pages de la planche dans une fenêtre
        /// </summary>
        public static void BuildAndPreview(VForm Owner, PlancheEtiquettes Planche, CultureInfo Culture)
        {
            FlowLayoutPanel pages = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            foreach (Bitmap page in Pages(Planche, Culture))
                pages.Controls.Add(new PictureBox { Image = page, Size = page.Size, BorderStyle = BorderStyle.FixedSingle });
            Form apercu = new Form { Text = "Aperçu des étiquettes - " + Planche.Format.Libelle, ClientSize = new Size(900, 700), StartPosition = FormStartPosition.CenterScreen };
            apercu.Controls.Add(pages);
            apercu.Show(Owner);
        }

        /// <summary>
        /// Imprime la planche directement, sans aperçu
        /// </summary>
        public static void BuildAndPrint(Traitment Progress, PlancheEtiquettes Planche, CultureInfo Culture)
        {
            using (PdfDocument document = new PdfDocument())
            using (MemoryStream pdf = new MemoryStream())
            {
                foreach (Bitmap page in Pages(Planche, Culture))
                    using (MemoryStream image = new MemoryStream())
                    {
                        page.Save(image, System.Drawing.Imaging.ImageFormat.Png);
                        PdfPage feuille = document.AddPage();
                        feuille.Width = XUnit.FromMillimeter(210);
                        feuille.Height = XUnit.FromMillimeter(297);
                        using (XGraphics graphique = XGraphics.FromPdfPage(feuille))
                        using (XImage dessin = XImage.FromStream(image))
                            graphique.DrawImage(dessin, 0, 0, feuille.Width.Point, feuille.Height.Point);
                    }
                document.Save(pdf, false);
                Bouchons.ImprimanteReseau.Envoyer(Parametre.CurrentUser.Params, "Etiquettes", pdf.ToArray());
            }
        }

        /// <summary>
        /// Les pages A4 de la planche : ses étiquettes, autant de fois que leur quantité, en
        /// Colonnes x Lignes à partir du coin haut gauche (marge de 5 mm)
        /// </summary>
        public static List<Bitmap> Pages(PlancheEtiquettes Planche, CultureInfo Culture)
        {
            List<Bitmap> pages = new List<Bitmap>();
            int parPage = Math.Max(1, Planche.Format.Colonnes * Planche.Format.Lignes), rang = 0;
            Graphics graphique = null;
            Font titre = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Bold), texte = new Font(FontFamily.GenericSansSerif, 8);
            foreach (InfoEtiquetteEltron etiquette in Planche.Etiquettes)
                for (int i = 0; i < etiquette.Quantite; i++, rang++)
                {
                    if (rang % parPage == 0)
                    {
                        graphique?.Dispose();
                        Bitmap page = new Bitmap(210 * PixelsParMm, 297 * PixelsParMm);
                        pages.Add(page);
                        graphique = Graphics.FromImage(page);
                        graphique.Clear(Color.White);
                    }
                    int place = rang % parPage;
                    RectangleF cadre = new RectangleF((float)(5 + place % Planche.Format.Colonnes * Planche.Format.Largeur) * PixelsParMm,
                        (float)(5 + place / Planche.Format.Colonnes * Planche.Format.Hauteur) * PixelsParMm,
                        (float)Planche.Format.Largeur * PixelsParMm, (float)Planche.Format.Hauteur * PixelsParMm);
                    graphique.DrawRectangle(Pens.Gray, cadre.X, cadre.Y, cadre.Width, cadre.Height);
                    string[] lignes = etiquette.Intercalaire ? new[] { (etiquette.CodeModele + " " + etiquette.Libelle).Trim() } : new[]
                    {
                        (etiquette.CodeModele + " " + etiquette.Libelle).Trim(), (etiquette.Critere + " " + etiquette.Taille).Trim(),
                        etiquette.Prix.ToString("C", Culture), "|||| " + etiquette.NoArticle + " ||||"
                    };
                    for (int l = 0; l < lignes.Length; l++)
                        graphique.DrawString(lignes[l], l == 0 ? titre : texte, Brushes.Black, new RectangleF(cadre.X + 6, cadre.Y + 4 + l * cadre.Height / 4, cadre.Width - 8, cadre.Height / 4));
                }
            graphique?.Dispose();
            return pages;
        }
    }
}
