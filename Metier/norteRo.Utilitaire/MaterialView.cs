/*
 * Builds five PostgreSQL materialized views through ctx.SQLExecute. They pre-aggregate ordered and
 * delivered quantities per brand, collection and classification, and stock value, receipts and
 * sales per store, collection, classification and brand. Each view goes through the same three
 * steps in order: create it if missing, add a unique index on its grouping columns, then refresh
 * it. Because of IF NOT EXISTS, later runs only refresh the views, so an edited SELECT does not
 * change a view that already exists.
 */
using RepGestionBase;

namespace norteRo.Utilitaire
{
    public class MaterialView
    {
        public static void traitement(ContexteReplicateur ctx) 
        {
            // Requiring c.quarantaine, e.quarantaine and e.maj to match values makes these LEFT
            // JOINs act as inner joins, because lines with no header or no critmod give NULL and
            // fail the test. Grouping uses the classification's no_classificationlien, exposed as
            // no_classification.
            ctx.SQLExecute("CREATE MATERIALIZED VIEW IF NOT EXISTS showroom_commande_N_Cde AS SELECT COALESCE(count(distinct l.no_critmod), 0) as countref , COALESCE( sum(l.qt_cde) ,0) as qt_cde , m.no_marque, e.no_collection, no_classificationlien as  no_classification\r\n"
                + " FROM ligcde as l\r\n"
                + " LEFT JOIN entcde as e USING (no_entcde)\r\n"
                + " LEFT JOIN critmod as c USING (no_critmod)\r\n"
                + " LEFT JOIN modele as m USING (no_modele)\r\n"
                + " LEFT JOIN classification USING(no_classification)\r\n"
                + " WHERE c.quarantaine = 0 and e.quarantaine = 0 and not e.annulation and e.maj = 2\r\n"
                + " GROUP BY m.no_marque, e.no_collection, no_classificationlien");
            // The indexed columns are the GROUP BY columns, so each aggregated row has its own
            // key. Rows with NULL keys do not conflict in a unique index.
            ctx.SQLExecute("CREATE UNIQUE INDEX IF NOT EXISTS index_showroom_commande_N_Cde\r\n"
                + "  ON showroom_commande_N_Cde(no_marque, no_classification, no_collection);");
            // The create already fills a new view, so on the first run the data is computed twice.
            // On later runs the create is skipped, and this refresh alone brings the view up to
            // date.
            ctx.SQLExecute("REFRESH MATERIALIZED VIEW showroom_commande_N_Cde");

            // Built like the order view but from movement lines, summing qt_liv. The test
            // flag_type < 63 keeps flag_type 62 and drops flag_type 63 and above.
            ctx.SQLExecute("CREATE MATERIALIZED VIEW IF NOT EXISTS showroom_commande_N_Liv AS SELECT COALESCE( sum(l.qt_liv) ,0) as qt_liv, m.no_marque, e.no_collection, no_classificationlien as  no_classification\r\n"
                + " FROM ligmvt as l\r\n"
                + " LEFT JOIN entmvt as e USING (no_entmvt)\r\n"
                + " LEFT JOIN critmod as c USING (no_critmod)\r\n"
                + " LEFT JOIN modele as m USING (no_modele)\r\n"
                + " LEFT JOIN classification USING(no_classification)\r\n"
                + " WHERE c.quarantaine = 0 and e.quarantaine = 0 and not e.annulation and e.maj = 2 and e.flag_type < 63\r\n"
                + " GROUP BY m.no_marque, e.no_collection, no_classificationlien");

            ctx.SQLExecute("CREATE UNIQUE INDEX IF NOT EXISTS index_showroom_commande_N_Liv\r\n"
                + "  ON showroom_commande_N_Liv(no_marque, no_classification, no_collection);");
            ctx.SQLExecute("REFRESH MATERIALIZED VIEW showroom_commande_N_Liv");

            // The DISTINCT subquery keeps one row per (collection, critmod) pair, so articles
            // appearing in many movements are counted once per collection. An article linked to
            // two collections counts in both. pastock sums pamp*stock: for example, pamp 10 with
            // stock 3 adds 30.
            ctx.SQLExecute("CREATE MATERIALIZED VIEW IF NOT EXISTS showroom_Hierarchie_stock AS SELECT COALESCE(SUM(a.pamp* a.stock), 0) as pastock,\r\n"
                + "COALESCE(SUM(a.stock), 0) as stock,\r\n"
                + "a.no_magasin, co.no_collection, no_classificationlien as no_classification, no_marque\r\n"
                + "FROM (SELECT DISTINCT no_collection, no_critmod FROM entmvt LEFT JOIN ligmvt USING(no_entmvt)) AS mvt\r\n"
                + "LEFT JOIN collection as co USING(no_collection)\r\n"
                + "LEFT JOIN critmod USING(no_critmod)\r\n"
                + "LEFT JOIN article as a USING(no_critmod)\r\n"
                + "LEFT JOIN modele as m USING(no_modele)\r\n"
                + "LEFT JOIN classification USING(no_classification)\r\n"
                + "GROUP BY a.no_magasin, co.no_collection, no_classificationlien, no_marque");
            ctx.SQLExecute("CREATE UNIQUE INDEX IF NOT EXISTS index_showroom_Hierarchie_stock\r\n"
                + "ON showroom_Hierarchie_stock(no_magasin, no_collection, no_classification, no_marque);");
            ctx.SQLExecute("REFRESH MATERIALIZED VIEW showroom_Hierarchie_stock");

            // This view counts only mvtdet rows with t_typeent 64 or 128. The date window runs
            // from the collection's date_debut, inclusive, up to the next later date_debut,
            // exclusive. When no later collection exists, the literal fallback bound is used.
            // Articles with no dated detail row fail the WHERE test and do not appear.
            ctx.SQLExecute("CREATE MATERIALIZED VIEW IF NOT EXISTS showroom_Hierarchie_liv AS  SELECT COALESCE(SUM(d.qt_mvt), 0) as recus,\r\n"
                + "a.no_magasin, co.no_collection, no_classificationlien as no_classification, no_marque\t\t\r\n"
                + "FROM (SELECT DISTINCT no_collection, no_critmod FROM entmvt LEFT JOIN ligmvt USING(no_entmvt)) AS mvt\r\n"
                + "LEFT JOIN collection as co USING(no_collection)\r\n"
                + "LEFT JOIN critmod USING(no_critmod)\r\n"
                + "LEFT JOIN article as a USING(no_critmod)\r\n"
                + "LEFT JOIN modele as m USING(no_modele) \r\n"
                + "LEFT JOIN classification USING(no_classification)\r\n"
                + "LEFT JOIN mvtdet as d ON(d.no_article = a.no_article  and (t_typeent = 64 or t_typeent = 128))\r\n"
                + "WHERE t_datevaleur >= co.date_debut and t_datevaleur < COALESCE((SELECT date_debut FROM collection as c1 WHERE c1.date_debut > co.date_debut order by date_debut limit 1 ), '2100-01-01'::date)\t\t\t \r\n"
                + "GROUP BY a.no_magasin, co.no_collection, no_classificationlien, no_marque");
            ctx.SQLExecute("CREATE UNIQUE INDEX IF NOT EXISTS index_showroom_Hierarchie_liv\r\n"
                + "ON showroom_Hierarchie_liv(no_magasin, no_collection, no_classification, no_marque);");
            ctx.SQLExecute("REFRESH MATERIALIZED VIEW showroom_Hierarchie_liv");

            // The sales value uses the pamp stored on detvte, not the article's pamp. The window
            // is inclusive at both ends, from analysedatedebut to analysedatefin. Unlike the other
            // views, these sums have no COALESCE.
            ctx.SQLExecute("CREATE MATERIALIZED VIEW IF NOT EXISTS showroom_Hierarchie_vte AS SELECT SUM(qt_vte) as qt_vte, SUM(qt_vte * d.pamp) as pavte,  \r\n"
                + "a.no_magasin, co.no_collection, no_classificationlien as no_classification, no_marque\t\t\r\n"
                + "FROM (SELECT DISTINCT no_collection, no_critmod FROM entmvt LEFT JOIN ligmvt USING(no_entmvt)) AS mvt\r\n"
                + "LEFT JOIN collection as co USING(no_collection)\r\n"
                + "LEFT JOIN critmod USING(no_critmod)\r\n"
                + "LEFT JOIN article as a USING(no_critmod)\r\n"
                + "LEFT JOIN modele as m USING(no_modele) \r\n"
                + "LEFT JOIN classification USING(no_classification)\r\n"
                + "LEFT JOIN detvte as d ON(d.no_article = a.no_article)\r\n"
                + "WHERE date_vte >= co.analysedatedebut and  date_vte <= co.analysedatefin\t\t\t \r\n"
                + "GROUP BY a.no_magasin, co.no_collection, no_classificationlien, no_marque");
            ctx.SQLExecute("CREATE UNIQUE INDEX IF NOT EXISTS index_showroom_Hierarchie_vte\r\n"
                + "ON showroom_Hierarchie_vte(no_magasin, no_collection, no_classification, no_marque);");
            // This refresh is the last step, so this view is refreshed after the four views above.
            ctx.SQLExecute("REFRESH MATERIALIZED VIEW showroom_Hierarchie_vte");


        }
    }
}
