using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using RepGestionBase;

namespace piu_Systeme.IMail
{
    /// <summary>
    /// Un e-mail envoyé par Polaris
    /// </summary>
    public class UMessage
    {
        private const string Issue = "Tickets, vouchers, services and prepaid cards as PDF and e-mail";

        public class UMessageAttachment
        {
            public static UMessageAttachment CreateFromFile(string Chemin, string Nom, string TypeMime, bool Supprimer)
            {
                throw new NotImplementedException(Issue);
            }

            public static UMessageAttachment CreateFromStream(Stream Flux, string Nom, string TypeMime)
            {
                throw new NotImplementedException(Issue);
            }
        }

        public string Subject { get; set; }
        public string BigBody { get; set; }

        public void AddRecipient(string Adresse)
        {
            throw new NotImplementedException(Issue);
        }

        public void AddAttachment(UMessageAttachment Piece, string Extension)
        {
            throw new NotImplementedException(Issue);
        }

        public void AddLinkedResource(UMessageAttachment Piece, string Extension)
        {
            throw new NotImplementedException(Issue);
        }

        public void Send(ContexteMetier ContexteMetier, string Expediteur)
        {
            throw new NotImplementedException(Issue);
        }
    }
}

namespace piu_Systeme.Utilitaire
{
    /// <summary>
    /// Mises en forme de textes pour les documents
    /// </summary>
    public static class ExtensionsTexte
    {
        private const string Issue = "Tickets, vouchers, services and prepaid cards as PDF and e-mail";

        /// <summary>
        /// Vrai pour une adresse e-mail : nom@domaine.extension, sans espace
        /// </summary>
        public static bool IsMail(this string Texte) { return Texte != null && Regex.IsMatch(Texte, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"); }
        /// <summary>
        /// Chaque mot avec sa capitale et le reste en minuscules : "marie-claire DUPONT" donne "Marie-Claire Dupont"
        /// </summary>
        public static string StylePrenom(this string Texte)
        {
            return Regex.Replace((Texte ?? "").ToLower(), @"(^|[\s'-])(\w)", m => m.Groups[1].Value + m.Groups[2].Value.ToUpper());
        }
        public static string FormatEan(this string Texte) { throw new NotImplementedException(Issue); }
        public static string SansChaineVide(this IEnumerable<string> Textes) { throw new NotImplementedException(Issue); }
        public static string FormatageCodeBarre(this string Texte) { throw new NotImplementedException(Issue); }
    }
}
