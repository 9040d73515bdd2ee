namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// La politique de saisie des quantités importées
    /// </summary>
    public enum PolitiqueDeSaisie
    {
        /// <summary>
        /// Les quantités lues sont prises telles quelles
        /// </summary>
        Aucune
    }
}
