// Bouchon : tient lieu du moteur d'états de Polaris (CustomReports), qui met en page un
// modèle d'état nommé avec ses options. Celui-ci dessine, avec PDFsharp, une page par état :
// le nom du modèle, SPECIMEN en mode école, le numéro du document et chaque option reçue
// (clé : valeur). Le formateur réunit les pages des états rendus en un document PDF ; il
// l'imprime en l'envoyant à l'imprimante que désigne le réglage Imprimante.<nom> du poste
// (paramutilisateur, "hôte:port" d'une imprimante réseau, port brut).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using RepGestionBase;

namespace CustomReports
{
    public class CustomReportOptions
    {
        public Dictionary<string, object> Valeurs { get; } = new Dictionary<string, object>();

        public void Set(string Cle, object Valeur)
        {
            Valeurs[Cle] = Valeur;
        }
    }

    /// <summary>
    /// Le rendu d'états : un document PDF, une page par état
    /// </summary>
    public class CustomReportFormater
    {
        internal ContexteMetier Contexte;
        private readonly bool _Specimen;
        private readonly string _TexteSpecimen;

        public PdfDocument Document { get; } = new PdfDocument();

        /// <summary>
        /// Les modèles des états rendus, dans l'ordre des pages
        /// </summary>
        public List<string> Modeles { get; } = new List<string>();

        public CustomReportFormater(bool Specimen, string TexteSpecimen)
        {
            _Specimen = Specimen;
            _TexteSpecimen = TexteSpecimen;
        }

        /// <summary>
        /// Dessine la page d'un état, de la taille donnée en millimètres (A4 sans taille)
        /// </summary>
        internal void Ajouter(string Modele, string No, CustomReportOptions Options, XRect? Taille)
        {
            Bouchons.PolicesPdf.Initialiser();
            PdfPage page = Document.AddPage();
            if (Taille.HasValue)
            {
                page.Width = XUnit.FromMillimeter(Taille.Value.Width);
                page.Height = XUnit.FromMillimeter(Taille.Value.Height);
            }
            List<string> lignes = new List<string>();
            if (_Specimen)
                lignes.Add(_TexteSpecimen);
            if (No != null)
                lignes.Add("N° " + No);
            foreach (KeyValuePair<string, object> option in Options.Valeurs)
                lignes.Add(option.Key + " : " + (option.Value is Array tableau ? string.Join(", ", tableau.Cast<object>()) : Convert.ToString(option.Value, LoadResources.LoadPack.CurrentCulture)));
            using (XGraphics graphique = XGraphics.FromPdfPage(page))
            {
                XFont titre = new XFont("DejaVu Sans", 10, XFontStyleEx.Bold), texte = new XFont("DejaVu Sans", 8);
                int parLigne = Math.Max(10, (int)((page.Width.Point - 20) / 4.6));
                double y = 20;
                graphique.DrawString(Modele, titre, XBrushes.Black, 10, y);
                foreach (string ligne in lignes.SelectMany(l => l.Replace('§', '\n').Split('\n')))
                    for (int i = 0; i == 0 || i < ligne.Length; i += parLigne)
                        graphique.DrawString(ligne.Substring(i, Math.Min(parLigne, ligne.Length - i)), texte, XBrushes.Black, 10, y += 12);
            }
            Modeles.Add(Modele);
        }

        /// <summary>
        /// Envoie le PDF à l'imprimante nommée
        /// </summary>
        public void Print(string Imprimante)
        {
            using (MemoryStream pdf = new MemoryStream())
            {
                Document.Save(pdf, false);
                Bouchons.ImprimanteReseau.Envoyer(Contexte.UserParams, Imprimante, pdf.ToArray());
            }
        }
    }

    public class CustomReport
    {
        private readonly string _Modele;
        private CustomReportOptions _Options;
        private string[] _Nos;

        public CustomReport(ContexteMetier ContexteMetier, string Modele)
        {
            _Modele = Modele;
        }

        /// <summary>
        /// L'état dans un fichier PDF du dossier temporaire, de la taille donnée ; son chemin
        /// </summary>
        public string BuildAndRenderToPDF(ContexteMetier ContexteMetier, object Donnees, CustomReportOptions Options, XRect Taille, string Nom, bool Fichier, bool ModeEcole, string specimen, string no)
        {
            CustomReportFormater rendu = new CustomReportFormater(ModeEcole, specimen) { Contexte = ContexteMetier };
            rendu.Ajouter(_Modele, no, Options, Taille);
            string chemin = Path.Combine(Path.GetTempPath(), (Nom == "" ? _Modele + " " + no : Nom) + " " + Guid.NewGuid().ToString("N").Substring(0, 8) + ".pdf");
            rendu.Document.Save(chemin);
            return chemin;
        }

        public CustomReportFormater BuildAndRender(ContexteMetier ContexteMetier, object Donnees, CustomReportOptions Options, object Formater, bool ModeEcole, string specimen, string no)
        {
            CustomReportFormater rendu = new CustomReportFormater(ModeEcole, specimen) { Contexte = ContexteMetier };
            rendu.Ajouter(_Modele, no, Options, null);
            return rendu;
        }

        /// <summary>
        /// Prépare l'état des documents donnés par leurs numéros
        /// </summary>
        public void Build(ContexteMetier ContexteMetier, object Donnees, CustomReportOptions Options, string[] Nos)
        {
            _Options = Options ?? new CustomReportOptions();
            _Nos = Nos;
        }

        /// <summary>
        /// Ajoute au formateur la page de l'état préparé
        /// </summary>
        public void RenderInto(ContexteMetier ContexteMetier, CustomReportFormater Formater)
        {
            Formater.Contexte = ContexteMetier;
            Formater.Ajouter(_Modele, string.Join(", ", _Nos), _Options, null);
        }
    }
}

namespace Bouchons
{
    /// <summary>
    /// Les imprimantes du poste : le réglage Imprimante.&lt;nom&gt; donne hôte:port, où le
    /// document part tel quel sur TCP
    /// </summary>
    public static class ImprimanteReseau
    {
        public static void Envoyer(TemplateObjet.ParamsControl.IParamsValues Reglages, string Imprimante, byte[] Document)
        {
            string[] adresse = Reglages.GetString("Imprimante." + Imprimante).Split(':');
            if (adresse.Length != 2)
                throw new InvalidOperationException("Imprimante non paramétrée : Imprimante." + Imprimante);
            using (TcpClient client = new TcpClient(adresse[0], int.Parse(adresse[1])))
                client.GetStream().Write(Document, 0, Document.Length);
        }
    }
}
