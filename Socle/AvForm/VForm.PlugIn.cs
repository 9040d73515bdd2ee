using System;
using System.Windows.Forms;
using TemplateObjet;

namespace AvForm
{
    public partial class VForm
    {
        private object _ParamPlug;

        /// <summary>
        /// Levé quand une liste de plug-ins a donné ses paramètres à la fenêtre (ParamPlug)
        /// </summary>
        public event EventHandler EvPlugIn;

        /// <summary>
        /// Les paramètres donnés par la liste qui a ouvert la fenêtre : { PluginSelectList.TypeParam,
        /// le filtre de ses lignes, la liste }
        /// </summary>
        public object ParamPlug
        {
            get { return _ParamPlug; }
            set
            {
                _ParamPlug = value;
                EvPlugIn?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Applique les réglages d'affichage de l'utilisateur ; appelé à l'ouverture
        /// </summary>
        public virtual void UpdateIU(UserConfort UserConfort)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdateIU(Parametre.CurrentUser.ConfortParams);
        }

        /// <summary>
        /// Affiche la fenêtre, sans bloquer, au-dessus de celle qui l'ouvre
        /// </summary>
        public void ShowOwned(Form owner)
        {
            Show(owner);
        }
    }
}
