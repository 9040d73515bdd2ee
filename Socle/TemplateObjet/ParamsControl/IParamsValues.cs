namespace TemplateObjet.ParamsControl
{
    /// <summary>
    /// Les valeurs des réglages d'un utilisateur
    /// </summary>
    public interface IParamsValues
    {
    }
}
