using System;
using System.Collections.Generic;
using System.Linq;
using EditionsSpec.Etiquettes;
using EditionsSpec.TravailPrepare;
using LienSGBDM;
using norteRo.Metier.Mouvement;
using RepCommon;
using RepGestionBase;
using TemplateObjet.ParamsControl;

namespace ImpressionDirect
{
    /// <summary>
    /// Les options d'une édition d'étiquettes : ne garder que les modèles d'un format
    /// (RestrictToEtqNo), tout imprimer dans un autre format (PrintToEtqNo), forcer le nombre
    /// d'étiquettes par article (ForcedQty), ou une étiquette vitrine par critère (Vitrine) ;
    /// une étiquette intercalaire avant celles de chaque modèle (Intercalaire). Vide : l'option
    /// n'est pas prise.
    /// </summary>
    public class ParamsEtiqEdit
    {
        /// <summary>
        /// An empty string means the option is off; every use tests it with IsNullOrEmpty.
        /// </summary>
        public string RestrictToEtqNo = "";
        public string PrintToEtqNo = "";
        /// <summary>
        /// ForcedQty is parsed with int.Parse only when it is used, so non-numeric text throws at
        /// that point.
        /// </summary>
        public string ForcedQty = "";
        public bool Vitrine;
        public bool Intercalaire;

        public ParamsEtiqEdit()
        {
        }

        /// <summary>
        /// Les options par défaut de l'utilisateur (les autres viennent de la boîte à outils)
        /// </summary>
        public ParamsEtiqEdit(IParamsValues Params)
        {
            // Only Intercalaire comes from the user's parameters. The other options start empty or
            // false.
            Intercalaire = Params.GetBool("ParamsEtqIntercalaire");
        }

        public ParamsEtiqEdit Copie()
        {
            // Every field is a string or a bool, so this shallow copy can be changed without
            // affecting the original.
            return (ParamsEtiqEdit)MemberwiseClone();
        }
    }
}

namespace ImpressionDirect.PlanchesEtiquettes
{
    public class PlancheResult
    {
        public PlancheEtiquettes PlancheEtiquette { get; set; }
    }

    public static class PlancheGenerator
    {
        /// <summary>
        /// Les formats d'étiquette des modèles des lignes (ou des bons) de mouvements
        /// </summary>
        public static string[] ObtainEtiquetteForMvt(ContexteFrontEnd Contexte, MetierMvt.TypeRealMvt TypeMvt, string[] NoBons, string[] NoLigBons, string XmlFilter, ParamsEtiqEdit Args)
        {
            // Models with no format are left out, and each format appears only once.
            return InfoEtiquetteEltron.Charger(Contexte, Quantites(Contexte, TypeMvt, NoBons, NoLigBons)).Select(e => e.No_Etiquette)
                .Where(no => no != "").Distinct().ToArray();
        }

        /// <summary>
        /// Une planche par format d'étiquette pour les articles des lignes (ou des bons) de mouvements
        /// </summary>
        public static PlancheResult[] CreatePlanchesForMvt(ContexteFrontEnd Contexte, MetierMvt.TypeRealMvt TypeMvt, string[] NoBons, IEnumerable<string> NoLigBons, string XmlFilter, ParamsEtiqEdit Args)
        {
            List<InfoEtiquetteEltron> etiquettes = ObtainEtiquettes(Contexte, TypeMvt, NoBons, NoLigBons, Args);
            // A single label with no format stops the whole edition, and the error names its model
            // code.
            InfoEtiquetteEltron sansFormat = etiquettes.FirstOrDefault(e => e.No_Etiquette == "");
            if (sansFormat != null)
                throw new InvalidOperationException("Le modèle " + sansFormat.CodeModele + " n'a pas de format d'étiquette");
            // There is one sheet per format. Labels keep their loaded order within each sheet.
            return etiquettes.GroupBy(e => e.No_Etiquette).Select(format => new PlancheResult
            {
                PlancheEtiquette = new PlancheEtiquettes(VReport.Etiquette.Etiquettes.Charger(Contexte, format.Key).Normal, format.ToList())
            }).ToArray();
        }

