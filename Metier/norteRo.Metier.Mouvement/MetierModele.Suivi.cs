namespace norteRo.Metier.Mouvement
{
    public partial class MetierModele
    {
        /// <summary>
        /// Comment le stock d'un modèle est suivi : par magasin (compteurs des articles), par saison ou
        /// par collection (réceptions et ventes depuis le début de la collection)
        /// </summary>
        public enum ModeleSuivi
        {
            /// <summary>
            /// Members number 0, 1 and 2 in this order, so reordering changes each one's value.
            /// </summary>
            Magasin,
            Saison,
            Collection
        }
    }
}
