using System.Windows.Forms;

namespace FicheStock
{
    /// <summary>
    /// Le modèle et le critère que montre un onglet de la fiche stock, quand il flotte hors de la fiche
    /// </summary>
    public class IModele : Control
    {
        private readonly Label _Texte = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private string _Nom = "";
        private Browse.Browse _BrowseRef;

        public IModele()
        {
            Height = 33;
            Controls.Add(_Texte);
        }

        /// <summary>
        /// La liste des critères du modèle : le critère choisi s'affiche avec le modèle
        /// </summary>
        public Browse.Browse BrowseRef
        {
            set
            {
                // Setting the same list again returns here, so no second SelectedIndexChanged
                // handler is attached to it.
                if (_BrowseRef == value)
                    return;
                _BrowseRef = value;
                value.SelectedIndexChanged += (sender, e) => Afficher();
                Afficher();
            }
        }

        public void ModifInfo(string InfoCurrentModele)
        {
            _Nom = InfoCurrentModele;
            Afficher();
        }

        public string NomDuModele()
        {
            return _Nom;
        }

        private void Afficher()
        {
            // With no list or no selected row (-1), only the model name shows. Otherwise the text
            // is the name plus the first data value of the row, e.g. "M1 - Rouge".
            int ligne = _BrowseRef?.Selected ?? -1;
            _Texte.Text = ligne < 0 ? _Nom : _Nom + " - " + _BrowseRef.Items[ligne].data[0].donnee;
        }
    }
}
