namespace mellaNia.Importateur
{
    /// <summary>
    /// Ce qui extrait les lignes du fichier importé
    /// </summary>
    public interface IExtracteur
    {
    }
}
