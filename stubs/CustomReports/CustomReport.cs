// Bouchon : tient lieu du moteur d'états de Polaris (CustomReports), qui met en page
// un modèle d'état nommé avec ses options. Son rendu vient avec l'issue
// "Tickets, vouchers, services and prepaid cards as PDF and e-mail".
using System;
using System.Collections.Generic;
using PdfSharp.Drawing;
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

    public class CustomReportFormater
    {
        public CustomReportFormater(bool Specimen, string TexteSpecimen)
        {
        }

        public void Print(string Imprimante)
        {
            throw new NotImplementedException(CustomReport.Issue);
        }
    }

    public class CustomReport
    {
        internal const string Issue = "Tickets, vouchers, services and prepaid cards as PDF and e-mail";

        public CustomReport(ContexteMetier ContexteMetier, string Modele)
        {
        }

        public string BuildAndRenderToPDF(ContexteMetier ContexteMetier, object Donnees, CustomReportOptions Options, XRect Taille, string Nom, bool Fichier, bool ModeEcole, string specimen, string no)
        {
            throw new NotImplementedException(Issue);
        }

        public CustomReportFormater BuildAndRender(ContexteMetier ContexteMetier, object Donnees, CustomReportOptions Options, object Formater, bool ModeEcole, string specimen, string no)
        {
            throw new NotImplementedException(Issue);
        }

        public void Build(ContexteMetier ContexteMetier, object Donnees, CustomReportOptions Options, string[] Nos)
        {
            throw new NotImplementedException(Issue);
        }

        public void RenderInto(ContexteMetier ContexteMetier, CustomReportFormater Formater)
        {
            throw new NotImplementedException(Issue);
        }
    }
}
