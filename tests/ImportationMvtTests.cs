/*
 * Checks that importing delivery lines against purchase orders or transfers creates movement
 * headers, lines and details, updates the delivered quantities and closure of the source, and
 * collects rejected articles. Each xUnit test gets a new class instance, so the Mouvements and
 * Erreurs dictionaries start empty per test. The BaseDeTest fixture and its database are shared by
 * the whole class. Lignes builds the input, Commande or MetierMvt runs the import, which fills
 * Mouvements by line key, and Detail and Entete read back the rows of the movement stored under a
 * key.
 */
using System;
using System.Collections.Generic;
using mellaNia.Importateur;
using norteRo.Metier.Mouvement;
using RepGestionBase;
using RepGestionBase.Replication;
using Xunit;

namespace Polaris.Tests
{
    public class ImportationMvtTests : IClassFixture<BaseDeTest>
    {
        /// <summary>
        /// Shared fixture giving the connection string and the raw SQL helpers Executer and Lire.
        /// </summary>
        readonly BaseDeTest Base;
        readonly ContexteMetier Contexte;
        /// <summary>
        /// Filled by the import: one movement per input key, whose NoEntMvt the readers below
        /// query.
        /// </summary>
        readonly Dictionary<string, MetierMvt> Mouvements = new Dictionary<string, MetierMvt>();
        /// <summary>
        /// Filled by the import with the rejected lines, keyed by article number as text (for
        /// example "999").
        /// </summary>
        readonly Dictionary<string, RefErreur> Erreurs = new Dictionary<string, RefErreur>();

        public ImportationMvtTests(BaseDeTest Base)
        {
            this.Base = Base;
            Contexte = new ContexteMetier(Base.ChaineDeConnexion);
        }

        /// <summary>
        /// Groups (key, article, quantity) tuples into one LigneTra per key. A repeated article
        /// under the same key overwrites its quantity, so the last tuple wins.
        /// </summary>
        static Dictionary<string, LigneTra> Lignes(params (string cle, long article, decimal qte)[] lignes)
        {
            Dictionary<string, LigneTra> dic = new Dictionary<string, LigneTra>();
            foreach ((string cle, long article, decimal qte) in lignes)
            {
                if (!dic.ContainsKey(cle))
                    dic[cle] = new LigneTra();
                dic[cle].Quantites[article] = qte;
            }
            return dic;
        }

        /// <summary>
        /// Imports against a single order with label "Réception" and factor 1.5. By the assertions,
        /// the movement price is 1.5 times the order line price: 10 gives 15.00 and 20 gives 30.00.
        /// </summary>
        void Commande(long bon, bool reliquat, bool preparation, params (string, long, decimal)[] lignes)
        {
            MetierMvt.ImportationTransfertAJourCommande(Contexte, Lignes(lignes), Mouvements, "Réception", 1.5m, new List<long> { bon }, reliquat, preparation, null, Erreurs);
        }

        /// <summary>
        /// Les articles d'un mouvement : no_article:qté:prix de leur ligne
        /// </summary>
        object Detail(string cle) => Base.Lire("SELECT string_agg(d.no_article || ':' || d.qt_liv || ':' || round(l.pa, 2), ',' ORDER BY d.no_article) "
            + "FROM detmvt d JOIN ligmvt l USING (no_ligmvt) WHERE l.no_entmvt = " + Mouvements[cle].NoEntMvt);

        /// <summary>
        /// Packs label, flag_type, maj, store and "dated today" into one pipe-separated string so a
        /// test can check them in a single comparison.
        /// </summary>
        object Entete(string cle) => Base.Lire("SELECT libelle || '|' || flag_type || '|' || maj || '|' || no_magasin || '|' || (date_ent = current_date) FROM entmvt WHERE no_entmvt = " + Mouvements[cle].NoEntMvt);

