namespace mellaNia.Importateur
{
    /// <summary>
    /// Les options d'un import
    /// </summary>
    public class OptionImp
    {
    }
}
