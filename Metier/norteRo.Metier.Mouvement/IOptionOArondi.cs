namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Marque les classes métier qui portent des options d'arrondi
    /// </summary>
    public interface IOptionOArondi
    {
    }
}
