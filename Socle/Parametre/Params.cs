/*
 * Keeps one user's settings, read from the paramutilisateur table into a case-insensitive
 * dictionary. Charger must run first: it loads the user's rows, then adds every declared
 * user-level setting that has no row yet, using its default value, and sends those inserts through
 * the replicator. Enregistrer sends an update or an insert, then changes the cached value. The
 * getters read only the cache and fall back to empty, false or 0, so reading before Charger
 * returns those fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RepCommon.Constantes;
using RepGestionBase;
using RepGestionBase.Replication;
using TemplateObjet.ParamsControl;
using TemplateObjet.SystemCaches;

namespace Parametre
{
    /// <summary>
    /// Les réglages d'un utilisateur : la valeur enregistrée en base (table
    /// paramutilisateur), sinon vide
    /// </summary>
    public partial class Params : IParamsValues
    {
        /// <summary>
        /// Keys ignore case, so "Couleur" and "couleur" are the same setting.
        /// </summary>
        private readonly Dictionary<string, string> _Valeurs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Code_Utilisateur { get; }
        public string No_Magasin { get; }

        public Params(string Code_Utilisateur, string No_Magasin)
        {
            this.Code_Utilisateur = Code_Utilisateur;
            this.No_Magasin = No_Magasin;
            LocalComportement = new LocalComportement(this);
        }

        /// <summary>
        /// Lit les valeurs de l'utilisateur ; un réglage déclaré qu'il n'a pas encore
        /// est enregistré avec sa valeur par défaut
        /// </summary>
        public void Charger(ContexteMetier ContexteMetier, ParamsSet Declares)
        {
            SystemCache.Magasins.Contexte = ContexteMetier;
            // Apostrophes are doubled so a user code containing one stays inside the SQL literal;
            // a NULL value is stored as "".
            ContexteMetier.SQLReader(string.Format("SELECT cle, valeur FROM paramutilisateur WHERE code_utilisateur = '{0}'", Code_Utilisateur.Replace("'", "''")),
                r => _Valeurs[r.DataReader.GetString(0)] = r.DataReader.IsDBNull(1) ? "" : r.DataReader.GetString(1));
            Instructions manquants = new Instructions();
            foreach (Param param in Declares.Params.Where(p => p.Location == ParamLocation.UTILISATEUR && !_Valeurs.ContainsKey(p.Key)))
            {
                // An enum default is stored as its integer, so a member worth 2 becomes "2" and
                // GetInt32 can read it back.
                object defaut = param.DefaultValue is Enum ? Convert.ToInt32(param.DefaultValue) : param.DefaultValue;
                _Valeurs[param.Key] = Convert.ToString(defaut, CultureInfo.InvariantCulture);
                manquants.Add(new InstructionInsert("paramutilisateur", new[] {
                    new Field("code_utilisateur", Code_Utilisateur), new Field("cle", param.Key), new Field("valeur", _Valeurs[param.Key]) }));
            }
            // When every declared setting already has a row, nothing is sent.
            if (manquants.Count == 0)
                return;
            ContexteMetier.Envoyer(manquants, RepPriorities.UTILISATEUR);
        }

        public LocalComportement LocalComportement { get; }

        public SystemCaches SystemCache { get; } = new SystemCaches();

        /// <summary>
        /// Enregistre la valeur d'un réglage de l'utilisateur par le réplicateur
        /// </summary>
        public void Enregistrer(ContexteMetier ContexteMetier, string Cle, string Valeur)
        {
            // The choice between update and insert depends only on whether the key is in the
            // cache; the update targets the key code_utilisateur + "/" + cle.
            Instruction instruction = _Valeurs.ContainsKey(Cle)
                ? new InstructionUpdate("paramutilisateur", new[] { new Field("valeur", Valeur) }, Code_Utilisateur + "/" + Cle)
                : (Instruction)new InstructionInsert("paramutilisateur", new[] { new Field("code_utilisateur", Code_Utilisateur), new Field("cle", Cle), new Field("valeur", Valeur) });
            ContexteMetier.Envoyer(instruction, RepPriorities.UTILISATEUR);
            _Valeurs[Cle] = Valeur;
        }

        public string GetString(string Cle)
        {
            return _Valeurs.TryGetValue(Cle, out string valeur) ? valeur : "";
        }

        public bool GetBool(string Cle)
        {
            string valeur = GetString(Cle);
            // Only "1" or "true", in any case, count as true; a missing setting reads as "" and so
            // gives false.
            return valeur == "1" || valeur.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public long GetInt64(string Cle)
        {
            return long.TryParse(GetString(Cle), NumberStyles.Integer, CultureInfo.InvariantCulture, out long valeur) ? valeur : 0;
        }

        public int GetInt32(string Cle)
        {
            // Text that is not an integer, or out of Int32 range, gives 0: "3000000000" gives 0
            // here but not in GetInt64.
            return int.TryParse(GetString(Cle), NumberStyles.Integer, CultureInfo.InvariantCulture, out int valeur) ? valeur : 0;
        }
    }

    /// <summary>
    /// L'utilisateur connecté au poste
    /// </summary>
    public static partial class CurrentUser
    {
        public static Params Params { get; set; }
    }
}
