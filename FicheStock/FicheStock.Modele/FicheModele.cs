/*
 * Edits one model at a time, chosen by typing its code. Opening looks up no_modele, and loading
 * runs inside SGBDM.Action, which builds a MetierModele and then passes it to the criteria list
 * together with ParamModeleModif, which is bound to the collection and season pickers. Saving
 * first asks ParamModeleModif to check the data and then reuses the same load path, which saves
 * before reloading.
 */
using System.Drawing;
using System.Windows.Forms;
using AvForm;
using AvTextBox;
using LienSGBDM;
using logger;
using norteRo.Metier.Mouvement;
using RepGestionBase;
using VegaControl;
using VegaControl.Templates;

namespace FicheStock.Modele
{
    /// <summary>
    /// L'écran d'un modèle, ouvert par son code : ses critères (AvListeCriteres) ; la collection
    /// et la saison de l'écran vont aux nouveaux critères. Enregistrer sauvegarde le modèle et
    /// ses critères si les contrôles les acceptent.
    /// </summary>
    internal class FicheModele : VForm
    {
        private readonly TextBox _Code = new TextBox { Name = "code", Location = new Point(110, 12), Width = 120 };
        private readonly AvRechFile _Collection = new AvRechFile { Name = "collection", TableToUse = AvRechFile.table.MC_COLLECTION_MODELE, Location = new Point(110, 42) };
        private readonly AvRechFile _Saison = new AvRechFile { Name = "saison", TableToUse = AvRechFile.table.RC_SAISON, Location = new Point(370, 42) };
        private readonly AvListeCriteres _Criteres = new AvListeCriteres { Name = "criteres", Location = new Point(12, 75), Size = new Size(620, 216) };
        /// <summary>
        /// Wraps the collection and season pickers; it is handed to the criteria list on each load
        /// and raises the modification event.
        /// </summary>
        private readonly ParamModeleModif _ParamModeleModif;
        /// <summary>
        /// Stays null until a model is loaded, and Enregistrer does nothing while it is null.
        /// </summary>
        private MetierModele _MetierModele;
        private string _NoModele;

        public FicheModele()
        {
            Text = "Modèle";
            ClientSize = new Size(644, 330);
            _ParamModeleModif = new ParamModeleModif(_Collection, _Saison);
            _Criteres.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            VButton ouvrir = new VButton { Text = "Ouvrir", Name = "ouvrir", Location = new Point(240, 10) };
            VButtonTemplate enregistrer = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Valider, Name = "enregistrer", Location = new Point(476, 298) };
            VButtonTemplate fermer = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Annuler, Location = new Point(557, 298) };
            enregistrer.Anchor = fermer.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.AddRange(new Control[] {
                new Label { Text = "Code du modèle", Location = new Point(12, 15), AutoSize = true }, _Code, ouvrir,
                new Label { Text = "Collection", Location = new Point(12, 45), AutoSize = true }, _Collection,
                new Label { Text = "Saison", Location = new Point(300, 45), AutoSize = true }, _Saison, _Criteres, enregistrer, fermer });
            ouvrir.Click += (sender, e) => Ouvrir();
            enregistrer.Click += (sender, e) => Enregistrer();
            fermer.Click += (sender, e) => Close();
            // Marks the title as modified. The next load resets it.
            _ParamModeleModif.EvCritModModification += (sender, e) => Text = "Modèle " + _Code.Text + " (modifié)";
        }

        private void Ouvrir()
        {
            string no = null;
            // The code is trimmed and its single quotes are doubled for the SQL literal, so O'NEIL
            // becomes 'O''NEIL'. If several rows match, the last one read wins.
            new ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion).SQLReader(string.Format("SELECT no_modele FROM modele WHERE code_modele = '{0}'", _Code.Text.Trim().Replace("'", "''")),
                r => no = r.DataReader.GetInt64(0).ToString());
            // An unknown code highlights the code field and leaves the model already loaded
            // untouched.
            if (no == null)
            {
                new VCtrlHotSpot(_Code, UErr._Valeur_Inconnue);
                return;
            }
            _NoModele = no;
            Charger(null);
        }

        /// <summary>
        /// Sauvegarde le modèle s'il est donné, puis (re)charge le modèle ouvert et ses critères
        /// </summary>
        private void Charger(MetierModele Modifie)
        {
            // The first delegate runs with the connection c, and the second updates the screen
            // once it has finished. Saving before reloading means the reloaded model shows what
            // was just saved.
            SGBDM.Action(this, c =>
            {
                // Modifie is null when opening, so only the load happens.
                Modifie?.Sauvegarde(c);
                _MetierModele = MetierModele.LoadFromModele(c, _NoModele);
            }, t =>
            {
                Text = "Modèle " + _Code.Text;
                _Criteres.SetCriteres(_MetierModele, _ParamModeleModif);
            });
        }

        private void Enregistrer()
        {
            if (_MetierModele == null)
                return;
            // When the check fails, nothing is saved and the criteria list and its children are
            // repainted.
            if (_ParamModeleModif.CheckDatas())
                Charger(_MetierModele);
            else
                _Criteres.Invalidate(true);
        }
    }
}
