namespace mellaNia.Importateur
{
    /// <summary>
    /// Le type de la commande importée
    /// </summary>
    public enum TypeCde
    {
    }
}
