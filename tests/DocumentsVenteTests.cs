/*
 * Prints sales documents through TOptionIP to a local test printer and checks the raw text of each
 * job, ESC/POS control codes included, along with the counters and audit rows written to the
 * database. Ventes seeds two stores, three days and four tickets, and the mail tests reuse it.
 * Poste builds the business context of store 001 for both classes. Jobs are read back in arrival
 * order through Travail, which waits for them, so each test issues its prints in the order it
 * later checks them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ImprimanteTest;
using Parametre;
using piu_Ventes;
using Port;
using Port.Documents;
using RepGestionBase;
using TemplateObjet.ParamsControl;
using Xunit;

namespace Polaris.Tests
{
    /// <summary>
    /// Les documents de vente, imprimés par une option IP sur l'imprimante de test
    /// </summary>
    public sealed class DocumentsVenteTests : IClassFixture<BaseDeTest>, IDisposable
    {
        /// <summary>
        /// Deux magasins, trois journées, quatre tickets (le 11 avec une carte, une remise, CB, espèces et rendu)
        /// </summary>
        internal const string Ventes = @"
            INSERT INTO magasin (no_magasin, libelle, societe) VALUES ('001', 'Boutique Lyon', 'Polaris SA'), ('002', 'Boutique Paris', 'Polaris SA');
            INSERT INTO membre VALUES (7, 'DUPONT', 'marie', 'C007', 'marie.dupont@exemple.fr');
            INSERT INTO carte (no_carte, no_membre, date_validite, npoint, vente, premise) VALUES (70, 7, '2027-01-10', 120, 845.5, 5);
            INSERT INTO codecarte VALUES (70, '2900000000707');
            INSERT INTO entvte (no_entvte, no_magasin, date_vte) VALUES (1001, '001', '2026-03-01'), (1002, '001', '2026-03-02'), (1003, '002', '2026-03-01');
            INSERT INTO ligvte (no_ligvte, no_entvte, no_caisse, heure, pvttc, no_carte) VALUES (11, 1001, 1, '2026-03-01 10:15', 89.70, 70),
                (12, 1001, 2, '2026-03-01 16:40', 25, NULL), (13, 1002, 1, '2026-03-02 11:05', 40, NULL), (14, 1003, 1, '2026-03-01 12:00', 60, NULL);
            INSERT INTO detvte (no_article, qt_vte, no_ligvte, libelle, pvttc) VALUES (500, 2, 11, 'Robe fleurie T38', 79.80), (501, 1, 11, 'Ceinture cuir', 9.90),
                (502, 1, 12, 'Foulard soie', 25), (500, 1, 13, 'Robe fleurie T40', 40), (503, 3, 14, 'Chaussettes', 60);
            INSERT INTO regvte (no_ligvte, type_reg, libelle, rg, remise, comportement) VALUES (11, 'RB', 'RB - Remise fidélité', 5, true, 0),
                (11, 'CB', 'CB - Carte bancaire', 50, false, 0), (11, 'ES', 'ES - Espèces', 50, false, 2097152), (11, 'ES', 'ES - Espèces', -10.30, false, 2097152),
                (12, 'CH', 'CH - Chèque', 25, false, 0), (13, 'CB', 'CB - Carte bancaire', 40, false, 0), (14, 'ES', 'ES - Espèces', 60, false, 2097152);";

        readonly BaseDeTest Base;
        /// <summary>
        /// A spool folder per instance, unique through the GUID, so test classes do not share job
        /// files
        /// </summary>
        readonly Imprimante Imprimante = new Imprimante(Path.Combine(Path.GetTempPath(), "polaris_docs_" + Guid.NewGuid().ToString("N")), 0, 0);
        readonly ContexteMetier Contexte;
        readonly TOptionIP Option;

        public DocumentsVenteTests(BaseDeTest Base)
        {
            this.Base = Base;
            // The fixture database is seeded only while its store table is empty; the mail tests
            // append more rows to this same seed
            if ((long)Base.Lire("SELECT count(*) FROM magasin") == 0)
                Base.Executer(Ventes);
            Contexte = Poste(Base);
            Imprimante.Demarrer();
            // The option prints over HTTP to the raw port of the test printer
            Option = new TOptionIP { PortName = "http://127.0.0.1:" + Imprimante.PortRaw };
        }

        internal static ContexteMetier Poste(BaseDeTest Base)
        {
            // User ADMIN at store 001; parameters are loaded here once, and the mail tests insert
            // their printer key before calling this
            ContexteMetier contexte = new ContexteMetier(Base.ChaineDeConnexion) { UserParams = new Params("ADMIN", "001") };
            contexte.UserParams.Charger(contexte, new ParamsSet());
            return contexte;
        }

        public void Dispose()
        {
            Imprimante.Dispose();
            Directory.Delete(Imprimante.Dossier, true);
        }

        string Travail(int rang)
        {
            // Rang is zero-based: waiting for rang + 1 jobs makes job rang exist; after ten
            // seconds the assertion fails the test
            Assert.True(Imprimante.AttendreTravaux(rang + 1, TimeSpan.FromSeconds(10)));
            return File.ReadAllText(Imprimante.Travaux[rang]);
        }

        [Fact]
        public void LeTicketPorteLaVenteEtSaReimpressionEstUnDuplicataCompte()
        {
            // The first printing, by ticket number, is the original; the second, from the loaded
            // sale with a reason, becomes duplicate number 1
            Option.PrintTicket(Contexte, 11L, false, "Vente", "");
            Option.PrintTicket(Contexte, MetierDebit.LoadLigVte(Contexte, 11, true, true), false, "Demande du client", "");
            string ticket = Travail(0), duplicata = Travail(1);
            // In ESC/POS, ESC @ resets the printer at the start of the job and GS V cuts the paper
            // at its end
            Assert.StartsWith("\x1B@", ticket);
            Assert.EndsWith("\x1DVB\0", ticket);
            // 2 x 39,90 € is the unit line of the 79,80 € for two dresses; the 89,70 € total is
            // 79,80 + 9,90
            foreach (string attendu in new[] { "Boutique Lyon", "Polaris SA", "01/03/2026 10:15", "Ticket 11", "Caisse 1", "Robe fleurie T38", "2 x 39,90 €", "79,80 €",
                "Ceinture cuir", "89,70 €", "Remise fidélité", "5,00 €", "Carte bancaire", "50,00 €", "Espèces", "Rendu monnaie", "-10,30 €", "Carte n° 2900000000707", "Points : 120" })
                Assert.Contains(attendu, ticket);
            Assert.DoesNotContain("DUPLICATA", ticket);
            Assert.Contains("DUPLICATA N° 1", duplicata);
            // Both printings raise the counter, the duplicate included, and each writes an audit
            // row with its reason, in print order
            Assert.Equal(2, Base.Lire("SELECT nb_impression FROM ligvte WHERE no_ligvte = 11"));
            Assert.Equal("Impression n° 1 : T0000000000011 : Vente|Impression n° 2 : T0000000000011 : Demande du client",
                Base.Lire("SELECT string_agg(texte, '|' ORDER BY no_auditnf525) FROM auditnf525 WHERE fonction = 'Ticket' AND texte LIKE 'Impression%11 :%'"));
            // une journée d'un magasin absent de la table magasin : les montants gardent le symbole par défaut
            Base.Executer(@"INSERT INTO entvte (no_entvte, no_magasin, date_vte) VALUES (1009, '009', '2026-05-01');
                INSERT INTO ligvte (no_ligvte, no_entvte, heure, pvttc) VALUES (19, 1009, '2026-05-01 09:00', 5);
                INSERT INTO detvte (no_article, qt_vte, no_ligvte, libelle, pvttc) VALUES (503, 1, 19, 'Chaussettes', 5)");
            // Sent third, so it is job 2 after the original and the duplicate
            Option.PrintTicket(Contexte, 19L, false, "Vente", "");
            Assert.Contains("5,00 €", Travail(2));
        }

        [Fact]
        public void LeTicketCadeauNaNiPrixNiFideliteEtSonImpressionEstAuditeeSansEtreComptee()
        {
            object avant = Base.Lire("SELECT nb_impression FROM ligvte WHERE no_ligvte = 12");
            // Gift tickets of sales 11 and 12, printed in that order as jobs 0 and 1
            Option.PrintTicketAll(Contexte, MetierDebit.LoadLigVte(Contexte, 11, true, true), true, "", "");
            Option.PrintTicket(Contexte, 12L, true, "", "");
            string cadeau = Travail(0);
            Assert.Contains("TICKET CADEAU", cadeau);
            // The quantity stays at the end of the line, with no price after it
            Assert.Matches(@"Robe fleurie T38 +2\n", cadeau);
            Assert.DoesNotContain("€", cadeau);
            Assert.DoesNotContain("Points", cadeau);
            Assert.Contains("Foulard soie", Travail(1));
            // A gift ticket leaves nb_impression unchanged but still writes one audit row with the
            // ticket number
            Assert.Equal(avant, Base.Lire("SELECT nb_impression FROM ligvte WHERE no_ligvte = 12"));
            Assert.Equal(1L, Base.Lire("SELECT count(*) FROM auditnf525 WHERE texte = 'Numéro : T0000000000012'"));
        }

        [Fact]
        public void LeZSommeLesVentesDesJourneesMagasinsEtCaissesDemandes()
        {
            // Worked numbers: store 001 on the first day sums tickets 11 and 12, 89,70 + 25,00 =
            // 114,70; cash is 50 + 60 = 110,00 taken in, minus 10,30 change, leaving 99,70 to hand
            // over, which is also the total of the three ES lines; CB is 50 + 40 = 90,00; articles
            // are 2 + 1 + 1 + 1 + 3 = 8
            Option.PrintZ(Contexte, new DateTime(2026, 3, 1), new DateTime(2026, 3, 2), new List<string> { "001", "002" }, true, 0, 0, true, true, true);
            // The 1, 1 pair keeps register 1 only, as the expected 89,70 of ticket 11 alone shows;
            // with the last three flags off, no cash summary is printed
            Option.PrintZ(Contexte, new DateTime(2026, 3, 1), new DateTime(2026, 3, 1), new List<string> { "001" }, false, 1, 1, false, false, false);
            // The extra final true gives one line per store over the whole range: 001 has 89,70 +
            // 25,00 + 40,00 = 154,70 over three tickets, 002 has 60,00
            Option.PrintZ(Contexte, new DateTime(2026, 3, 1), new DateTime(2026, 3, 2), new List<string> { "001", "002" }, true, 0, 0, false, false, false, true);
            string z = Travail(0), caisse1 = Travail(1), cumule = Travail(2);
            foreach (string attendu in new[] { "01/03/2026 001 : 2 ticket(s)        114,70", "01/03/2026 002 : 1 ticket(s)         60,00", "02/03/2026 001 : 1 ticket(s)         40,00",
                "Tickets                                  4", "Articles                                 8", "Chiffre d'affaires TTC              214,70", "Remises accordées                     5,00",
                "CB - Carte bancaire (2)            90,00", "ES - Espèces (3)                   99,70", "CH - Chèque (1)                    25,00",
                "    ticket 12                        25,00", "Bons émis (0)", "Espèces encaissées                  110,00", "Rendu monnaie                       -10,30", "Espèces à remettre                   99,70" })
                Assert.Contains(attendu, z);
            Assert.Contains("Chiffre d'affaires TTC               89,70", caisse1);
            Assert.DoesNotContain("Espèces à remettre", caisse1);
            Assert.Contains("\n001 : 3 ticket(s)                   154,70\n002 : 1 ticket(s)                    60,00\n", cumule);
        }

        [Fact]
        public void LEditionDesVentesGardeLesTicketsDesHeuresEtNumerosDemandes()
        {
            // Filters are the hours 10:00 to 12:30 and the ticket numbers 11 to 13, and the year-1
            // date of the hour bounds does not exclude the tickets; ticket 12 (16:40) falls
            // outside the hours, and ticket 14 falls outside the numbers although its 12:00 is
            // inside the hours, which leaves 89,70 + 40,00 = 129,70
            Option.EditionDesVente(Contexte, new DateTime(2026, 3, 1), new DateTime(2026, 3, 2), new List<string> { "001", "002" }, true, 0, 0, true,
                true, new DateTime(1, 1, 1, 10, 0, 0), new DateTime(1, 1, 1, 12, 30, 0), true, 11, 13);
            string ventes = Travail(0);
            Assert.Contains("01/03/2026 10:15 001 c1 n°11         89,70", ventes);
            Assert.Contains("  1 Ceinture cuir                     9,90", ventes);
            Assert.Contains("02/03/2026 11:05 001 c1 n°13         40,00", ventes);
            Assert.DoesNotContain("n°12", ventes);
            Assert.DoesNotContain("n°14", ventes);
            Assert.Contains("Total TTC                           129,70", ventes);
        }

        [Fact]
        public void LaBandeLeTiroirLeJournalLeMessageEtLeTestSontImprimes()
        {
            // Five jobs, in this order: tape line, drawer, log band, defect message and test page
            Option.PrintBandeCaisse(Contexte, MetierDebit.LoadLigVte(Contexte, 13, true, true));
            Option.OpenTiroir(Contexte);
            Option.PrintLogBand(Contexte, new List<string> { "Ouverture caisse 1", "Fermeture\ncaisse 1" });
            Option.MessageDefectueur(Contexte, "Couture défaite", "500");
            Option.TestImpressionTicket(Contexte);
            string bande = Travail(0);
            Assert.Contains("001 caisse 1 ticket 13\n1 Robe fleurie T40                 40,00 €", bande);
            // The tape line carries no GS V cut command
            Assert.DoesNotContain("\x1DV", bande);
            // The drawer job starts with reset and the ESC p drawer command, and opening adds one
            // to nb_tiroir of today's store 001 day
            Assert.Equal("\x1B@\x1Bp\0\x19", Travail(1).Substring(0, 6));
            Assert.Equal(1, Base.Lire("SELECT nb_tiroir FROM entvte WHERE no_magasin = '001' AND date_vte = current_date"));
            // Lines are joined with newlines, and an embedded newline is kept as it is
            Assert.Equal("\x1B@Ouverture caisse 1\nFermeture\ncaisse 1\n", Travail(2));
            Assert.Contains("Couture défaite\nCode : 500\n", Travail(3));
            // The test page prints a 42-column ruler, the same width the cheque figure is aligned
            // to
            Assert.Contains("123456789012345678901234567890123456789012", Travail(4));
            // A bare Tiroir on the option's port; printing it twice must give identical jobs 5 and
            // 6
            Tiroir tiroir = new Tiroir { Port = Option.CreatePort() };
            tiroir.Print(Contexte);
            tiroir.Print(Contexte);
            Assert.Equal(Travail(5), Travail(6));
        }

        [Fact]
        public void LeChequePorteLeMontantEnChiffresEtEnLettres()
        {
            Option.PrintCheque(Contexte, new OptionCheque { Date = new DateTime(2026, 3, 1), Ville = "Lyon", OrdreCheque = "Boutique Lyon", Montant = 1280.45m });
            // The figure is framed in stars, uses a no-break space as thousands separator and is
            // right-aligned to 42 columns; then come the amount in words, the payee, place and
            // date, and a form feed ending the page
            Assert.Equal("\x1B@" + "***1\u00a0280,45 EUR***".PadLeft(42) + "\nMille deux cent quatre-vingts euros et quarante-cinq centimes\nBoutique Lyon\nA Lyon, le 01/03/2026\n\f", Travail(0));
            // These cases check the French number rules: un on its own, et un in 71, cents plural
            // only at the end (mille deux cent quatre-vingts against deux cents euros), and
            // d'euros after millions
            Assert.Equal("un euro", MontantEnLettres.Euros(1));
            Assert.Equal("soixante et onze euros et un centime", MontantEnLettres.Euros(71.01m));
            Assert.Equal("quatre-vingt-un mille deux cents euros", MontantEnLettres.Euros(81200));
            Assert.Equal("deux millions d'euros", MontantEnLettres.Euros(2000000));
        }

        [Fact]
        public void UneOptionSansPortNImprimeRien()
        {
            // An option with no port: none of these four calls may produce a job within half a
            // second, and ticket 14's counter must read 1 afterwards
            TOptionPort aucune = new TOptionPort();
            aucune.PrintTicket(Contexte, 14L, false, "Vente", "");
            aucune.PrintZ(Contexte, new DateTime(2026, 3, 1), new DateTime(2026, 3, 2), new List<string> { "001" }, true, 0, 0, true, true, true);
            aucune.OpenTiroir(Contexte);
            aucune.TestImpressionTicket(Contexte);
            Assert.False(Imprimante.AttendreTravaux(1, TimeSpan.FromMilliseconds(500)));
            Assert.Equal(1, Base.Lire("SELECT nb_impression FROM ligvte WHERE no_ligvte = 14"));
        }
    }
}