        /// <summary>
        /// Les étiquettes des articles des mouvements, avec les options : autant que la quantité
        /// de l'article dans le mouvement, ou la quantité forcée ; une par critère en vitrine
        /// </summary>
        public static List<InfoEtiquetteEltron> ObtainEtiquettes(ContexteMetier Contexte, MetierMvt.TypeRealMvt TypeMvt, string[] NoBons, IEnumerable<string> NoLigBons, ParamsEtiqEdit Args)
        {
            IEnumerable<InfoEtiquetteEltron> etiquettes = InfoEtiquetteEltron.Charger(Contexte, Quantites(Contexte, TypeMvt, NoBons, NoLigBons));
            // Vitrine keeps only the first label of each model and criterion. The "\n" separator
            // keeps "AB"+"C" distinct from "A"+"BC".
            if (Args.Vitrine)
                etiquettes = etiquettes.GroupBy(e => e.CodeModele + "\n" + e.Critere).Select(critere => critere.First()).ToList();
            // etiquettes is a list in both branches, so changes made in this loop persist through
            // the later steps.
            foreach (InfoEtiquetteEltron etiquette in etiquettes)
            {
                if (Args.Vitrine)
                    etiquette.Taille = "";
                // Vitrine wins over ForcedQty: its count is always 1.
                if (Args.Vitrine || !string.IsNullOrEmpty(Args.ForcedQty))
                    etiquette.Quantite = Args.Vitrine ? 1 : int.Parse(Args.ForcedQty);
            }
            // The restriction must run before PrintToEtqNo, because it tests each model's own
            // format.
            if (!string.IsNullOrEmpty(Args.RestrictToEtqNo))
                etiquettes = etiquettes.Where(e => e.No_Etiquette == Args.RestrictToEtqNo);
            List<InfoEtiquetteEltron> resultat = etiquettes.ToList();
            // This step runs before the intercalary labels are built, so they also take the forced
            // format.
            if (!string.IsNullOrEmpty(Args.PrintToEtqNo))
                resultat.ForEach(e => e.No_Etiquette = Args.PrintToEtqNo);
            // One intercalary label, with a count of 1, goes before each model's labels. It takes
            // the label text and format of the model's first label. Models keep the order of their
            // first appearance.
            if (Args.Intercalaire)
                resultat = resultat.GroupBy(e => e.CodeModele).SelectMany(modele => new[] { new InfoEtiquetteEltron
                {
                    CodeModele = modele.Key, Libelle = modele.First().Libelle, No_Etiquette = modele.First().No_Etiquette, Quantite = 1, Intercalaire = true
                } }.Concat(modele)).ToList();
            return resultat;
        }

        /// <summary>
        /// Par type de mouvement : ses lignes, données ou de ses bons ({0} lignes, {1} bons), et la
        /// quantité de chaque article de lignes données ({0})
        /// </summary>
        private static readonly Dictionary<MetierMvt.TypeRealMvt, string[]> Requetes = new Dictionary<MetierMvt.TypeRealMvt, string[]>
        {
            { MetierMvt.TypeRealMvt.ReceptionFournisseur, new[] { "SELECT no_ligmvt FROM ligmvt WHERE no_ligmvt::text IN ({0}) OR no_entmvt::text IN ({1})",
                "SELECT no_article, sum(qt_liv) FROM detmvt WHERE no_ligmvt::text IN ({0})" } },
            { MetierMvt.TypeRealMvt.mouvEntree, new[] { "SELECT l.no_mvtlig FROM mvtlig AS l JOIN mvtmagasin AS m USING (no_mvtmagasin) WHERE l.no_mvtlig::text IN ({0}) OR m.no_mvtent::text IN ({1})",
                "SELECT no_article, sum(qt_mvt) FROM mvtdet WHERE no_mvtlig::text IN ({0})" } },
            { MetierMvt.TypeRealMvt.Vente, new[] { "SELECT no_ligvte FROM ligvte WHERE no_ligvte::text IN ({0}) OR no_entvte::text IN ({1})",
                "SELECT no_article, sum(qt_vte) FROM detvte WHERE no_ligvte::text IN ({0})" } }
        };

        private static string Liste(IEnumerable<string> Nos)
        {
            // A null or empty list gives "IN (NULL)", which matches no row and avoids an invalid
            // "IN ()".
            return Nos != null && Nos.Any() ? StringSQL.GenerationIN(Nos) : "NULL";
        }

        private static string[] Requete(MetierMvt.TypeRealMvt TypeMvt)
        {
            // Only reception, entry and sale movements have queries. Any other type throws
            // NotSupportedException.
            if (!Requetes.TryGetValue(TypeMvt, out string[] requetes))
                throw new NotSupportedException("Les lignes de commande fournisseur n'ont pas d'articles : pas d'étiquettes à éditer");
            return requetes;
        }

        /// <summary>
        /// Les lignes données, et celles des mouvements donnés
        /// </summary>
        public static string[] ObtainLignes(ContexteMetier Contexte, MetierMvt.TypeRealMvt TypeMvt, string[] NoBons, IEnumerable<string> NoLigBons)
        {
            List<string> lignes = new List<string>();
            // Lines are matched on their text form and returned sorted by number.
            Contexte.SQLReader(string.Format(Requete(TypeMvt)[0], Liste(NoLigBons), Liste(NoBons)) + " ORDER BY 1", r => lignes.Add(Convert.ToString(r.DataReader.GetValue(0))));
            return lignes.ToArray();
        }

        /// <summary>
        /// Les articles des lignes de mouvements données, ou de tous les mouvements donnés, et leur quantité
        /// </summary>
        private static List<KeyValuePair<long, int>> Quantites(ContexteMetier Contexte, MetierMvt.TypeRealMvt TypeMvt, string[] NoBons, IEnumerable<string> NoLigBons)
        {
            List<KeyValuePair<long, int>> quantites = new List<KeyValuePair<long, int>>();
            // Quantities are summed per article across all lines. For example, lines with 2 and 3
            // of article 7 give (7, 5). A fractional sum is rounded by Convert.ToInt32, so 2.5
            // gives 2.
            Contexte.SQLReader(string.Format(Requete(TypeMvt)[1], Liste(ObtainLignes(Contexte, TypeMvt, NoBons, NoLigBons))) + " GROUP BY no_article ORDER BY no_article",
                r => quantites.Add(new KeyValuePair<long, int>(r.DataReader.GetInt64(0), Convert.ToInt32(r.DataReader.GetValue(1)))));
            return quantites;
        }
    }
}
