using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using Filters;
using Filters.Extractor.Filters;
using LienSGBDM;
using RepGestionBase;

namespace ExtractionWindow
{
    /// <summary>
    /// Une condition d'un filtre : une colonne (alias.colonne), un opérateur, une valeur
    /// </summary>
    public class ConditionFiltre
    {
        public static readonly string[] Operateurs = { "=", "<>", "<", ">", "contient" };

        public string Champ;
        public string Operateur;
        public string Valeur;

        public string SQL()
        {
            string valeur = Valeur.Replace("'", "''");
            return Operateur == "contient" ? string.Format("{0}::text ILIKE '%{1}%'", Champ, valeur) : string.Format("{0} {1} '{2}'", Champ, Operateur, valeur);
        }
    }

    /// <summary>
    /// Le filtre qu'un utilisateur construit sur les lignes d'une requête (FilterQuery) :
    /// des conditions sur les colonnes de ses tables, toutes vraies ensemble
    /// </summary>
    public class FrontEndFilterComponent : FilterComponent
    {
        private string _From = "";
        private readonly HashSet<string> _Impossibles = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

        public QuarantineState IncludeQuarantineDatas { get; set; }
        public string Name_OwnedFilter { get; set; }
        public string No_OwnedFilter { get; set; }
        public string XMLFilter { get; set; }
        public List<ConditionFiltre> Conditions { get; private set; } = new List<ConditionFiltre>();

        public FrontEndFilterComponent(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// La clause FROM de la requête filtrée, chaque table avec son alias (table AS alias)
        /// </summary>
        public void FilterQuery(string From)
        {
            _From = From;
        }

        /// <summary>
        /// Les colonnes que le filtre ne propose pas
        /// </summary>
        public void AddImpossibleExtraction(string[] Colonnes)
        {
            _Impossibles.UnionWith(Colonnes);
        }

        /// <summary>
        /// Les colonnes des tables de la requête, en alias.colonne
        /// </summary>
        public List<string> Champs()
        {
            List<string> champs = new List<string>();
            ContexteMetier contexte = new ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion);
            foreach (Match table in Regex.Matches(_From, @"(\w+)\s+AS\s+(\w+)", RegexOptions.IgnoreCase))
                contexte.SQLReader(string.Format("SELECT column_name FROM information_schema.columns WHERE table_schema = current_schema() AND table_name = '{0}' ORDER BY ordinal_position",
                    table.Groups[1].Value.ToLowerInvariant()), r =>
                    {
                        if (!_Impossibles.Contains(r.DataReader.GetString(0)))
                            champs.Add(table.Groups[2].Value + "." + r.DataReader.GetString(0));
                    });
            return champs;
        }

        /// <summary>
        /// Le nombre de lignes que gardent les conditions ; une erreur si PostgreSQL les refuse
        /// </summary>
        public long Compter(List<ConditionFiltre> Conditions)
        {
            return new ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion).SqlList<long>(string.Format("SELECT count(*) {0}{1}", _From,
                Conditions.Count == 0 ? "" : " WHERE " + string.Join(" AND ", Conditions.Select(c => c.SQL()))))[0];
        }

        public void Appliquer(List<ConditionFiltre> Conditions)
        {
            this.Conditions = Conditions;
            SQLFilter = string.Join(" AND ", Conditions.Select(c => c.SQL()));
        }
    }
}
