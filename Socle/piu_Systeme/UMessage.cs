using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Net.Mime;
using System.Text;
using System.Text.RegularExpressions;
using RepGestionBase;

namespace piu_Systeme.IMail
{
    /// <summary>
    /// Un e-mail envoyé par Polaris : un corps HTML avec ses images liées (cid:nom) et ses pièces
    /// jointes. Il part par SmtpClient dans le dossier de dépôt du poste (réglage DossierMail du
    /// fichier de configuration, relatif au dossier du programme), un fichier .eml par message
    /// </summary>
    public class UMessage
    {
        public class UMessageAttachment
        {
            internal Stream Flux;
            internal string Nom, TypeMime, Fichier;

            /// <summary>
            /// Le fichier joint sous le nom donné ; Supprimer : le fichier est effacé une fois le message envoyé
            /// </summary>
            public static UMessageAttachment CreateFromFile(string Chemin, string Nom, string TypeMime, bool Supprimer)
            {
                return new UMessageAttachment { Flux = new MemoryStream(File.ReadAllBytes(Chemin)), Nom = Nom, TypeMime = TypeMime, Fichier = Supprimer ? Chemin : null };
            }

            public static UMessageAttachment CreateFromStream(Stream Flux, string Nom, string TypeMime)
            {
                return new UMessageAttachment { Flux = Flux, Nom = Nom, TypeMime = TypeMime };
            }
        }

        private readonly List<string> _Destinataires = new List<string>();
        private readonly List<UMessageAttachment> _Pieces = new List<UMessageAttachment>(), _Liees = new List<UMessageAttachment>();

        public string Subject { get; set; }
        public string BigBody { get; set; }

        public void AddRecipient(string Adresse)
        {
            _Destinataires.Add(Adresse);
        }

        public void AddAttachment(UMessageAttachment Piece, string Extension)
        {
            Piece.Nom += Extension;
            _Pieces.Add(Piece);
        }

        /// <summary>
        /// Une image du corps, que le HTML montre par cid:&lt;son nom&gt;
        /// </summary>
        public void AddLinkedResource(UMessageAttachment Piece, string Extension)
        {
            Piece.TypeMime = Piece.TypeMime ?? Mime(Extension);
            _Liees.Add(Piece);
        }

        private static string Mime(string Extension)
        {
            return Extension == ".pdf" ? MediaTypeNames.Application.Pdf : Extension == ".jpg" ? MediaTypeNames.Image.Jpeg : MediaTypeNames.Application.Octet;
        }

        /// <summary>
        /// Envoie le message ; l'expéditeur {{mag}} est l'adresse du magasin du poste
        /// </summary>
        public void Send(ContexteMetier ContexteMetier, string Expediteur)
        {
            if (Expediteur == "{{mag}}")
                Expediteur = ContexteMetier.UserParams.SystemCache.Magasins.GetByCode(long.Parse(ContexteMetier.UserParams.No_Magasin), true)?.EMail;
            // un corps texte vide à côté du HTML : sans lui, le SmtpClient de Mono écrit la seule vue HTML sans ses images
            using (MailMessage message = new MailMessage { From = new MailAddress(Expediteur), Subject = Subject, SubjectEncoding = Encoding.UTF8, Body = "" })
            {
                _Destinataires.ForEach(message.To.Add);
                AlternateView html = AlternateView.CreateAlternateViewFromString(BigBody ?? "", Encoding.UTF8, "text/html");
                foreach (UMessageAttachment image in _Liees)
                    html.LinkedResources.Add(new LinkedResource(image.Flux, image.TypeMime) { ContentId = image.Nom });
                message.AlternateViews.Add(html);
                foreach (UMessageAttachment piece in _Pieces)
                    message.Attachments.Add(new Attachment(piece.Flux, piece.Nom, piece.TypeMime ?? Mime(Path.GetExtension(piece.Nom))));
                string dossier = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["DossierMail"]);
                Directory.CreateDirectory(dossier);
                using (SmtpClient smtp = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = Path.GetFullPath(dossier) })
                    smtp.Send(message);
            }
            foreach (UMessageAttachment piece in _Pieces.Where(p => p.Fichier != null))
                File.Delete(piece.Fichier);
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

        /// <summary>
        /// Le code EAN-13 : 12 chiffres reçoivent leur clé de contrôle, un autre code reste tel quel
        /// </summary>
        public static string FormatEan(this string Texte)
        {
            if (!Regex.IsMatch(Texte ?? "", "^[0-9]{12}$"))
                return Texte;
            int somme = Texte.Select((c, i) => (c - '0') * (i % 2 == 0 ? 1 : 3)).Sum();
            return Texte + (10 - somme % 10) % 10;
        }

        /// <summary>
        /// Les textes non vides, séparés d'une espace
        /// </summary>
        public static string SansChaineVide(this IEnumerable<string> Textes)
        {
            return string.Join(" ", Textes.Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.Trim()));
        }

        /// <summary>
        /// Le code pour un code barre Code 39 : en capitales, entre ses astérisques de début et de fin
        /// </summary>
        public static string FormatageCodeBarre(this string Texte) { return "*" + Texte.Trim().ToUpper() + "*"; }
    }
}
