using System;
using System.Windows.Forms;

namespace AvForm
{
    /// <summary>
    /// Fenêtre aux couleurs du thème de Polaris
    /// </summary>
    public class ThemeForm : Form
    {
    }

    /// <summary>
    /// Fenêtre de base des écrans de Polaris
    /// </summary>
    public partial class VForm : ThemeForm
    {
        protected ToolTip vToolTip = new ToolTip();

        /// <summary>
        /// La boîte à outils intégrée à la fenêtre (un panneau qu'elle montre au besoin)
        /// </summary>
        public Control IntegratedToolbox { get; set; }

        /// <summary>
        /// Ferme (cache) la boîte à outils intégrée
        /// </summary>
        public void CloseIntegratedToolbox(object Toolbox = null)
        {
            if (IntegratedToolbox != null)
                IntegratedToolbox.Visible = false;
        }

        /// <summary>
        /// Levé quand la fenêtre, fermée, rend la main à celle qui l'a ouverte
        /// </summary>
        public event EventHandler ApresParentReactive;

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            ApresParentReactive?.Invoke(this, EventArgs.Empty);
        }
    }
}
