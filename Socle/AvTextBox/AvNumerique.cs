using System.Windows.Forms;

namespace AvTextBox
{
    /// <summary>
    /// Une saisie de nombre ; ValueInt est sa partie entière
    /// </summary>
    public class AvNumerique : NumericUpDown
    {
        public long ValueInt
        {
            get { return (long)Value; }
        }
    }
}
