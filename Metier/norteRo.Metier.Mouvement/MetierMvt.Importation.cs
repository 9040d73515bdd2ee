using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using logger;
using RepCommon.Constantes;
using RepGestionBase;
using RepGestionBase.Replication;
using RepMetier;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Un mouvement de stock : son entête (entmvt), ses lignes par critère (ligmvt) et le
    /// détail par article de chaque ligne (detmvt)
    /// </summary>
    public partial class MetierMvt
    {
        /// <summary>
        /// flag_type d'une réception de commande fournisseur (moins de 63 : une livraison fournisseur)
        /// </summary>
        public const int CST_FLAG_RECEPTION = 1;
        /// <summary>
        /// flag_type d'une réception de transfert (une entrée en magasin, pas une livraison fournisseur)
        /// </summary>
        public const int CST_FLAG_TRANSFERT = 64;
        /// <summary>
        /// maj d'un mouvement validé (celui que comptent les vues du showroom)
        /// </summary>
        public const int CST_MAJ_VALIDE = 2;
        /// <summary>
        /// maj d'un mouvement en préparation, pas encore validé
        /// </summary>
        public const int CST_MAJ_PREPARATION = 1;

        #region Implementation interne
        private class Ref_EntMvt : TRefTable
        {
            public Ref_EntMvt() : base("entmvt") { }
        }
        private class Ref_LigMvt : TRefTable
        {
            public Ref_LigMvt() : base("ligmvt") { }
        }
        private class Ref_DetMvt : TRefTable
        {
            public Ref_DetMvt() : base("detmvt") { }
        }

        /// <summary>
        /// Une ligne d'un bon : ligcde d'une commande, ligtra d'un transfert
        /// </summary>
        private class LigneBon
        {
            public long No, NoBon, NoCritMod;
            public decimal Qte, QteLiv, Pa;
            public bool Importee;
        }

        /// <summary>
        /// The indexes follow NewClass: 0 entmvt, 1 ligmvt, 2 detmvt.
        /// </summary>
        private TClassTables EntMvt { get { return Tables[0]; } }
        private TClassTables LigMvt { get { return Tables[1]; } }
        private TClassTables DetMvt { get { return Tables[2]; } }
        #endregion

        public long? NoEntMvt { get { return (long?)EntMvt["no_entmvt"]; } }

        protected override TClassTable[] NewClass(TClassTable Parent, CMetier.ContexteCMetier ContexteCMetier)
        {
            TClassTables entmvt = new TClassTables(Parent, new Ref_EntMvt(), ContexteCMetier);
            TClassTables ligmvt = new TClassTables(entmvt, new Ref_LigMvt(), ContexteCMetier);
            return new TClassTable[] { entmvt, ligmvt, new TClassTables(ligmvt, new Ref_DetMvt(), ContexteCMetier) };
        }

        /// <summary>
        /// Pose l'entête d'un nouveau mouvement, numéroté tout de suite pour ses lignes.
        /// DateValidite est sa date (aujourd'hui si null).
        /// </summary>
        private void Entete(ContexteMetier ContexteMetier, string Libelle, string No_Magasin, int Flag_Type, bool Preparation, DateTime? DateValidite)
        {
            // The key is taken now so lines can carry no_entmvt before the save.
            EntMvt["no_entmvt"] = NouvelleCle(ContexteMetier, EntMvt);
            EntMvt["libelle"] = Libelle;
            EntMvt["no_magasin"] = No_Magasin;
            EntMvt["flag_type"] = Flag_Type;
            EntMvt["maj"] = Preparation ? CST_MAJ_PREPARATION : CST_MAJ_VALIDE;
            // .Date drops any time part.
            EntMvt["date_ent"] = (DateValidite ?? DateTime.Today).Date;
        }

        /// <summary>
        /// Ajoute la quantité d'un article à la ligne de son critère (créée au prix donné) et son détail
        /// </summary>
        private void AjouterArticle(ContexteMetier ContexteMetier, long No_Article, long No_CritMod, decimal Quantite, decimal Pa)
        {
            // There is one ligmvt per critère in a mouvement.
            TClassTable ligne = LigMvt.Lignes.FirstOrDefault(l => (long)l["no_critmod"] == No_CritMod);
            if (ligne == null)
            {
                ligne = LigMvt.NouvelleLigne();
                ligne["no_ligmvt"] = NouvelleCle(ContexteMetier, LigMvt);
                ligne["no_entmvt"] = NoEntMvt;
                ligne["no_critmod"] = No_CritMod;
                // qt_liv starts at 0 so the sum below works. pa is set only here: with a first
                // article at 10 and a second at 12 for the same critère, the line keeps 10.
                ligne["qt_liv"] = 0m;
                ligne["pa"] = Pa;
            }
            ligne["qt_liv"] = (decimal)ligne["qt_liv"] + Quantite;
            // Each call adds one detmvt, even for an article already present.
            TClassTable detail = DetMvt.NouvelleLigne();
            detail["no_ligmvt"] = ligne["no_ligmvt"];
            detail["no_article"] = No_Article;
            detail["qt_liv"] = Quantite;
            // This copies the header's flag_type, so Entete must have run first.
            detail["t_flag_type"] = EntMvt["flag_type"];
        }

        /// <summary>
        /// Importe les lignes de chaque clé dans le mouvement de la clé (créé s'il manque) : une
        /// réception de commande (isCommande) ou de transfert, dans le magasin de son premier article.
        /// Chaque article prend la première ligne de son critère dans les bons (entcde/ligcde ou
        /// enttra/ligtra), à son prix fois Coef_Pa (Coef_Pa = -1 : le prix du bon tel quel).
        /// Une ligne qu'on ne peut importer (article inconnu, absent des bons) va dans
        /// DicModeleErreur, par numéro d'article, sans arrêter les autres.
        /// Puis les bons sont mis à jour en un lot, avec ListInsPlus : la quantité livrée de leurs
        /// lignes, et chaque bon est soldé, sauf si Reliquat et qu'il lui reste à livrer.
        /// Enfin chaque mouvement est sauvegardé.
        /// </summary>
        private static void ImportationTransfertAJourX(ContexteMetier ContexteMetier, Dictionary<string, LigneTra> DicLignes, Dictionary<string, MetierMvt> DicMetierMvt, string Libelle, decimal Coef_Pa, List<long> Bons, bool Reliquat, bool Preparation, DateTime? DateValidite, Instructions ListInsPlus, ULog ulog, bool isCommande, Dictionary<string, RefErreur> DicModeleErreur, PolitiqueDeSaisie PolitiqueDeSaisie)
        {
            string bon = isCommande ? "cde" : "tra";
            List<LigneBon> lignesBons = new List<LigneBon>();
            // Bons becomes an array literal, e.g. 4,9 gives '{4,9}'; an empty list gives '{}' and
            // no lines. The lines come sorted so FirstOrDefault below takes the lowest no_lig.
            ContexteMetier.SQLReader(string.Format("SELECT no_lig{0}, no_ent{0}, no_critmod, coalesce(qt_{0}, 0), qt_liv, coalesce(pa, 0) FROM lig{0} WHERE no_ent{0} = ANY('{{{1}}}') ORDER BY no_lig{0}",
                bon, string.Join(",", Bons)), r => lignesBons.Add(new LigneBon
                {
                    No = r.DataReader.GetInt64(0),
                    NoBon = r.DataReader.GetInt64(1),
                    NoCritMod = r.DataReader.GetInt64(2),
                    Qte = r.DataReader.GetDecimal(3),
                    QteLiv = r.DataReader.GetDecimal(4),
                    Pa = r.DataReader.GetDecimal(5)
                }));
            Dictionary<long, (long NoCritMod, string NoMagasin)> articles = new Dictionary<long, (long, string)>();
            // A null no_magasin reads as null.
            ContexteMetier.SQLReader(string.Format("SELECT no_article, no_critmod, no_magasin FROM article WHERE no_article = ANY('{{{0}}}')",
                string.Join(",", DicLignes.Values.SelectMany(l => l.Quantites.Keys).Distinct())),
                r => articles[r.DataReader.GetInt64(0)] = (r.DataReader.GetInt64(1), r.DataReader.GetValue(2) as string));

            foreach (KeyValuePair<string, LigneTra> cle in DicLignes)
                foreach (KeyValuePair<long, decimal> quantite in cle.Value.Quantites)
                {
                    if (!articles.TryGetValue(quantite.Key, out (long NoCritMod, string NoMagasin) article))
                    {
                        Erreur(DicModeleErreur, ulog, quantite, "article inconnu");
                        continue;
                    }
                    // The first line of the critère across all bons is used, whatever bon it is
                    // in. All quantities of that critère add to that one line.
                    LigneBon ligneBon = lignesBons.FirstOrDefault(l => l.NoCritMod == article.NoCritMod);
                    if (ligneBon == null)
                    {
                        Erreur(DicModeleErreur, ulog, quantite, "article absent des bons");
                        continue;
                    }
                    // There is one mouvement per key, made on first use. A key whose lines all
                    // fail gets none.
                    if (!DicMetierMvt.TryGetValue(cle.Key, out MetierMvt mvt))
                        DicMetierMvt[cle.Key] = mvt = new MetierMvt();
                    // The header comes from the first imported article, which also gives the
                    // magasin. A mouvement passed in with a key keeps its own header.
                    if (mvt.NoEntMvt == null)
                        mvt.Entete(ContexteMetier, Libelle, article.NoMagasin, isCommande ? CST_FLAG_RECEPTION : CST_FLAG_TRANSFERT, Preparation, DateValidite);
                    // With pa 10 and Coef_Pa 1.5, the price is 15; with Coef_Pa -1 it stays 10.
                    mvt.AjouterArticle(ContexteMetier, quantite.Key, article.NoCritMod, quantite.Value, Coef_Pa == -1 ? ligneBon.Pa : ligneBon.Pa * Coef_Pa);
                    // QteLiv started from the qt_liv stored on the bon, so this adds to what was
                    // already delivered.
                    ligneBon.QteLiv += quantite.Value;
                    ligneBon.Importee = true;
                }

            Instructions instructions = new Instructions();
            // Only lines that received an article are updated.
            foreach (LigneBon ligne in lignesBons.Where(l => l.Importee))
                instructions.Add(new InstructionUpdate("lig" + bon, new[] { new Field("qt_liv", ligne.QteLiv) }, ligne.No.ToString(CultureInfo.InvariantCulture)));
            foreach (long no in Bons)
                instructions.Add(new InstructionUpdate("ent" + bon, new[] { new Field("solde", !Reliquat || lignesBons.Where(l => l.NoBon == no).All(l => l.QteLiv >= l.Qte)) },
                    no.ToString(CultureInfo.InvariantCulture)));
            // These instructions go in the same lot, after the bon updates.
            if (ListInsPlus != null)
                instructions.AddRange(ListInsPlus);
            // The bons are sent before any mouvement is saved.
            ContexteMetier.Envoyer(instructions, RepPriorities.UTILISATEUR);

            foreach (MetierMvt mvt in DicMetierMvt.Values)
            {
                mvt.Sauvegarde(ContexteMetier);
                ulog?.Info(string.Format("Mouvement {0} importé : {1}", mvt.NoEntMvt, Libelle));
            }
        }

        private static void Erreur(Dictionary<string, RefErreur> DicModeleErreur, ULog ulog, KeyValuePair<long, decimal> Quantite, string Erreur)
        {
            // The key is the article number as text. Repeated failures add their quantities and
            // keep the first error text.
            string modele = Quantite.Key.ToString(CultureInfo.InvariantCulture);
            if (!DicModeleErreur.TryGetValue(modele, out RefErreur erreur))
                DicModeleErreur[modele] = erreur = new RefErreur { Erreur = Erreur };
            erreur.Quantite += Quantite.Value;
            ulog?.Info(string.Format("Article {0} non importé : {1}", modele, Erreur));
        }
    }
}
