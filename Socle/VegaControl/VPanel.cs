using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// Panneau aux couleurs du thème
    /// </summary>
    public class VPanel : Panel
    {
    }
}
