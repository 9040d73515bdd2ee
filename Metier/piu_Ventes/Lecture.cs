using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RepCommon.Constantes;
using RepGestionBase;
using RepGestionBase.Replication;

namespace piu_Ventes
{
    /// <summary>
    /// Une ligne lue en base : ses colonnes par nom
    /// </summary>
    public class Ligne : Dictionary<string, object>
    {
        /// <summary>
        /// Column names match ignoring case, so "No_Bon" and "no_bon" find the same value.
        /// </summary>
        public Ligne() : base(StringComparer.OrdinalIgnoreCase) { }

        /// <summary>
        /// La valeur de la colonne, la valeur par défaut du type pour NULL
        /// </summary>
        public T Val<T>(string Colonne)
        {
            // A missing column and a NULL both give default(T), for example 0 for int and null for
            // long?, so callers cannot tell them apart.
            if (!TryGetValue(Colonne, out object valeur) || valeur == null)
                return default(T);
            if (valeur is T direct)
                return direct;
            // Converts to the type under a nullable, so a long column read as int? becomes int. A
            // value out of range throws OverflowException.
            return (T)Convert.ChangeType(valeur, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Les lignes de la requête
        /// </summary>
        public static List<Ligne> Lire(ContexteMetier ContexteMetier, string Sql)
        {
            List<Ligne> lignes = new List<Ligne>();
            ContexteMetier.SQLReader(Sql, r =>
            {
                Ligne ligne = new Ligne();
                // DBNull is stored as null, so that Val treats it like a missing value.
                for (int i = 0; i < r.DataReader.FieldCount; i++)
                    ligne[r.DataReader.GetName(i)] = r.DataReader.IsDBNull(i) ? null : r.DataReader.GetValue(i);
                lignes.Add(ligne);
            });
            return lignes;
        }

        /// <summary>
        /// La première ligne de la requête ; l'erreur "introuvable" sans ligne
        /// </summary>
        public static Ligne LireUne(ContexteMetier ContexteMetier, string Sql, string Quoi, object No)
        {
            // Rows after the first are ignored.
            Ligne ligne = Lire(ContexteMetier, Sql).FirstOrDefault();
            if (ligne == null)
                throw new logger.UEG_Exception(logger.UErr._Document_Introuvable, Quoi, No);
            return ligne;
        }

        /// <summary>
        /// Un texte entre apostrophes pour le SQL
        /// </summary>
        public static string Texte(string Valeur)
        {
            // Single quotes are doubled, so O'Neil becomes 'O''Neil'. Null is quoted like an empty
            // text.
            return "'" + (Valeur ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// Envoie les écritures au réplicateur, en une transaction
        /// </summary>
        public static void Ecrire(ContexteMetier ContexteMetier, params Instruction[] Ecritures)
        {
            // All writes go in one batch, sent at high priority.
            Instructions lot = new Instructions();
            lot.AddRange(Ecritures);
            ContexteMetier.Envoyer(lot, RepPriorities.High);
        }
    }
}
