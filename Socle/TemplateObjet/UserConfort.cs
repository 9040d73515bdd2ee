namespace TemplateObjet
{
    /// <summary>
    /// Les réglages d'affichage de l'utilisateur, donnés aux fenêtres (VForm.UpdateIU)
    /// </summary>
    public class UserConfort
    {
    }
}
