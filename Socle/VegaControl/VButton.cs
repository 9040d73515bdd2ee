/*
 * Declares a themed Button with extra settable properties, and a subclass whose ButtonTemplate
 * setter fixes the caption from a list of common actions. Every assignment of the template
 * overwrites Text, so a caption set earlier is replaced. Only the two Supprimer templates touch
 * Enabled, and the other templates leave it as it was.
 */
using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// Bouton aux couleurs du thème
    /// </summary>
    public class VButton : Button
    {
        public int IconSize { get; set; }
        public string ImageFromIconPack { get; set; }
        public bool MultiLineLabel { get; set; }
    }
}

namespace VegaControl.Templates
{
    public enum VButtonTemplateType
    {
        Close,
        Delete,
        Restore_History,
        Valider,
        Annuler,
        Creer,
        Supprimer,
        SupprimerDisable
    }

    /// <summary>
    /// Bouton d'un modèle courant : son modèle lui donne son texte
    /// </summary>
    public class VButtonTemplate : VButton
    {
        /// <summary>
        /// This starts at Close, the enum's first member, but Text is only set when the property is
        /// assigned, so a new button shows no template caption until then.
        /// </summary>
        private VButtonTemplateType _ButtonTemplate;

        public VButtonTemplateType ButtonTemplate
        {
            get { return _ButtonTemplate; }
            set
            {
                _ButtonTemplate = value;
                // Delete and Supprimer both give the caption "Supprimer", so the caption alone
                // does not tell them apart.
                switch (value)
                {
                    case VButtonTemplateType.Close:
                        Text = "Fermer";
                        break;
                    case VButtonTemplateType.Delete:
                        Text = "Supprimer";
                        break;
                    case VButtonTemplateType.Restore_History:
                        Text = "Restaurer";
                        break;
                    case VButtonTemplateType.Valider:
                        Text = "Valider";
                        break;
                    case VButtonTemplateType.Annuler:
                        Text = "Annuler";
                        break;
                    case VButtonTemplateType.Creer:
                        Text = "Créer";
                        break;
                    case VButtonTemplateType.Supprimer:
                    case VButtonTemplateType.SupprimerDisable:
                        Text = "Supprimer";
                        // With Supprimer this is true, so it re-enables a button that
                        // SupprimerDisable had disabled.
                        Enabled = value == VButtonTemplateType.Supprimer;
                        break;
                }
            }
        }
    }
}
