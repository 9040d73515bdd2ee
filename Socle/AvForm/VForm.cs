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
    public class VForm : ThemeForm
    {
    }
}