        [Fact]
        public void ImporterDesLignesDeCommandeCreeLesReceptionsEtSoldeLaCommande()
        {
            // Articles 500 and 501 share criterion 1000 (ordered 5 at 10), and 502 is on criterion
            // 1001 (ordered 3 at 20).
            Base.Executer(@"INSERT INTO article VALUES (500, 1000, '001', 0, 0), (501, 1000, '001', 0, 0), (502, 1001, '002', 0, 0);
                INSERT INTO entcde (no_entcde) VALUES (1);
                INSERT INTO ligcde (no_entcde, no_critmod, qt_cde, pa) VALUES (1, 1000, 5, 10), (1, 1001, 3, 20);");
            Commande(1, false, false, ("A", 500, 2), ("A", 501, 1), ("B", 502, 3));

            Assert.Equal("Réception|1|2|001|true", Entete("A"));
            Assert.Equal("500:2:15.00,501:1:15.00", Detail("A"));
            Assert.Equal("502:3:30.00", Detail("B"));
            // Articles 500 and 501 of key A belong to the same order line, so they share a single
            // ligmvt.
            Assert.Equal(1L, Base.Lire("SELECT count(*) FROM ligmvt WHERE no_entmvt = " + Mouvements["A"].NoEntMvt));
            // Delivered per order line: 2+1 = 3 on criterion 1000 and 3 on criterion 1001.
            Assert.Equal("3,3", Base.Lire("SELECT string_agg(qt_liv::text, ',' ORDER BY no_critmod) FROM ligcde WHERE no_entcde = 1"));
            // reliquat non gardé : la commande est soldée bien qu'il reste 2 à livrer
            Assert.Equal(true, Base.Lire("SELECT solde FROM entcde WHERE no_entcde = 1"));
            Assert.Empty(Erreurs);
        }

        [Fact]
        public void ImporterDesLignesDeTransfertPrendLePrixDuTransfertEtEnvoieLesInstructionsEnPlus()
        {
            // Transfer 7 sends 4 of criterion 1000 at 8.5, and invoice 77 exists for the extra
            // update instruction to act on.
            Base.Executer(@"INSERT INTO article VALUES (510, 1000, '003', 0, 0);
                INSERT INTO enttra (no_enttra) VALUES (7);
                INSERT INTO ligtra (no_enttra, no_critmod, qt_tra, pa) VALUES (7, 1000, 4, 8.5);
                INSERT INTO facture VALUES (77, NULL);");
            // Extra replication instructions handed to the import, which must apply them as well:
            // they set action 5 on invoice 77.
            Instructions plus = new Instructions { new InstructionUpdate("facture", new[] { new Field("action", 5) }, "77") };
            MetierMvt.ImportationTransfertAJourTransfert(Contexte, Lignes(("T", 510, 2)), Mouvements, "Transfert", new List<long> { 7 }, false, new DateTime(2026, 3, 1), Erreurs, plus);

            // Flag type 64 and false for "today", because the explicit date passed to the import
            // is used as the movement date.
            Assert.Equal("Transfert|64|2|003|false", Entete("T"));
            Assert.Equal(new DateTime(2026, 3, 1), Base.Lire("SELECT date_ent FROM entmvt WHERE no_entmvt = " + Mouvements["T"].NoEntMvt));
            // The transfer price 8.5 is kept as is, with none of the 1.5 factor applied to orders.
            Assert.Equal("510:2:8.50", Detail("T"));
            // Only 2 of the 4 are delivered, yet without reliquat the transfer is still closed.
            Assert.Equal("2|true", Base.Lire("SELECT l.qt_liv || '|' || e.solde FROM ligtra l JOIN enttra e USING (no_enttra) WHERE no_enttra = 7"));
            Assert.Equal(5, Base.Lire("SELECT action FROM facture WHERE no_facture = 77"));
        }

        [Fact]
        public void LeReliquatGardeLaCommandeOuverteTantQuIlResteALivrer()
        {
            Base.Executer(@"INSERT INTO article VALUES (520, 1100, '001', 0, 0);
                INSERT INTO entcde (no_entcde) VALUES (2);
                INSERT INTO ligcde (no_entcde, no_critmod, qt_cde, pa) VALUES (2, 1100, 5, 10);");
            // With reliquat and preparation on, 2 of 5 are delivered, and the order stays open.
            Commande(2, true, true, ("R", 520, 2));
            Assert.Equal("2|false", Base.Lire("SELECT l.qt_liv || '|' || e.solde FROM ligcde l JOIN entcde e USING (no_entcde) WHERE no_entcde = 2"));
            // en préparation : pas validé
            Assert.Equal("Réception|1|1|001|true", Entete("R"));

            // Empties the shared dictionary so the second import starts with no movement under key
            // R.
            Mouvements.Clear();
            Commande(2, true, false, ("R", 520, 3));
            // 2 + 3 reaches the 5 ordered, so the order is closed even with reliquat kept.
            Assert.Equal("5|true", Base.Lire("SELECT l.qt_liv || '|' || e.solde FROM ligcde l JOIN entcde e USING (no_entcde) WHERE no_entcde = 2"));
        }

        [Fact]
        public void UneLigneQuOnNePeutImporterVaDansLesErreursEtLeResteEstImporte()
        {
            // Article 531 exists, but its criterion 1300 is not on order 3, unlike 530 on
            // criterion 1200.
            Base.Executer(@"INSERT INTO article VALUES (530, 1200, '001', 0, 0), (531, 1300, '001', 0, 0);
                INSERT INTO entcde (no_entcde) VALUES (3);
                INSERT INTO ligcde (no_entcde, no_critmod, qt_cde, pa) VALUES (3, 1200, 5, 10);");
            // Article 999 does not exist. The rejected lines must not stop 530 from being imported
            // under the same key.
            Commande(3, false, false, ("E", 999, 4), ("E", 531, 2), ("E", 530, 1));

            Assert.Equal("article inconnu", Erreurs["999"].Erreur);
            Assert.Equal(4m, Erreurs["999"].Quantite);
            Assert.Equal("article absent des bons", Erreurs["531"].Erreur);
            Assert.Equal(2, Erreurs.Count);
            Assert.Equal("530:1:15.00", Detail("E"));
        }

        [Fact]
        public void LImportateurCommandeTwoDitSaSorte()
        {
            // Built with null, empty and default arguments only to read its import type.
            ICommande importateur = new ICommandeTwo(null, null, new OptionImp(), "", "", "", "001", DateTime.Today, 1m, DateTime.Today, default(TypeCde), false, "");
            Assert.Equal(TImp.CommandeTwo, importateur.TypeImport);
        }
    }
}
