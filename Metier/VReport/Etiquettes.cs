using System;
using System.Globalization;
using RepGestionBase;

namespace VReport.Etiquette
{
    /// <summary>
    /// La mise en page d'un format d'étiquette : taille d'une étiquette (mm) et nombre
    /// d'étiquettes par ligne et par colonne de la planche
    /// </summary>
    public class FormatEtiquette
    {
        public string No_Etiquette = "";
        public string Libelle = "";
        /// <summary>
        /// These defaults apply until Charger overwrites them: a 70×36 mm label, in 3 columns of 8
        /// rows, or 24 labels per sheet.
        /// </summary>
        public double Largeur = 70;
        public double Hauteur = 36;
        public int Colonnes = 3;
        public int Lignes = 8;
    }

    /// <summary>
    /// Un format d'étiquette (table etiquette) ; Normal : la mise en page des étiquettes d'articles
    /// </summary>
    public class Etiquettes
    {
        public FormatEtiquette Normal { get; } = new FormatEtiquette();

        /// <summary>
        /// Lit le format ; un format inconnu est une erreur
        /// </summary>
        public static Etiquettes Charger(ContexteMetier Contexte, string No_Etiquette)
        {
            Etiquettes format = null;
            // Quotes in the number are doubled. If several rows come back, the last one wins.
            Contexte.SQLReader(string.Format("SELECT libelle, largeur, hauteur, colonnes, lignes FROM etiquette WHERE no_etiquette = '{0}'", No_Etiquette.Replace("'", "''")), r =>
            {
                format = new Etiquettes();
                format.Normal.No_Etiquette = No_Etiquette;
                format.Normal.Libelle = r.DataReader.IsDBNull(0) ? "" : r.DataReader.GetString(0);
                // Convert accepts any numeric column type.
                format.Normal.Largeur = Convert.ToDouble(r.DataReader.GetValue(1), CultureInfo.InvariantCulture);
                format.Normal.Hauteur = Convert.ToDouble(r.DataReader.GetValue(2), CultureInfo.InvariantCulture);
                format.Normal.Colonnes = r.DataReader.GetInt32(3);
                format.Normal.Lignes = r.DataReader.GetInt32(4);
            });
            // When no row is found, the method throws instead of returning null.
            return format ?? throw new ArgumentException("Format d'étiquette inconnu : " + No_Etiquette);
        }
    }
}
