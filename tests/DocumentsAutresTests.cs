/*
 * Drives the printing of vouchers, service slips, prepaid and customer cards, barcode entries,
 * transfers and customer orders through a TOptionIP aimed at a local test printer, then checks the
 * text of each printed job. The SQL in Documents is added once to the sale data of
 * DocumentsVenteTests in the shared database. Each test then gets a fresh printer and folder, so
 * job indexes start at 0 in every test. Travail waits for a job by index and returns its text, and
 * Contient checks only that the given substrings appear, in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CustomReports;
using Filters;
using ImprimanteTest;
using piu_Ventes;
using piu_Ventes.CdeClient;
using Port;
using Port.Params;
using RepGestionBase;
using Xunit;

namespace Polaris.Tests
{
    /// <summary>
    /// Les bons, services, cartes, étiquettes, saisies, transferts et commandes clients, par une option IP
    /// </summary>
    public sealed class DocumentsAutresTests : IClassFixture<BaseDeTest>, IDisposable
    {
        /// <summary>
        /// Sur le ticket 12 : un bon d'achat (physique), un avoir cadeau (virtuel), une offre commerciale, un
        /// service, une carte pré-payée ; des membres et leurs cartes, deux articles, deux commandes clients
        /// </summary>
        internal const string Documents = @"
            INSERT INTO bon (no_bon, no_ligvte, type_bon, flag, montant, p100, date_emis, date_validite, code) VALUES
                (101, 12, 1, 0, 20, NULL, '2026-03-01', '2026-09-01', 'BA0000101'), (102, 12, 0, 2, 50, NULL, '2026-03-01', NULL, 'BC0000102'),
                (103, 12, 2, 1, 0, 10, '2026-03-01', '2026-04-01', 'BR0000103');
            INSERT INTO cpcarte (no_cpcarte, valeur, date_depart, date_validite, code) VALUES (201, 100, '2026-03-01', '2027-03-01', '9990000002011');
            INSERT INTO regvte (no_ligvte, type_reg, libelle, rg, no_cpcarte, no_bon_emis, date_dif) VALUES (12, 'CP', 'CP - Carte pré-payée', 0, 201, NULL, NULL),
                (13, 'AV', 'AV - Avoir', 15, NULL, 101, '2026-04-02');
            INSERT INTO tsparams VALUES (1, 'Retouche', 'A retirer en magasin avec ce ticket.');
            INSERT INTO tssuivi (no_tssuivi, no_ligvte, no_tsparams, note_clients, date_creation, date_recuperation) VALUES (301, 12, 1, '{""Ourlet 2 cm""}', '2026-03-01', '2026-03-08');
            INSERT INTO membre (no_membre, nom, prenom, adresse1, codepostal, ville) VALUES (8, 'MARTIN', 'paul', '3 rue Neuve', '75002', 'Paris'), (9, 'ALBERT', 'jean', '1 quai Ouest', '69002', 'Lyon');
            UPDATE membre SET adresse1 = '12 rue de la République', codepostal = '69001', ville = 'Lyon' WHERE no_membre = 7;
            INSERT INTO carte (no_carte, no_membre) VALUES (80, 8), (81, 8), (90, 9);
            INSERT INTO modele (no_modele, no_marque, no_classification, code_modele, libelle) VALUES (1, 2, 5, 'ROB01', 'Robe fleurie'), (2, 1, 6, 'CEI02', 'Ceinture cuir');
            INSERT INTO critmod (no_critmod, no_modele, libelle) VALUES (1000, 1, 'Rouge'), (1001, 2, 'Noir');
            INSERT INTO article (no_article, no_critmod, no_magasin) VALUES (500, 1000, '001'), (501, 1001, '001');
            INSERT INTO cdeclient (no_cdeclient, no_magasin, date_cde, no_carte, acompte) VALUES (401, '001', '2026-03-03', 70, 30), (402, '002', '2026-03-04', NULL, 0);
            INSERT INTO ligcdeclient (no_cdeclient, libelle, qte, pvttc) VALUES (401, 'Robe fleurie T42', 1, 89.90), (401, 'Ceinture cuir', 1, 9.90), (402, 'Foulard soie', 2, 50);
            INSERT INTO paramutilisateur VALUES ('ADMIN', 'ParamsBonBonAchatTitre', 'Bon d''achat fidélité'), ('ADMIN', 'ParamsBonBonAchatTextFin', 'Valable dans tous nos magasins'),
                ('ADMIN', 'ParamsBonAvoirSupport', '1'), ('ADMIN', 'ParamsBonscadeauxTitrefin', 'Bon cadeau'), ('ADMIN', 'ParamsBonscadeauxTextdebutfin', 'Un cadeau pour vous'),
                ('ADMIN', 'optionsprintcodemodele', '1'), ('ADMIN', 'optionsprintlibellemodele', '0'), ('ADMIN', 'optionsprinttrienmodele', '1');";

        readonly BaseDeTest Base;
        /// <summary>
        /// A new printer for each test instance, writing its jobs under a unique temp folder that
        /// Dispose deletes.
        /// </summary>
        readonly Imprimante Imprimante = new Imprimante(Path.Combine(Path.GetTempPath(), "polaris_docs_" + Guid.NewGuid().ToString("N")), 0, 0);
        readonly ContexteMetier Contexte;
        readonly TOptionIP Option;

        public DocumentsAutresTests(BaseDeTest Base)
        {
            this.Base = Base;
            // xUnit builds this class once per test but the fixture once per class, so an empty
            // magasin table marks the first test, and only then are the sale and document rows
            // inserted.
            if ((long)Base.Lire("SELECT count(*) FROM magasin") == 0)
                Base.Executer(DocumentsVenteTests.Ventes + Documents);
            Contexte = DocumentsVenteTests.Poste(Base);
            Imprimante.Demarrer();
            // Jobs go over http to the printer's raw port on the loopback address.
            Option = new TOptionIP { PortName = "http://127.0.0.1:" + Imprimante.PortRaw };
        }

        public void Dispose()
        {
            Imprimante.Dispose();
            // Removes the folder with every job file, after the printer has been stopped.
            Directory.Delete(Imprimante.Dossier, true);
        }

        string Travail(int rang)
        {
            // Travail(2) waits up to 10 seconds for at least three jobs, fails the test if they do
            // not come, then reads the third file.
            Assert.True(Imprimante.AttendreTravaux(rang + 1, TimeSpan.FromSeconds(10)));
            return File.ReadAllText(Imprimante.Travaux[rang]);
        }

        static void Contient(string document, params string[] attendus)
        {
            foreach (string attendu in attendus)
                Assert.Contains(attendu, document);
        }

        [Fact]
        public void LeTicketToutImprimeSesBonsSaufLesOffresSonServiceEtSaCartePrePayee()
        {
            // Sale 12 should give five jobs in this order: the ticket, bon 101, bon 102, the
            // service slip 301 and the prepaid card 201. Bon 103, with type_bon 2, gets no job.
            Option.PrintTicketAll(Contexte, MetierDebit.LoadLigVte(Contexte, 12, true, true), false, "Vente", "");
            Contient(Travail(0), "Ticket 12", "Foulard soie");
            Contient(Travail(1), "BON D'ACHAT FIDÉLITÉ", "Montant                            20,00 €", "Valable jusqu'au 01/09/2026", "\x1DkI\x0B{BBA0000101", "Valable dans tous nos magasins");
            Contient(Travail(2), "BON CADEAU", "Un cadeau pour vous", "50,00 €", "{BBC0000102");
            // The service number 301 is shown zero-padded to 13 digits after {B.
            Contient(Travail(3), "Ticket 12", "RETOUCHE", "A retirer en magasin avec ce ticket.", "Ourlet 2 cm", "Date prévue : 08/03/2026", "{B0000000000301");
            Contient(Travail(4), "CARTE PRE-PAYEE", "Valeur                            100,00 €", "Valable du 01/03/2026 au 01/03/2027", "{B9990000002011");
            // No sixth job arrives within half a second.
            Assert.False(Imprimante.AttendreTravaux(6, TimeSpan.FromMilliseconds(500)));
            // Only bon 101 has its nb_impression raised to 1; bon 102 stays at 0 although its job
            // was printed.
            Assert.Equal("101:1,102:0,103:0", Base.Lire("SELECT string_agg(no_bon || ':' || nb_impression, ',' ORDER BY no_bon) FROM bon"));
        }

        [Fact]
        public void LeBonDUnReglementPorteSonEncaissementEtLeBonEmis()
        {
            MetierDebit vente = MetierDebit.LoadLigVte(Contexte, 13, true, true);
            // The slip checked is the one for the second entry returned by GetModRegs(true).
            Option.PrintBonCD(Contexte, new List<MetierDebit.ModReg>(vente.GetModRegs(true))[1]);
            string bon = Travail(0);
            Contient(bon, "AVOIR", "A encaisser le 02/04/2026", "Bon BA0000101", "{BBA0000101");
            // One or more spaces separate the label from the amount, and a newline follows.
            Assert.Matches("Montant +15,00\n", bon);
        }

        [Fact]
        public void LesEtiquettesDesClientsSontUneParMembreParCodePostalSiDemande()
        {
            // Cards 80 and 81 both belong to membre 8, so Martin Paul gets only one label, and Qte
            // = 2 puts P2 on each label.
            Option.PrintEtiquetteClient(Contexte, new OptionClients("70,80,81,90") { Qte = 2, TrieCodePostal = true });
            Option.PrintEtiquetteClient(Contexte, new OptionClients(new FilterComponent { SQLFilter = "ville = 'Lyon'" }, false));
            Option.PrintEtiquetteClient(Contexte, new OptionClients(new FilterComponent { SQLFilter = "ville = 'Lyon'" }, true));
            // Labels are sorted by postal code, 69001, 69002, 75002, with name and first name
            // capitalised and the city in upper case, so MARTIN, paul, Paris become Martin Paul
            // and 75002 PARIS. The first label carries the address set for membre 7 by Documents.
            Assert.Equal("N\nA20,10,0,3,1,1,N,\"Dupont Marie\"\nA20,45,0,3,1,1,N,\"12 rue de la République\"\nA20,115,0,3,1,1,N,\"69001 LYON\"\nP2\n"
                + "N\nA20,10,0,3,1,1,N,\"Albert Jean\"\nA20,45,0,3,1,1,N,\"1 quai Ouest\"\nA20,115,0,3,1,1,N,\"69002 LYON\"\nP2\n"
                + "N\nA20,10,0,3,1,1,N,\"Martin Paul\"\nA20,45,0,3,1,1,N,\"3 rue Neuve\"\nA20,115,0,3,1,1,N,\"75002 PARIS\"\nP2\n", Travail(0));
            // The Lyon filter leaves out Martin. With false, Albert Jean comes before Dupont
            // Marie; with true, Dupont Marie's 69001 label comes first.
            string lyon = Travail(1);
            Assert.True(lyon.IndexOf("Albert Jean") < lyon.IndexOf("Dupont Marie"));
            Assert.DoesNotContain("Martin", lyon);
            string lyonParCodePostal = Travail(2);
            Assert.True(lyonParCodePostal.IndexOf("Dupont Marie") < lyonParCodePostal.IndexOf("Albert Jean"));
        }

        [Fact]
        public void LesSaisiesParCodeBarreDonnentEtiquettesEtBonDeTransfertCommeLeReglentLesOptions()
        {
            OptionSaisieBarre saisie = new OptionSaisieBarre { UserParams = Contexte.UserParams, No_MagasinDest = "002" };
            // Article 500 is wanted once and 501 twice, and the labels below end with P1 and P2 to
            // match.
            saisie.Quantites[500] = 1;
            saisie.Quantites[501] = 2;
            saisie.OptionsEdition.AfficherLibelleModele = true;
            Option.PrintSaisieBarre(Contexte, saisie);
            Option.ImpressionTransfert(Contexte, saisie);
            Option.PrintSaisieBarreWeb(Contexte, saisie);
            Assert.Equal("N\nA20,10,0,3,1,1,N,\"Ceinture cuir\"\nA20,45,0,2,1,1,N,\"Noir\"\nB20,75,0,1,2,4,60,B,\"501\"\nP2\n"
                + "N\nA20,10,0,3,1,1,N,\"Robe fleurie\"\nA20,45,0,2,1,1,N,\"Rouge\"\nB20,75,0,1,2,4,60,B,\"500\"\nP1\n", Travail(0));
            string transfert = Travail(1);
            Contient(transfert, "BON DE TRANSFERT", "De : 001 Boutique Lyon", "Vers : 002 Boutique Paris");
            // Each line gives the article, model, critmod label and quantity, followed by a dashed
            // rule and the total 3 = 1 + 2.
            Assert.Matches("501 Ceinture cuir Noir +2\n500 Robe fleurie Rouge +1\n-+\nArticles +3\n", transfert);
            string web = Travail(2);
            // CEI02 comes before ROB01, and this output has no model label even though
            // AfficherLibelleModele is set.
            Assert.True(web.IndexOf("\"CEI02\"") > 0 && web.IndexOf("\"CEI02\"") < web.IndexOf("\"ROB01\""));
            Assert.DoesNotContain("Robe fleurie", web);
        }

        [Fact]
        public void LesCommandesClientsVontAuTicketAvecLeReglageSinonEnEtatsParType()
        {
            // Order 401 is sent as a reservation and order 402 as a quote.
            Dictionary<MetierCdeClient.TypeCdeClient, List<string>> commandes = new Dictionary<MetierCdeClient.TypeCdeClient, List<string>>
                { { MetierCdeClient.TypeCdeClient.BonReservation, new List<string> { "401" } }, { MetierCdeClient.TypeCdeClient.Devis, new List<string> { "402" } } };
            CustomReportFormater etats = Option.ImpressionReservation(Contexte, commandes);
            // Without the ImpreReservationTicket setting, the result has one report model per
            // type, in this order, and one page per order.
            Assert.Equal(new[] { "BON_RESERVATION_CLIENT", "BON_DEVIS_CLIENT" }, etats.Modeles);
            Assert.Equal(2, etats.Document.PageCount);
            Base.Executer("INSERT INTO paramutilisateur VALUES ('ADMIN', 'ImpreReservationTicket', '1')");
            try
            {
                // The test uses a new context from Poste, built after the insert, rather than the
                // earlier Contexte. With the setting, nothing is returned and the orders go to the
                // printer instead.
                Assert.Null(Option.ImpressionReservation(DocumentsVenteTests.Poste(Base), commandes));
            }
            finally
            {
                // The setting is removed in finally because the database is shared with the other
                // tests of the class.
                Base.Executer("DELETE FROM paramutilisateur WHERE cle = 'ImpreReservationTicket'");
            }
            // Both orders are in one job. For 401, 89,90 + 9,90 = 99,80, and after the 30 deposit
            // 69,80 is left to pay.
            Contient(Travail(0), "BON DE RÉSERVATION N° 401", "Client : Dupont Marie", "Total TTC                            99,80", "Reste à payer                        69,80",
                "DEVIS N° 402", "Reste à payer                        50,00");
            // No second job arrives, so the two orders did not print separately.
            Assert.False(Imprimante.AttendreTravaux(2, TimeSpan.FromMilliseconds(300)));
        }

        [Fact]
        public void LaCarteInterneEtLeTestSortentEnEpl2()
        {
            // Card 201's value and dates from cpcarte come out as an EPL2 label with its code as
            // barcode, and the test label follows as the second job.
            Option.PrintEtiquetteCarteInterne(Contexte, "201");
            Option.TestImpressionEltron(Contexte);
            Assert.Equal("N\nA20,10,0,3,1,1,N,\"Carte pré-payée 100,00\"\nA20,45,0,2,1,1,N,\"Valable du 01/03/2026 au 01/03/2027\"\nB20,75,0,1,2,4,60,B,\"9990000002011\"\nP1\n", Travail(0));
            Contient(Travail(1), "N\nA20,10,0,3,1,1,N,\"TEST D'IMPRESSION\"", "P1\n");
        }
    }
}
