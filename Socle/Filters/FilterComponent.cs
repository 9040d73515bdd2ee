namespace Filters
{
    /// <summary>
    /// Un filtre sur les lignes d'une requête
    /// </summary>
    public class FilterComponent : System.ComponentModel.Component
    {
        /// <summary>
        /// La condition SQL du filtre, vide sans filtre
        /// </summary>
        public string SQLFilter { get; set; } = "";
    }
}
