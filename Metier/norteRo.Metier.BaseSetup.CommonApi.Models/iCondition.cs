namespace norteRo.Metier.BaseSetup.CommonApi.Models
{
    /// <summary>
    /// en cour de developpement
    /// pour V3, à mutuliser avec tous es clients
    /// </summary>
    public interface iCondition
    {
        /// <summary>
        /// Surchager dans les interfaces IFiltreAide
        /// Permet d'utiliser la condition du browser
        /// </summary>
        /// <value>
        /// Condition string
        /// </value>
        string Condition { get; set; }

    }
}
