using System;
using System.Drawing;
using System.Windows.Forms;

namespace AvForm.FormFlottante
{
    /// <summary>
    /// Un onglet d'un écran hôte : l'hôte lui dit quand son contexte change ; l'onglet peut
    /// flotter dans sa propre fenêtre (Titre, FormSize), dont la fermeture le ramène dans l'hôte
    /// </summary>
    public class TabForm : UserControl
    {
        public delegate void EventMoveEncrage(object sender, EventArgs e);

        protected ToolTip vToolTip = new ToolTip();

        /// <summary>
        /// L'onglet est montré (page courante de l'hôte, ou fenêtre flottante)
        /// </summary>
        public bool IsVisible { get; private set; }
        public int FormHeight { get; set; }
        public int FormWidth { get; set; }
        public Size FormMinimumSize { get; set; }
        public Size FormSize { get; set; }
        public string NomDeSauveGarde { get; set; }
        public string Titre { get; set; } = "";

        /// <summary>
        /// Levé quand l'hôte ferme l'onglet
        /// </summary>
        public event EventHandler Close;
        /// <summary>
        /// Levé quand l'onglet revient dans son hôte
        /// </summary>
        public event EventMoveEncrage EventEncrage;
        /// <summary>
        /// Levé quand l'onglet part dans sa fenêtre
        /// </summary>
        public event EventMoveEncrage EventFlottant;

        /// <summary>
        /// Appelé par l'hôte quand son contexte ou la visibilité de l'onglet change
        /// </summary>
        public virtual void ContextControlChanged(Control ContextControl, bool IsVisible)
        {
            this.IsVisible = IsVisible;
        }

        /// <summary>
        /// Appelé par l'hôte pour appliquer le thème et le confort de l'utilisateur
        /// </summary>
        public virtual void UpdateIU(TemplateObjet.UserConfort UserConfort)
        {
        }

        /// <summary>
        /// Fait flotter l'onglet dans sa fenêtre ; la fermer le ramène à sa place
        /// </summary>
        public void Flotter()
        {
            Control hote = Parent;
            VForm fenetre = new VForm { Text = Titre, Size = FormSize, MinimumSize = FormMinimumSize, StartPosition = FormStartPosition.CenterParent };
            fenetre.Controls.Add(this);
            fenetre.FormClosing += (sender, e) =>
            {
                hote.Controls.Add(this);
                EventEncrage?.Invoke(this, EventArgs.Empty);
            };
            EventFlottant?.Invoke(this, EventArgs.Empty);
            fenetre.Show(hote.FindForm());
        }

        /// <summary>
        /// Ferme l'onglet avec son hôte
        /// </summary>
        public void Fermer()
        {
            Close?.Invoke(this, EventArgs.Empty);
        }
    }
}
