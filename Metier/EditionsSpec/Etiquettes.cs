using System;
using System.Collections.Generic;
using System.Linq;
using DesignProgress;
using EditionsSpec.TravailPrepare;
using ImpressionDirect;
using LienSGBDM;
using norteRo.Metier.Mouvement;
using RepGestionBase;
using TemplateObjet;
using VReport.Etiquette;

namespace EditionsSpec.Etiquettes
{
    /// <summary>
    /// Le tri des étiquettes d'une planche
    /// </summary>
    public class SortEtiquettesStock
    {
    }

    /// <summary>
    /// This is a Flags enum, so options combine. Each new option needs its own power of two.
    /// </summary>
    [Flags]
    public enum CalculOptions
    {
        GenererIntercalaire = 1
    }

    /// <summary>
    /// Ce qui compose une planche d'étiquettes : son format, et les articles avec le nombre
    /// d'étiquettes de chacun
    /// </summary>
    public class ConfigurationPlanche
    {
        public SortEtiquettesStock[] SortingStock;
        public SortEtiquettesStock[] EtiquettesIntercalairesStock;
        public MetierMvt.TypeRealMvt TypeMvt;
        public string XMLFilter = "";
        public CalculOptions CalculOptions;
        public FormatEtiquette Format;
        /// <summary>
        /// Each pair is an article number and its label count, in print order.
        /// </summary>
        public List<KeyValuePair<long, int>> Articles = new List<KeyValuePair<long, int>>();

        /// <summary>
        /// Une planche des articles donnés, Quantite étiquettes chacun, au format donné
        /// </summary>
        public void ConstructPlancheArticle(Traitment Source, Parametre.Params Params, ListeConnexions Connexions, FormatEtiquette Format, string[] NoArticles, object Tri, string Quantite, object Intercalaires)
        {
            this.Format = Format;
            // Every article gets the same count, taken from Quantite. Non-numeric text in
            // NoArticles or Quantite throws FormatException.
            Articles = NoArticles.Select(no => new KeyValuePair<long, int>(long.Parse(no), int.Parse(Quantite))).ToList();
        }
    }

    /// <summary>
    /// Une planche : les étiquettes de ses articles dans son format
    /// </summary>
    public class PlancheEtiquettes
    {
        public FormatEtiquette Format { get; }
        public List<InfoEtiquetteEltron> Etiquettes { get; }

        /// <summary>
        /// Articles are loaded from the database. Unknown articles and counts of zero or less
        /// produce no label.
        /// </summary>
        public PlancheEtiquettes(ContexteFrontEnd Contexte, ConfigurationPlanche Configuration)
            : this(Configuration.Format, InfoEtiquetteEltron.Charger(Contexte, Configuration.Articles))
        {
        }

        public PlancheEtiquettes(FormatEtiquette Format, List<InfoEtiquetteEltron> Etiquettes)
        {
            this.Format = Format;
            this.Etiquettes = Etiquettes;
        }

        public static VReport.Etiquette.Etiquettes LoadEtiquetteFormat(Traitment Source, ListeConnexions Connexions, string No_Etiquette, bool Promo)
        {
            // An unknown No_Etiquette throws ArgumentException in Charger.
            return VReport.Etiquette.Etiquettes.Charger(new ContexteMetier(Connexions.ChaineDeConnexion), No_Etiquette);
        }
    }
}

namespace EditionsSpec.TravailPrepare
{
    /// <summary>
    /// Ce qu'imprime l'étiquette d'un article, et combien de fois
    /// </summary>
    public class InfoEtiquetteEltron
    {
        public long NoArticle;
        public string CodeModele = "";
        public string Libelle = "";
        public string Critere = "";
        public string Taille = "";
        public decimal Prix;
        public int Quantite;
        public string No_Etiquette = "";

        /// <summary>
        /// Une étiquette qui sépare les modèles : le modèle seul
        /// </summary>
        public bool Intercalaire;

        /// <summary>
        /// Les étiquettes des articles, dans l'ordre donné, avec leur nombre ; un article inconnu n'en a pas
        /// </summary>
        public static List<InfoEtiquetteEltron> Charger(ContexteMetier Contexte, IEnumerable<KeyValuePair<long, int>> Quantites)
        {
            // Rows are keyed by article number, so the result follows the order of Quantites, not
            // the order of the query.
            Dictionary<long, InfoEtiquetteEltron> articles = new Dictionary<long, InfoEtiquetteEltron>();
            List<KeyValuePair<long, int>> liste = Quantites.ToList();
            // An empty list skips the query entirely, because "IN ()" is not valid SQL.
            if (liste.Count > 0)
                Contexte.SQLReader("SELECT a.no_article, m.code_modele, m.libelle, c.libelle, lt.libelle, a.pva, m.no_etiquette FROM article AS a "
                    + "JOIN critmod AS c USING (no_critmod) JOIN modele AS m USING (no_modele) LEFT JOIN libtaille AS lt USING (no_libtaille) "
                    + "WHERE a.no_article IN (" + string.Join(", ", liste.Select(q => q.Key)) + ")", r =>
                    {
                        // Null text columns become "".
                        Func<int, string> texte = i => r.DataReader.IsDBNull(i) ? "" : r.DataReader.GetString(i);
                        articles[r.DataReader.GetInt64(0)] = new InfoEtiquetteEltron
                        {
                            NoArticle = r.DataReader.GetInt64(0), CodeModele = texte(1), Libelle = texte(2), Critere = texte(3),
                            Taille = texte(4), Prix = r.DataReader.GetDecimal(5), No_Etiquette = texte(6)
                        };
                    });
            List<InfoEtiquetteEltron> etiquettes = new List<InfoEtiquetteEltron>();
            // An article number that appears twice yields two labels, each with its own count.
            foreach (KeyValuePair<long, int> quantite in liste)
                if (quantite.Value > 0 && articles.TryGetValue(quantite.Key, out InfoEtiquetteEltron article))
                {
                    // The clone gives each entry its own Quantite. For example, [(5,2),(5,3)]
                    // gives two labels with counts 2 and 3 instead of one shared object.
                    InfoEtiquetteEltron etiquette = (InfoEtiquetteEltron)article.MemberwiseClone();
                    etiquette.Quantite = quantite.Value;
                    etiquettes.Add(etiquette);
                }
            return etiquettes;
        }
    }

    /// <summary>
    /// Un travail d'impression d'étiquettes préparé, imprimé plus tard : enregistré en XML
    /// dans prepaimpression.paramsxml
    /// </summary>
    public class TravailImpressionPreparee : SerializableXml<TravailImpressionPreparee>
    {
        public MetierMvt.TypeRealMvt TypeMvt;
        public List<string> NoLigBons = new List<string>();
        public string No_Etiquette;
        public ParamsEtiqEdit ParamsEtiqEdit;
        public List<InfoEtiquetteEltron> EltronData;
    }
}
