using System.Windows.Forms;

namespace LienSGBDM.UIs
{
    /// <summary>
    /// La saisie d'une colonne numérique (Champs)
    /// </summary>
    public class SchemaNumericUpDown : NumericUpDown
    {
        public string Champs { get; set; }

        public SchemaNumericUpDown()
        {
            Maximum = 999999999;
        }
    }
}
