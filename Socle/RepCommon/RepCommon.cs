using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace RepCommon
{
    /// <summary>
    /// Le format d'affichage d'une colonne de liste
    /// </summary>
    public enum ColumnCasing
    {
        Default,
        Normal,
        Code,
        Date,
        Number,
        /// <summary>
        /// Quantité ou prix H.T. : le texte rangé avec la valeur
        /// </summary>
        NumQtePrixHT,
        /// <summary>
        /// Prix avec le symbole de sa monnaie
        /// </summary>
        NumPrixEuro,
        /// <summary>
        /// Date, vide quand elle n'est pas renseignée
        /// </summary>
        VideQDate,
        /// <summary>
        /// Prix H.T. sans symbole
        /// </summary>
        NumQBoolPrixSansSymHT,
        /// <summary>
        /// Le libellé d'une valeur choisie par une recherche ({ numéro, libellé })
        /// </summary>
        Recherche,
        Booleen,
        /// <summary>
        /// Un texte en majuscules
        /// </summary>
        Upper
    }

    /// <summary>
    /// Le type d'un format d'étiquette (etiquette.typeetiquette)
    /// </summary>
    public enum TypeEtiquette
    {
        Produit = 0
    }

    /// <summary>
    /// Une ligne en quarantaine est retirée des listes sans être effacée
    /// </summary>
    public enum TypeQuarantaine
    {
        Aucune = 0,
        Quarantaine = 1
    }

    /// <summary>
    /// Les mises en forme des cellules de listes (procStyle)
    /// </summary>
    public static partial class ProcedureFormatage
    {
        /// <summary>
        /// Un code tel qu'il est enregistré, sans séparateur de milliers
        /// </summary>
        public static string PCode(object Donnee)
        {
            return Convert.ToString(Donnee is object[] valeurs ? valeurs[0] : Donnee, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Le texte d'une valeur selon le format de sa colonne
        /// </summary>
        public static string Texte(object Donnee, ColumnCasing Format)
        {
            if (TexteNumerique(Donnee, Format) is string texte)
                return texte;
            if (Donnee is object[] valeurs)
                Donnee = valeurs.Length > 1 ? valeurs[1] : valeurs[0];
            CultureInfo culture = LoadResources.LoadPack.CurrentCulture;
            switch (Donnee)
            {
                case null:
                    return "";
                case DateTime date when Format == ColumnCasing.Date:
                    return date.ToString("d", culture);
                case string chaine when Format == ColumnCasing.Upper:
                    return chaine.ToUpper(culture);
                case IFormattable nombre when Format == ColumnCasing.Number:
                    return nombre.ToString("#,##0.##", culture);
                default:
                    return Convert.ToString(Donnee, culture);
            }
        }
    }

    public static class StringSQL
    {
        /// <summary>
        /// La liste SQL des valeurs, entre apostrophes, séparées par des virgules
        /// </summary>
        public static string GenerationIN(IEnumerable<string> Valeurs)
        {
            return string.Join(", ", Valeurs.Select(v => "'" + v.Replace("'", "''") + "'"));
        }
    }

    public static class FormatString
    {
        /// <summary>
        /// Un libellé affiché : sans espaces autour, commençant par une majuscule
        /// </summary>
        public static string Style(string Texte)
        {
            Texte = (Texte ?? "").Trim();
            return Texte == "" ? "" : char.ToUpper(Texte[0], LoadResources.LoadPack.CurrentCulture) + Texte.Substring(1);
        }

        /// <summary>
        /// Échappe d'une barre oblique inverse les caractères demandés : apostrophes,
        /// guillemets, barres obliques inverses ; les retours à la ligne deviennent \n
        /// </summary>
        public static string Escape(string Texte, bool Apostrophes, bool Guillemets, bool BarresObliques, bool RetoursLigne)
        {
            StringBuilder resultat = new StringBuilder();
            foreach (char c in Texte)
            {
                if (c == '\'' && Apostrophes || c == '"' && Guillemets || c == '\\' && BarresObliques)
                    resultat.Append('\\').Append(c);
                else if (c == '\n' && RetoursLigne)
                    resultat.Append("\\n");
                else
                    resultat.Append(c);
            }
            return resultat.ToString();
        }
    }
}
