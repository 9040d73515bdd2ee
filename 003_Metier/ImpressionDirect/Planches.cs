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
    /// d'étiquettes par article (ForcedQty), ou une étiquette vitrine par critère (Vitrine).
    /// Vide : l'option n'est pas prise.
    /// </summary>
    public class ParamsEtiqEdit
    {
        public string RestrictToEtqNo = "";
        public string PrintToEtqNo = "";
        public string ForcedQty = "";
        public bool Vitrine;

        public ParamsEtiqEdit()
        {
        }

        /// <summary>
        /// Les options par défaut de l'utilisateur
        /// </summary>
        public ParamsEtiqEdit(IParamsValues Params)
        {
            RestrictToEtqNo = Params.GetString("ParamsEtqRestreindre");
            PrintToEtqNo = Params.GetString("ParamsEtqFormat");
            ForcedQty = Params.GetString("ParamsEtqQuantite");
            Vitrine = Params.GetBool("ParamsEtqVitrine");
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
            return InfoEtiquetteEltron.Charger(Contexte, Quantites(Contexte, TypeMvt, NoBons, NoLigBons)).Select(e => e.No_Etiquette)
                .Where(no => no != "").Distinct().ToArray();
        }

        /// <summary>
        /// Une planche par format d'étiquette pour les articles des lignes (ou des bons) de mouvements
        /// </summary>
        public static PlancheResult[] CreatePlanchesForMvt(ContexteFrontEnd Contexte, MetierMvt.TypeRealMvt TypeMvt, string[] NoBons, IEnumerable<string> NoLigBons, string XmlFilter, ParamsEtiqEdit Args)
        {
            List<InfoEtiquetteEltron> etiquettes = ObtainEtiquettes(Contexte, TypeMvt, NoBons, NoLigBons, Args);
            InfoEtiquetteEltron sansFormat = etiquettes.FirstOrDefault(e => e.No_Etiquette == "");
            if (sansFormat != null)
                throw new InvalidOperationException("Le modèle " + sansFormat.CodeModele + " n'a pas de format d'étiquette");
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
            if (Args.Vitrine)
                etiquettes = etiquettes.GroupBy(e => e.CodeModele + "\n" + e.Critere).Select(critere => critere.First()).ToList();
            foreach (InfoEtiquetteEltron etiquette in etiquettes)
            {
                if (Args.Vitrine)
                    etiquette.Taille = "";
                if (Args.Vitrine || !string.IsNullOrEmpty(Args.ForcedQty))
                    etiquette.Quantite = Args.Vitrine ? 1 : int.Parse(Args.ForcedQty);
            }
            if (!string.IsNullOrEmpty(Args.RestrictToEtqNo))
                etiquettes = etiquettes.Where(e => e.No_Etiquette == Args.RestrictToEtqNo);
            List<InfoEtiquetteEltron> resultat = etiquettes.ToList();
            if (!string.IsNullOrEmpty(Args.PrintToEtqNo))
                resultat.ForEach(e => e.No_Etiquette = Args.PrintToEtqNo);
            return resultat;
        }

        /// <summary>
        /// Les articles des lignes de mouvements données, ou de tous les mouvements donnés, et leur quantité
        /// </summary>
        private static List<KeyValuePair<long, int>> Quantites(ContexteMetier Contexte, MetierMvt.TypeRealMvt TypeMvt, string[] NoBons, IEnumerable<string> NoLigBons)
        {
            string requete;
            switch (TypeMvt)
            {
                case MetierMvt.TypeRealMvt.ReceptionFournisseur:
                    requete = "SELECT d.no_article, sum(d.qt_liv) FROM detmvt AS d JOIN ligmvt AS l USING (no_ligmvt) WHERE l.no_ligmvt::text IN ({0}) OR l.no_entmvt::text IN ({1})";
                    break;
                case MetierMvt.TypeRealMvt.mouvEntree:
                    requete = "SELECT d.no_article, sum(d.qt_mvt) FROM mvtdet AS d JOIN mvtlig AS l USING (no_mvtlig) JOIN mvtmagasin AS m USING (no_mvtmagasin) WHERE l.no_mvtlig::text IN ({0}) OR m.no_mvtent::text IN ({1})";
                    break;
                case MetierMvt.TypeRealMvt.Vente:
                    requete = "SELECT d.no_article, sum(d.qt_vte) FROM detvte AS d JOIN ligvte AS l USING (no_ligvte) WHERE l.no_ligvte::text IN ({0}) OR l.no_entvte::text IN ({1})";
                    break;
                default:
                    throw new NotSupportedException("Les lignes de commande fournisseur n'ont pas d'articles : pas d'étiquettes à éditer");
            }
            Func<IEnumerable<string>, string> liste = nos => nos != null && nos.Any() ? StringSQL.GenerationIN(nos) : "NULL";
            List<KeyValuePair<long, int>> quantites = new List<KeyValuePair<long, int>>();
            Contexte.SQLReader(string.Format(requete, liste(NoLigBons), liste(NoBons)) + " GROUP BY d.no_article ORDER BY d.no_article",
                r => quantites.Add(new KeyValuePair<long, int>(r.DataReader.GetInt64(0), Convert.ToInt32(r.DataReader.GetValue(1)))));
            return quantites;
        }
    }
}
