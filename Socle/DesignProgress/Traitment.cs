using System;
using System.Collections.Generic;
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
        private readonly List<ProgressStep> _Etapes = new List<ProgressStep>();

        /// <summary>
        /// Levé quand l'avancement affiché doit être redessiné
        /// </summary>
        public event EventHandler Invalidated;

        public int Courante { get; private set; }

        public ProgressStep this[int Step]
        {
            get { return _Etapes[Step]; }
        }

        public void AddStep(ProgressStep Step)
        {
            _Etapes.Add(Step);
        }

        /// <summary>
        /// Passe à l'étape donnée, qui compte Max éléments
        /// </summary>
        public void ChangeToStep(int Step, int Max)
        {
            Courante = Step;
            _Etapes[Step].Max = Max;
        }

        public void Invalidate()
        {
            Invalidated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// L'étape courante, null sans étape
        /// </summary>
        public ProgressStep Etape
        {
            get { return Courante < _Etapes.Count ? _Etapes[Courante] : null; }
        }
    }

    /// <summary>
    /// Une étape d'un traitement ; l'utilisateur peut annuler une étape interactive
    /// </summary>
    public class ProgressStep
    {
        public string Label { get; }
        public string Description { get; set; }
        public bool Interactif { get; }
        public int Max { get; set; }

        public ProgressStep(string Label, string Description, bool _InteractifStep = false)
        {
            this.Label = Label;
            this.Description = Description;
            Interactif = _InteractifStep;
        }

        public override string ToString()
        {
            return Label + Environment.NewLine + Description + (Max > 0 ? string.Format(" ({0})", Max) : "");
        }
    }
}

namespace DesignProgress
{
    public delegate void PTraitmentProc(Traitment Source, ProgressStats Stats);

    public delegate void PTraitmentComplete(Traitment Source, Exception Error, ref bool ExceptionHandled);

    /// <summary>
    /// Un travail en tâche de fond avec sa fenêtre d'attente : TraitmentProc tourne sur un
    /// autre fil, puis TraitmentComplete sur celui de la fenêtre (Error vaut null si tout va
    /// bien) ; une erreur que personne ne traite, ou que TraitmentComplete lève, est affichée.
    /// </summary>
    public class Traitment
    {
        public event PTraitmentProc TraitmentProc;
        public event PTraitmentComplete TraitmentComplete;

        private volatile bool _Annule;

        public ProgressStats Stats { get; } = new ProgressStats();

        /// <summary>
        /// Les données données à BeginExecute
        /// </summary>
        public object ContextDatas { get; private set; }

        /// <summary>
        /// Arrête le traitement (OperationCanceledException) si l'utilisateur l'a annulé
        /// </summary>
        public void CancelCheck()
        {
            if (_Annule)
                throw new OperationCanceledException("Traitement annulé");
        }

        /// <summary>
        /// Ajoute le travail (TraitmentProc)
        /// </summary>
        public Traitment OnDo(PTraitmentProc Travail)
        {
            TraitmentProc += Travail;
            return this;
        }

        /// <summary>
        /// Ajoute la fin (TraitmentComplete)
        /// </summary>
        public Traitment OnEnd(PTraitmentComplete Fin)
        {
            TraitmentComplete += Fin;
            return this;
        }

        public void BeginExecute(Form owner, object ContextDatas = null)
        {
            this.ContextDatas = ContextDatas;
            Form attente = new Form
            {
                Text = "Polaris",
                FormBorderStyle = FormBorderStyle.FixedDialog,
                ControlBox = false,
                StartPosition = FormStartPosition.CenterParent,
                ClientSize = new Size(260, 50),
                ShowInTaskbar = false
            };
            Label texte = new Label { Text = Stats.Etape?.ToString() ?? "Traitement en cours...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            Button annuler = new Button { Text = "Annuler", Dock = DockStyle.Bottom, Visible = Stats.Etape?.Interactif == true };
            annuler.Click += (sender, e) => _Annule = true;
            Stats.Invalidated += (sender, e) => attente.BeginInvoke((Action)(() => texte.Text = Stats.Etape?.ToString()));
            attente.Controls.Add(texte);
            attente.Controls.Add(annuler);
            if (annuler.Visible)
                attente.ClientSize = new Size(260, 80);
            attente.Show(owner);
            Task.Run(() => TraitmentProc?.Invoke(this, Stats)).ContinueWith(travail => owner.BeginInvoke((Action)(() =>
            {
                attente.Close();
                Exception erreur = travail.Exception?.InnerException;
                bool traitee = false;
                try
                {
                    TraitmentComplete?.Invoke(this, erreur, ref traitee);
                }
                catch (Exception ex)
                {
                    erreur = ex;
                    traitee = false;
                }
                if (erreur != null && !traitee)
                    MessageBox.Show(owner, erreur.Message, "Polaris", MessageBoxButtons.OK, MessageBoxIcon.Error);
            })));
        }
    }
}
