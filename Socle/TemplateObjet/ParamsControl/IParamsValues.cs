namespace TemplateObjet.ParamsControl
{
    /// <summary>
    /// Les valeurs des réglages d'un utilisateur
    /// </summary>
    public interface IParamsValues
    {
        string GetString(string Cle);

        bool GetBool(string Cle);

        int GetInt32(string Cle);
    }
}
