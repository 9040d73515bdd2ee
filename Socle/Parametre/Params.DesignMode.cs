using System.ComponentModel;

namespace Parametre
{
    public partial class Params
    {
        /// <summary>
        /// Vrai quand le code tourne dans le concepteur de fenêtres
        /// </summary>
        public static bool DesignMode
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }
    }
}
