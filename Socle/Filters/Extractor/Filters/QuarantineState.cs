namespace Filters.Extractor.Filters
{
    /// <summary>
    /// Les lignes en quarantaine que garde un filtre
    /// </summary>
    public enum QuarantineState
    {
        All
    }
}
