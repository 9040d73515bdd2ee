namespace norteRo.StockMini
{
    /// <summary>
    /// differentes source du type de point de mini
    /// </summary>
    public enum TypePrio
    {
        /// <summary>
        /// dans joillmini  (param TypePrioSource)
        /// </summary>
        SavedPrio,

        /// <summary>
        /// depuis Reapparams.TypePrio.AutoPrio
        /// </summary>
        AutoPrio,

        /// <summary>
        /// depuis Reapparams.TypePrio.ForcedPrio
        /// </summary>
        ForcedPrio
    }
}
