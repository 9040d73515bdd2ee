using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Listes
{
    /// <summary>
    /// Un style de cellules d'une liste
    /// </summary>
    public class BStyle : Component
    {
        public Color BackColor { get; set; } = SystemColors.Window;
        public Color ForeColor { get; set; } = SystemColors.WindowText;
        public Font Font { get; set; }
        public Color CadreColor { get; set; }
        public object IconPackImg { get; set; }
        public int IconSize { get; set; }
        public Color SelectBackColor { get; set; }
        public Font SelectFont { get; set; }
        public Color SelectForeColor { get; set; }
        public bool ColorStyleDefaut { get; set; } = true;
        public bool EcritureStyleDefaut { get; set; } = true;
        public ContentAlignment TextAlign { get; set; }
    }

    public partial class BListView
    {
        /// <summary>
        /// Les styles des cellules : une cellule d'Apparence n (n >= 2) prend StyleCase[n - 2]
        /// </summary>
        public List<BStyle> StyleCase { get; } = new List<BStyle>();
    }
}
