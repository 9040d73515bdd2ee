/*
 * Tests the database preparation and the refresh of the five showroom_* materialized views. The
 * first test reruns Program.PrepareBase on the fixture database and checks that it keeps existing
 * rows and leaves exactly five views, each with its index. The second test seeds orders,
 * movements, articles, receipts and sales, runs MaterialView.traitement through a
 * ContexteReplicateur, and then checks each view's sums against values worked out from the seed
 * rows.
 */
using Npgsql;
using RepGestionBase;
using norteRo.Utilitaire;
using Xunit;

namespace Polaris.Tests
{
    public class MaterialViewTests : IClassFixture<BaseDeTest>
    {
        readonly BaseDeTest Base;

        public MaterialViewTests(BaseDeTest Base)
        {
            this.Base = Base;
        }

        [Fact]
        public void LeDemarrageCreeLeSchemaUneSeuleFoisEtLesVues()
        {
            // la base de la fixture a été préparée par Program.PrepareBase : une seconde fois ne recrée rien
            Base.Executer("INSERT INTO modele (no_modele) VALUES (9)");
            using (NpgsqlConnection connexion = Base.Ouvrir())
                Program.PrepareBase(connexion);
            Assert.Equal(1L, Base.Lire("SELECT count(*) FROM modele WHERE no_modele = 9"));
            // Exactly five views and five matching indexes, one index per view.
            Assert.Equal(5L, Base.Lire("SELECT count(*) FROM pg_matviews WHERE matviewname LIKE 'showroom_%'"));
            Assert.Equal(5L, Base.Lire("SELECT count(*) FROM pg_indexes WHERE indexname LIKE 'index_showroom_%'"));
        }

        [Fact]
        public void TraitementRafraichitLesVuesAvecLesSommes()
        {
            // Order 1 is the one expected to count; orders 2 and 3 and criterion 1001 are excluded
            // by the rules stated below. Movements 11 and 12 are of type 63. Sales and receipts
            // fall inside or outside the collection periods.
            Base.Executer(@"
                INSERT INTO classification VALUES (1, 10);
                INSERT INTO modele VALUES (100, 7, 1);
                INSERT INTO critmod VALUES (1000, 100, 0), (1001, 100, 1);
                INSERT INTO collection VALUES (5, '2026-01-01', '2026-01-01', '2026-06-30'), (6, '2026-07-01', NULL, NULL);
                INSERT INTO entcde VALUES (1, 5, 0, false, 2), (2, 5, 0, false, 1), (3, 5, 0, true, 2);
                INSERT INTO ligcde VALUES (1, 1000, 3), (1, 1000, 4), (1, 1001, 9), (2, 1000, 50), (3, 1000, 60);
                INSERT INTO entmvt VALUES (10, 5, 0, false, 2, 1), (11, 6, 0, false, 2, 63), (12, 5, 0, false, 2, 63);
                INSERT INTO ligmvt VALUES (10, 1000, 2), (11, 1000, 20), (12, 1000, 1);
                INSERT INTO article VALUES (500, 1000, '001', 10, 4), (501, 1000, '002', 12, 1);
                INSERT INTO mvtdet VALUES (500, 5, 64, '2026-02-01'), (500, 7, 128, '2026-08-01'), (500, 100, 1, '2026-02-01');
                INSERT INTO detvte VALUES (500, 2, 10, '2026-03-01'), (500, 1, 10, '2026-12-01');");
            using (NpgsqlConnection connexion = Base.Ouvrir())
                MaterialView.traitement(new ContexteReplicateur(connexion));

            // commandes validées (maj = 2, ni annulées ni en quarantaine), critères hors quarantaine
            Assert.Equal(1L, Base.Lire("SELECT countref FROM showroom_commande_N_Cde WHERE no_marque = 7 AND no_collection = 5 AND no_classification = 10"));
            // Only the 3 and 4 of order 1 on criterion 1000 are summed: the 9 on 1001 and orders 2
            // and 3 are left out, giving 7.
            Assert.Equal(7m, Base.Lire("SELECT qt_cde FROM showroom_commande_N_Cde"));
            // livraisons : flag_type 63 exclu
            Assert.Equal(2m, Base.Lire("SELECT qt_liv FROM showroom_commande_N_Liv WHERE no_collection = 5"));
            // Only movement 10 (type 1, quantity 2) remains, so a single row.
            Assert.Equal(1L, Base.Lire("SELECT count(*) FROM showroom_commande_N_Liv"));
            // stock valorisé par magasin et collection, chaque article une fois quel que soit le nombre de ses lignes de mouvement
            Assert.Equal(40m, Base.Lire("SELECT pastock FROM showroom_Hierarchie_stock WHERE no_magasin = '001' AND no_collection = 5"));
            Assert.Equal(1L, Base.Lire("SELECT stock FROM showroom_Hierarchie_stock WHERE no_magasin = '002' AND no_collection = 6"));
            // reçus : types 64 et 128 dans la période de la collection
            Assert.Equal(5m, Base.Lire("SELECT recus FROM showroom_Hierarchie_liv WHERE no_magasin = '001' AND no_collection = 5"));
            // Type 128 on 2026-08-01 falls after collection 6's start of 2026-07-01, giving 7.
            Assert.Equal(7m, Base.Lire("SELECT recus FROM showroom_Hierarchie_liv WHERE no_magasin = '001' AND no_collection = 6"));
            // ventes dans la période d'analyse
            Assert.Equal(2m, Base.Lire("SELECT qt_vte FROM showroom_Hierarchie_vte WHERE no_magasin = '001' AND no_collection = 5"));
            // 2 sold at 10 gives 20. The December sale is left out, which leaves a single row.
            Assert.Equal(20m, Base.Lire("SELECT pavte FROM showroom_Hierarchie_vte WHERE no_magasin = '001' AND no_collection = 5"));
            Assert.Equal(1L, Base.Lire("SELECT count(*) FROM showroom_Hierarchie_vte"));
        }
    }
}
