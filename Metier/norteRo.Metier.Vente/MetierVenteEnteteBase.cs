namespace norteRo.Metier.Vente
{
    /// <summary>
    /// L'entête d'une vente
    /// </summary>
    public class MetierVenteEnteteBase
    {
        /// <summary>
        /// Statut (detvte.statutvte) d'une ligne vendue au rabais
        /// </summary>
        public const int CST_STATUTVTE_RABAIS = 2;
    }
}
