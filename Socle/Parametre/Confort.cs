using System.ComponentModel;
using TemplateObjet;

namespace Parametre
{
    public static partial class CurrentUser
    {
        /// <summary>
        /// Les réglages de confort de l'interface de l'utilisateur connecté
        /// </summary>
        public static UserConfort ConfortParams { get; set; }
    }

    public partial class Params
    {
        /// <summary>
        /// Vrai quand le code tourne dans le concepteur de fenêtres
        /// </summary>
        public static bool DesignMode => LicenseManager.UsageMode == LicenseUsageMode.Designtime;
    }
}
