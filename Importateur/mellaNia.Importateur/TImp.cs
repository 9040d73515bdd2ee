namespace mellaNia.Importateur
{
    /// <summary>
    /// Les sortes d'import
    /// </summary>
    public enum TImp
    {
        /// <summary>
        /// Each concrete ICommande returns one of these values. CommandeTwo belongs to
        /// ICommandeTwo.
        /// </summary>
        CommandeTwo
    }
}
