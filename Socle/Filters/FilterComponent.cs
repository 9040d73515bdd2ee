namespace Filters
{
    /// <summary>
    /// Un filtre sur les lignes d'une requête
    /// </summary>
    public class FilterComponent
    {
    }
}
