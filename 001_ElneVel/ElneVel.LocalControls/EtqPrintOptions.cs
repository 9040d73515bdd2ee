using System.Drawing;
using System.Windows.Forms;
using ImpressionDirect;
using LienSGBDM;
using Parametre;
using RepGestionBase;

namespace ElneVel.LocalControls
{
    /// <summary>
    /// Les options d'une édition d'étiquettes : pour un travail (TmpMode, Params), ou les
    /// réglages par défaut de l'utilisateur, enregistrés à la validation
    /// </summary>
    public class EtqPrintOptions : AvForm.VForm
    {
        private readonly CheckBox _Restreindre = new CheckBox { Text = "N'éditer que le format :", Name = "restreindre", Location = new Point(12, 12), Width = 200 };
        private readonly TextBox _FormatRestreint = new TextBox { Name = "formatrestreint", Location = new Point(220, 12), Width = 120 };
        private readonly CheckBox _Forcer = new CheckBox { Text = "Editer dans le format :", Name = "forcer", Location = new Point(12, 42), Width = 200 };
        private readonly TextBox _FormatForce = new TextBox { Name = "formatforce", Location = new Point(220, 42), Width = 120 };
        private readonly CheckBox _Quantite = new CheckBox { Text = "Nombre d'étiquettes :", Name = "quantite", Location = new Point(12, 72), Width = 200 };
        private readonly NumericUpDown _Nombre = new NumericUpDown { Name = "nombre", Location = new Point(220, 72), Width = 80, Minimum = 1, Maximum = 9999 };
        private readonly CheckBox _Vitrine = new CheckBox { Text = "Etiquette vitrine", Name = "vitrine", Location = new Point(12, 102), Width = 200 };

        public bool PrepaMode { get; set; }

        /// <summary>
        /// Vrai : les options d'un seul travail ; faux : les réglages par défaut
        /// </summary>
        public bool TmpMode { get; set; }

        public ParamsEtiqEdit Params { get; private set; } = new ParamsEtiqEdit(CurrentUser.Params);

        public EtqPrintOptions()
        {
            ClientSize = new Size(360, 170);
            StartPosition = FormStartPosition.CenterParent;
            _Restreindre.Checked = Params.RestrictToEtqNo != "";
            _FormatRestreint.Text = Params.RestrictToEtqNo;
            _Forcer.Checked = Params.PrintToEtqNo != "";
            _FormatForce.Text = Params.PrintToEtqNo;
            _Quantite.Checked = int.TryParse(Params.ForcedQty, out int nombre);
            _Nombre.Value = _Quantite.Checked ? nombre : 1;
            _Vitrine.Checked = Params.Vitrine;
            Button ok = new Button { Text = "OK", Name = "ok", Location = new Point(190, 135) };
            Button annuler = new Button { Text = "Annuler", DialogResult = DialogResult.Cancel, Location = new Point(272, 135) };
            ok.Click += (sender, e) => Valider();
            annuler.Click += (sender, e) => Close();
            Controls.AddRange(new Control[] { _Restreindre, _FormatRestreint, _Forcer, _FormatForce, _Quantite, _Nombre, _Vitrine, ok, annuler });
            AcceptButton = ok;
            CancelButton = annuler;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            Text = TmpMode ? (PrepaMode ? "Préparer avec d'autres options" : "Editer avec d'autres options") : "Réglages par défaut des éditions d'étiquettes";
        }

        private void Valider()
        {
            Params = new ParamsEtiqEdit
            {
                RestrictToEtqNo = _Restreindre.Checked ? _FormatRestreint.Text.Trim() : "",
                PrintToEtqNo = _Forcer.Checked ? _FormatForce.Text.Trim() : "",
                ForcedQty = _Quantite.Checked ? _Nombre.Value.ToString("0") : "",
                Vitrine = _Vitrine.Checked
            };
            if (!TmpMode)
            {
                ContexteMetier contexte = new ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion);
                CurrentUser.Params.Enregistrer(contexte, "ParamsEtqRestreindre", Params.RestrictToEtqNo);
                CurrentUser.Params.Enregistrer(contexte, "ParamsEtqFormat", Params.PrintToEtqNo);
                CurrentUser.Params.Enregistrer(contexte, "ParamsEtqQuantite", Params.ForcedQty);
                CurrentUser.Params.Enregistrer(contexte, "ParamsEtqVitrine", Params.Vitrine ? "1" : "0");
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
