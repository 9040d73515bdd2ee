using System.Drawing;
using System.Windows.Forms;
using ImpressionDirect;
using LienSGBDM;
using Parametre;
using RepGestionBase;

namespace ElneVel.LocalControls
{
    /// <summary>
    /// Les autres options d'une édition d'étiquettes (celles que la boîte à outils n'a pas) :
    /// pour un travail (TmpMode, Params), ou les réglages par défaut de l'utilisateur,
    /// enregistrés à la validation
    /// </summary>
    public class EtqPrintOptions : AvForm.VForm
    {
        private readonly CheckBox _Intercalaire = new CheckBox { Text = "Une étiquette intercalaire avant chaque modèle", Name = "intercalaire", Location = new Point(12, 12), Width = 330 };

        public bool PrepaMode { get; set; }

        /// <summary>
        /// Vrai : les options d'un seul travail ; faux : les réglages par défaut
        /// </summary>
        public bool TmpMode { get; set; }

        /// <summary>
        /// Starts from the current user's parameters. On OK, PrintEtq receives this object.
        /// </summary>
        public ParamsEtiqEdit Params { get; private set; } = new ParamsEtiqEdit(CurrentUser.Params);

        public EtqPrintOptions()
        {
            ClientSize = new Size(360, 80);
            StartPosition = FormStartPosition.CenterParent;
            // The box starts from the saved value.
            _Intercalaire.Checked = Params.Intercalaire;
            Button ok = new Button { Text = "OK", Name = "ok", Location = new Point(190, 45) };
            Button annuler = new Button { Text = "Annuler", DialogResult = DialogResult.Cancel, Location = new Point(272, 45) };
            ok.Click += (sender, e) => Valider();
            annuler.Click += (sender, e) => Close();
            Controls.AddRange(new Control[] { _Intercalaire, ok, annuler });
            AcceptButton = ok;
            CancelButton = annuler;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // The title is set here, because TmpMode and PrepaMode are assigned after the
            // constructor.
            Text = TmpMode ? (PrepaMode ? "Préparer avec d'autres options" : "Editer avec d'autres options") : "Réglages par défaut des éditions d'étiquettes";
        }

        private void Valider()
        {
            Params.Intercalaire = _Intercalaire.Checked;
            // Only defaults mode saves "ParamsEtqIntercalaire" ("1" or "0"). Job mode changes
            // Params only.
            if (!TmpMode)
                CurrentUser.Params.Enregistrer(new ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion), "ParamsEtqIntercalaire", _Intercalaire.Checked ? "1" : "0");
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
