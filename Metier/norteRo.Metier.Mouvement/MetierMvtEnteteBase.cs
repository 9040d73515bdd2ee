namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// L'entête d'un mouvement de stock
    /// </summary>
    public class MetierMvtEnteteBase
    {
        /// <summary>
        /// Type (mvtdet.t_typeent) d'un mouvement de saisonnalisation : le stock passé d'une saison à la suivante
        /// </summary>
        public const int CST_T_TYPEENT_SAISONNISATION = 256;
    }
}
