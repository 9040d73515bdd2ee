using System.Drawing;
using System.Windows.Forms;

namespace VegaControl
{
    public class VCheckBox : CheckBox
    {
        public string ImageFromIconPack { get; set; }
    }

    public class VLabel : Label
    {
        /// <summary>
        /// Vrai : le thème ne change pas ses couleurs
        /// </summary>
        public bool ColorFix { get; set; }
    }

    public class VTextBox : TextBox
    {
        public bool ForceColor { get; set; }
        public bool SupportTransparency { get; set; }
        public string TextInterieur { get; set; }
    }

    public class VUserControl : UserControl
    {
        /// <summary>
        /// Ferme la boîte à outils de la fenêtre où se trouve le contrôle
        /// </summary>
        protected void CloseToolbox()
        {
            (FindForm() as AvForm.VForm)?.CloseIntegratedToolbox(this);
        }
    }

    public class VRadioButton : RadioButton
    {
    }

    public class VNumericUpDown : NumericUpDown
    {
        public long ValueInt
        {
            get { return (long)Value; }
        }
    }

    public class VTabControl : TabControl
    {
    }

    public class VTabPage : TabPage
    {
    }

    public class VFlowLayoutPanel : FlowLayoutPanel
    {
    }

    /// <summary>
    /// Un panneau placé dans un VFlowLayoutPanel
    /// </summary>
    public class VPanelFlow : Panel
    {
        public int ListPos { get; set; }
        public int MinWidth { get; set; }
    }

    /// <summary>
    /// Un trait horizontal, de ColorStart à ColorEnd
    /// </summary>
    public class VSeparator : Control
    {
        public Color ColorStart { get; set; }
        public Color ColorEnd { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Brush pinceau = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, 0), new Point(Width + 1, 0), ColorStart, ColorEnd))
                e.Graphics.FillRectangle(pinceau, 0, Height / 2, Width, 1);
        }
    }
}
