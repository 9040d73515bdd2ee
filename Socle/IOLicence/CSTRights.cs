/*
 * Holds user-right names as string constants, nested by application area. Each value is the same
 * text as its constant's name, as stored in the droitutilisateur table.
 */
namespace IOLicence
{
    /// <summary>
    /// Les droits d'un utilisateur, tels qu'ils sont enregistrés en base (table droitutilisateur)
    /// </summary>
    public static class CSTRights
    {
        public const string TraitementEtiquettes = "TraitementEtiquettes";
        public const string AutoriserPreparationEtiquettes = "AutoriserPreparationEtiquettes";
        public const string RECUP_STOCKARRIERE_PA = "RECUP_STOCKARRIERE_PA";

        /// <summary>
        /// Only the innermost classes hold rights; the outer ones only group them.
        /// </summary>
        public static class ApplicationsSpecifique
        {
            public static class Gestion_Des_SGBD
            {
                public static class Edition_Impressions_Preparees
                {
                    public const string VisualisationLesImpressionsDuReseau = "VisualisationLesImpressionsDuReseau";
                    public const string EditionImpressionsPreparee = "EditionImpressionsPreparee";
                }
            }
        }
    }
}
