using System.Collections.Generic;
using System.Drawing;

namespace Listes
{
    /// <summary>
    /// Le style d'une cellule (BListView.StyleCase)
    /// </summary>
    public class BStyle : System.ComponentModel.Component
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public Color CadreColor { get; set; }
        public object IconPackImg { get; set; }
        public int IconSize { get; set; }
        public Color SelectBackColor { get; set; }
        public Font SelectFont { get; set; }
        public Color SelectForeColor { get; set; }
    }

    public partial class BListView
    {
        /// <summary>
        /// Les styles des cellules : une cellule d'Apparence n (n >= 2) prend StyleCase[n - 2]
        /// </summary>
        public List<BStyle> StyleCase { get; } = new List<BStyle>();
    }
}
