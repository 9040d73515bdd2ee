/*
 * Checks that sales documents go out as e-mails with PDF attachments, and are printed as PDF when
 * they cannot be sent. The constructor seeds the shared database once. It also registers the local
 * test printer as this poste's printer and empties the mails folder, so each test counts only the
 * .eml files it produced itself. Each test drives TOptionIP, reads the mails back through Emls,
 * decodes their HTML body through Html, and then checks the audit table and the printer's jobs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ImprimanteTest;
using PdfSharp.Pdf.IO;
using piu_Ventes;
using Port;
using RepGestionBase;
using Xunit;

namespace Polaris.Tests
{
    /// <summary>
    /// Les tickets, bons, services et cartes pré-payées en PDF par e-mail (dossier de dépôt "mails"
    /// du fichier de configuration des tests), ou imprimés en PDF quand l'envoi ne se fait pas
    /// </summary>
    public sealed class DocumentsMailTests : IClassFixture<BaseDeTest>, IDisposable
    {
        /// <summary>
        /// Appended to the sale and document seeds: gives store 001 an address, a sender e-mail and
        /// a logo, and sets the four subject patterns; in the ticket pattern {0} takes the sale
        /// date and {1} the store label, as the first test's expected subject shows
        /// </summary>
        const string Magasin = @"
            UPDATE magasin SET adresse1 = '5 place Bellecour', codepostal = '69002', ville = 'Lyon', email = 'lyon@polaris.example', logos = '{1}' WHERE no_magasin = '001';
            INSERT INTO photo VALUES (1, '\xffd8ffe0');
            INSERT INTO paramutilisateur VALUES ('ADMIN', 'ParamsMessageTicketPDFTitre', 'Votre ticket du {0:dd/MM/yyyy} - {1}'), ('ADMIN', 'ParamsMessageBonPDFTitre', 'Votre {2}'),
                ('ADMIN', 'ParamsMessageCartePrePPDFTitre', 'Votre carte - {1}'), ('ADMIN', 'ParamsMessageTicketServicePDFTitre', 'Votre service {2}');";

        readonly BaseDeTest Base;
        /// <summary>
        /// Each instance gets its own temporary spool folder, unique through the GUID, removed in
        /// Dispose
        /// </summary>
        readonly Imprimante Imprimante = new Imprimante(Path.Combine(Path.GetTempPath(), "polaris_docs_" + Guid.NewGuid().ToString("N")), 0, 0);
        /// <summary>
        /// Folder where sent e-mails are dropped as .eml files; the constructor deletes it so a
        /// test starts with none
        /// </summary>
        readonly string Mails = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mails");
        readonly ContexteMetier Contexte;
        readonly TOptionIP Option;

        public DocumentsMailTests(BaseDeTest Base)
        {
            this.Base = Base;
            // The fixture database is shared by the class, so the combined seed runs only while
            // the magasin table is still empty
            if ((long)Base.Lire("SELECT count(*) FROM magasin") == 0)
                Base.Executer(DocumentsVenteTests.Ventes + DocumentsAutresTests.Documents + Magasin);
            Imprimante.Demarrer();
            // Removes printer keys left by earlier instances before pointing this poste at this
            // instance's raw port, so only one printer key remains
            Base.Executer("DELETE FROM paramutilisateur WHERE cle LIKE 'Imprimante.%'; INSERT INTO paramutilisateur VALUES ('ADMIN', 'Imprimante.Microsoft Print to PDF', '127.0.0.1:"
                + Imprimante.PortRaw + "')");
            Contexte = DocumentsVenteTests.Poste(Base);
            // Every test here runs with e-mail sending enabled on this context; the fallback test
            // sets it on its second context too
            Contexte.OptionsTicketMail = true;
            Option = new TOptionIP { PortName = "http://127.0.0.1:" + Imprimante.PortRaw };
            // The assertions expect amounts and dates in this culture's formats, such as 89,70 €
            // and dd/MM/yyyy
            System.Threading.Thread.CurrentThread.CurrentCulture = LoadResources.LoadPack.CurrentCulture;
            if (Directory.Exists(Mails))
                Directory.Delete(Mails, true);
        }

        public void Dispose()
        {
            // Stops the printer before deleting its folder, where its job files are spooled
            Imprimante.Dispose();
            Directory.Delete(Imprimante.Dossier, true);
        }

        string[] Emls(int nombre)
        {
            // A missing folder counts as zero mails; the count is asserted here so each caller
            // states how many it expects
            string[] emls = Directory.Exists(Mails) ? Directory.GetFiles(Mails, "*.eml").Select(File.ReadAllText).ToArray() : new string[0];
            Assert.Equal(nombre, emls.Length);
            return emls;
        }

        /// <summary>
        /// Le corps HTML d'un e-mail, décodé (quoted-printable, UTF-8)
        /// </summary>
        static string Html(string eml)
        {
            // Takes the text between the HTML part's headers and the next boundary line;
            // Singleline lets the body span lines, and the header text must match in this exact
            // lowercase form
            string qp = Regex.Match(eml, "content-type: text/html; charset=utf-8\r\ncontent-transfer-encoding: quoted-printable\r\n\r\n(.*?)\r\n--", RegexOptions.Singleline).Groups[1].Value;
            // Soft line breaks (=CRLF) are removed first, then the split keeps each =XX escape as
            // its own piece, turned into one byte while other pieces stay ASCII; for example
            // =C3=A9 gives the bytes C3 A9, which decode below as é
            byte[] octets = Regex.Split(qp.Replace("=\r\n", ""), "(=[0-9A-F]{2})").SelectMany(p => Regex.IsMatch(p, "^=[0-9A-F]{2}$")
                ? new[] { byte.Parse(p.Substring(1), NumberStyles.HexNumber) } : Encoding.ASCII.GetBytes(p)).ToArray();
            return Encoding.UTF8.GetString(octets);
        }

        [Fact]
        public void UnTicketParEmailArriveAuClientAvecSonSujetSonCorpsSonPdfEtSesImages()
        {
            // With an empty address the mail goes to the member owning card 70 of ticket 11, as
            // the expected To header shows
            Option.PrintTicket(Contexte, 11L, false, "Vente", "");
            string eml = Emls(1)[0], html = Html(eml);
            foreach (string attendu in new[] { "From: lyon@polaris.example", "To: marie.dupont@exemple.fr", "Subject: Votre ticket du 01/03/2026 - Boutique Lyon",
                "content-type: application/pdf; name=\"Votre ticket du 01/03/2026 - Boutique Lyon.pdf\"", "content-ID: <logo1>", "content-ID: <barre>" })
                Assert.Contains(attendu, eml);
            foreach (string attendu in new[] { "<h2>Boutique Lyon</h2>", "5 place Bellecour<br>69002 Lyon", "Ticket n° 0000000000011 du 01/03/2026", "Robe fleurie T38", "79,80 €",
                "Total : </span>89,70 €", "Remise fidélité", "Carte bancaire", "Rendu monnaie", "-10,30 €", "Marie Dupont (C007), carte 2900000000707 : 120 points, cumul 845,50 €" })
                Assert.Contains(attendu, html);
            // No #word# placeholder of the template may be left unreplaced
            Assert.DoesNotMatch("#[a-z]+#", html);
            // Mailing replaces printing: no job may reach the printer
            Assert.False(Imprimante.AttendreTravaux(1, TimeSpan.FromMilliseconds(300)));
            // The mail is still audited as print number 1 of ticket 11
            Assert.Equal(1L, Base.Lire("SELECT count(*) FROM auditnf525 WHERE texte = 'Impression n° 1 : T0000000000011 : Vente'"));
        }

        [Fact]
        public void LeBonLeServiceEtLaCartePartentALAdresseSaisieEtLeBonPhysiqueEstCompte()
        {
            MetierDebit vente = MetierDebit.LoadLigVte(Contexte, 12, true, true);
            MetierSuiviService service = vente.ListSuiviService.First();
            // Read before sending, to show that e-mailing a voucher counts as one printing of it
            object avant = Base.Lire("SELECT nb_impression FROM bon WHERE no_bon = 101");
            Option.PrintBon(Contexte, MetierBon.Charger(Contexte, 101), "001", "jean@exemple.fr", vente);
            Option.TicketService(Contexte, MetierTicketService.LoadFromTicketService(Contexte, "1"), "jean@exemple.fr", vente, service.GetTSSuivieNoteClients(),
                service.GetTSSuivieDateRecuperation(), 1, service.GetTSSuivieNoTSSuivis());
            Option.TicketCartePrePayer(Contexte, MetierCPCarte.Charger(Contexte, 201), "jean@exemple.fr", vente);
            string[] emls = Emls(3);
            // Only the voucher mail mentions BonAchat, so Single picks it and fails if two did
            string bon = emls.Single(e => Html(e).Contains("BonAchat"));
            Assert.All(emls, e => Assert.Contains("To: jean@exemple.fr", e));
            Assert.Contains("BonAchat : 20,00 €", Html(bon));
            Assert.Contains("Code BA0000101, valable jusqu'au 01/09/2026", Html(bon));
            Assert.Contains(emls, e => Html(e).Contains("Retouche n° 0000000000301") && Html(e).Contains("Prévu pour le 08/03/2026"));
            Assert.Contains(emls, e => Html(e).Contains("Carte pré-payée de 100,00 €") && Html(e).Contains("Code 9990000002011"));
            Assert.Equal((int)avant + 1, Base.Lire("SELECT nb_impression FROM bon WHERE no_bon = 101"));
            Assert.False(Imprimante.AttendreTravaux(1, TimeSpan.FromMilliseconds(300)));
        }

        [Fact]
        public void UneAdresseFausseOuUnEnvoiQuiEchoueImprimeLePdf()
        {
            // A malformed address makes ticket 12 print as PDF instead
            Option.PrintTicket(Contexte, 12L, false, "Vente", "pas-une-adresse");
            // The Magasin script sets a sender address only for store 001, so this store 002
            // context is expected to fail sending ticket 11 and print it
            ContexteMetier paris = new ContexteMetier(Base.ChaineDeConnexion) { UserParams = new Parametre.Params("ADMIN", "002"), OptionsTicketMail = true };
            paris.UserParams.Charger(paris, new TemplateObjet.ParamsControl.ParamsSet());
            Option.PrintTicket(paris, 11L, false, "Vente", "");
            Assert.True(Imprimante.AttendreTravaux(2, TimeSpan.FromSeconds(10)));
            // Both fallback jobs are PDF files, not raw ticket text
            Assert.All(Imprimante.Travaux, t => Assert.StartsWith("%PDF", File.ReadAllText(t)));
            Emls(0);
        }

        [Fact]
        public void LeFichierPdfDuTicketReunitLesPagesDeTousSesDocuments()
        {
            // Returns the path of a temporary PDF holding every document of sale 12, five pages in
            // all; the test deletes it afterwards
            string pdf = Option.PrintTicketFilePDF(Contexte, MetierDebit.LoadLigVte(Contexte, 12, true, true), false);
            Assert.Equal(5, PdfReader.Open(pdf, PdfDocumentOpenMode.Import).PageCount);
            Assert.Equal(1L, Base.Lire("SELECT count(*) FROM auditnf525 WHERE texte LIKE '%T0000000000012 : Ticket téléchargé par le client'"));
            File.Delete(pdf);
        }
    }
}
