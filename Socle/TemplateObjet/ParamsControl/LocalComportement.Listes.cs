using System.Drawing;

namespace TemplateObjet.ParamsControl
{
    public partial class LocalComportement
    {
        /// <summary>
        /// Nombre maximal de tailles d'une grille : une liste en grille de tailles n'a pas plus de colonnes de tailles
        /// </summary>
        public int NombreMaxTaille { get; set; } = 30;

        public Theme Theme { get; } = new Theme();
    }

    /// <summary>
    /// Les couleurs et la police des listes
    /// </summary>
    public class Theme
    {
        public Color ParamsCouleurTextTotal { get; set; } = Color.Navy;
        public Color ParamsCouleurFondTotal { get; set; } = Color.FromArgb(220, 232, 255);
        public Color ParamsCouleurEcriture { get; set; } = SystemColors.WindowText;
        public Font ParamsFontLigne { get; set; } = new Font("Arial", 8.25F);
    }
}
