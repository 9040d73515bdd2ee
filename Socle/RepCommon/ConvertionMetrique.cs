using System;
using System.Globalization;

namespace RepCommon
{
    /// <summary>
    /// L'unité dans laquelle un modèle se compte (colonne modele.unite)
    /// </summary>
    public enum SystemeMetrique
    {
        Unite = 0,
        Metre = 1,
        Kilogramme = 2,
        Litre = 3
    }

    /// <summary>
    /// Les quantités sont enregistrées en quantités de stock ; une taille (de vente, d'achat)
    /// est le nombre de quantités de stock d'une unité vendue ou achetée
    /// </summary>
    public static class ConvertionMetrique
    {
        private static readonly string[] Symboles = { "", " m", " kg", " l" };

        /// <summary>
        /// La quantité en unités de la taille, avec le symbole de l'unité
        /// </summary>
        public static string AfficheQte(SystemeMetrique Systeme, long Qte, int Taille)
        {
            decimal quantite = Taille > 1 ? (decimal)Qte / Taille : Qte;
            return quantite.ToString("#,##0.###", LoadResources.LoadPack.CurrentCulture) + Symboles[(int)Systeme];
        }

        /// <summary>
        /// Le prix d'une taille source ramené à une taille destination
        /// </summary>
        public static decimal Convert(decimal Valeur, int TailleSource, int TailleDestination)
        {
            return TailleSource == 0 ? Valeur : Valeur * TailleDestination / TailleSource;
        }

        /// <summary>
        /// La taille à laquelle se rapporte un prix de vente : la pièce, ou mille quantités de stock
        /// (le mètre, le kilo, le litre) d'une unité de mesure
        /// </summary>
        public static int BasePv(SystemeMetrique Systeme, int Taille)
        {
            return Systeme == SystemeMetrique.Unite ? Taille : 1000 * Taille;
        }
    }

    public static partial class ProcedureFormatage
    {
        /// <summary>
        /// Un prix sans symbole, vide s'il est nul
        /// </summary>
        public static string PPrixVide(object Donnee)
        {
            object valeur = Donnee is object[] valeurs ? valeurs[0] : Donnee;
            return valeur == null || System.Convert.ToDecimal(valeur) == 0 ? "" : System.Convert.ToDecimal(valeur).ToString("N2", LoadResources.LoadPack.CurrentCulture);
        }

        /// <summary>
        /// Une quantité : le texte rangé avec sa valeur (ConvertionMetrique.AfficheQte)
        /// </summary>
        public static string PSaisieMetrique(object Donnee)
        {
            return System.Convert.ToString(Donnee is object[] valeurs ? valeurs[valeurs.Length - 1] : Donnee, LoadResources.LoadPack.CurrentCulture);
        }

        /// <summary>
        /// Le texte des formats de prix et de dates ; null pour les autres formats
        /// </summary>
        private static string TexteNumerique(object Donnee, ColumnCasing Format)
        {
            CultureInfo culture = LoadResources.LoadPack.CurrentCulture;
            object[] valeurs = Donnee as object[];
            switch (Format)
            {
                case ColumnCasing.NumPrixEuro:
                    return valeurs == null ? "" : string.Format(culture, "{0:N2} {1}", System.Convert.ToDecimal(valeurs[0]), valeurs[1]).Trim();
                case ColumnCasing.NumQBoolPrixSansSymHT:
                    return valeurs == null ? "" : System.Convert.ToDecimal(valeurs[0]).ToString("N2", culture);
                case ColumnCasing.VideQDate:
                    return Donnee is DateTime date && date != DateTime.MinValue ? date.ToString("d", culture) : "";
                default:
                    return null;
            }
        }
    }
}
