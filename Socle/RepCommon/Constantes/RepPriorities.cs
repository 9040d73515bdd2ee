namespace RepCommon.Constantes
{
    /// <summary>
    /// Priorité d'un envoi au réplicateur
    /// </summary>
    public enum RepPriorities
    {
        High,
        UTILISATEUR
    }

    /// <summary>
    /// Nature du travail envoyé au réplicateur
    /// </summary>
    public enum JobTypes
    {
        ImpressionsPreparees
    }
}
