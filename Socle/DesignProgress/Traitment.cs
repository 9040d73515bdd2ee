using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using TemplateObjet;

namespace TemplateObjet
{
    /// <summary>
    /// L'avancement d'un traitement
    /// </summary>
    public class ProgressStats
    {
    }
}

namespace DesignProgress
{
    public delegate void PTraitmentProc(Traitment Source, ProgressStats Stats);

    public delegate void PTraitmentComplete(Traitment Source, Exception Error, ref bool ExceptionHandled);

    /// <summary>
    /// Un travail en tâche de fond avec sa fenêtre d'attente : TraitmentProc tourne sur un
    /// autre fil, puis TraitmentComplete sur celui de la fenêtre (Error vaut null si tout va
    /// bien) ; une erreur que personne ne traite est affichée.
    /// </summary>
    public class Traitment
    {
        public event PTraitmentProc TraitmentProc;
        public event PTraitmentComplete TraitmentComplete;

        public void BeginExecute(Form owner)
        {
            Form attente = new Form
            {
                Text = "Polaris",
                FormBorderStyle = FormBorderStyle.FixedDialog,
                ControlBox = false,
                StartPosition = FormStartPosition.CenterParent,
                ClientSize = new Size(260, 50),
                ShowInTaskbar = false
            };
            attente.Controls.Add(new Label { Text = "Traitement en cours...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            attente.Show(owner);
            Task.Run(() => TraitmentProc?.Invoke(this, new ProgressStats())).ContinueWith(travail => owner.BeginInvoke((Action)(() =>
            {
                attente.Close();
                Exception erreur = travail.Exception?.InnerException;
                bool traitee = false;
                TraitmentComplete?.Invoke(this, erreur, ref traitee);
                if (erreur != null && !traitee)
                    MessageBox.Show(owner, erreur.Message, "Polaris", MessageBoxButtons.OK, MessageBoxIcon.Error);
            })));
        }
    }
}
