/*
 * Runs label print jobs one after another from a first-in, first-out queue, and shows each job as
 * a row with its state in a list view. AddTypeEditionEtq queues a job and calls Suivant, which
 * starts the next job only while no job is running; the _EnCours flag is the guard. Each job's
 * Executer runs inside a Traitment. Its end handler shows any preview, writes the final state,
 * clears the flag and calls Suivant again, so the queue drains in order. Executer takes one of
 * three paths: prepared-print rows, Eltron printing, or sheets that are printed directly or kept
 * for preview.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DesignProgress;
using EditionsSpec.TravailPrepare;
using ElneVel.PreparationImpression;
using ImpressionDirect;
using ImpressionDirect.PlanchesEtiquettes;
using LienSGBDM;
using LienSGBDM.Impressions;
using LoadResources;
using norteRo.Metier.Mouvement;
using Port;
using RepCommon.Constantes;
using RepGestionBase.Replication;

namespace ElneVel.LocalControls
{
    /// <summary>
    /// Un travail d'impression d'étiquettes de la liste des éditions
    /// </summary>
    public class TypeEditionEtq
    {
        /// <summary>
        /// True prints the generated sheets directly; false keeps them for a preview when the job
        /// ends. Executer reads it only when neither modePrepa nor the Eltron option applies.
        /// </summary>
        public bool Direct;
        /// <summary>
        /// Takes priority over every other path: the job only records prepared prints, and nothing
        /// is printed or previewed.
        /// </summary>
        public bool modePrepa;
        public ParamsEtiqEdit args;
        public MetierMvt.TypeRealMvt typeBon;
        public string[] _NoBons;
        public string[] _tmpNoBons;
        public string[] _NoLigneBons;
        public string _XMLFilter;
        public string[] _UsedEtq;
        public TOptionPort port;
        /// <summary>
        /// Filled by Executer on the sheet path and read by Suivant's end handler to build the
        /// previews.
        /// </summary>
        public PlancheResult[] pes;
        public string Name;
        /// <summary>
        /// Set from the row's state text when the job ends: either Terminé or the error message.
        /// </summary>
        public string Etat;
    }

    /// <summary>
    /// La fenêtre des travaux d'impression d'étiquettes : elle les fait l'un après l'autre,
    /// selon le travail : préparation (une ligne de prepaimpression par format), étiquettes sur
    /// l'imprimante Eltron (réglage d'impression directe), impression directe des planches, ou
    /// leur aperçu
    /// </summary>
    public class ListEdition : AvForm.VForm
    {
        public static readonly object mutex = new object();
        public static ListEdition FormEdition;

        private readonly ListView _Travaux = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true, Name = "travaux" };
        private readonly Queue<KeyValuePair<TypeEditionEtq, ListViewItem>> _File = new Queue<KeyValuePair<TypeEditionEtq, ListViewItem>>();
        /// <summary>
        /// True from the moment a job is dequeued until its end handler runs, so Suivant never
        /// starts a second job while one is in progress.
        /// </summary>
        private bool _EnCours;

        public ListEdition()
        {
            Text = "Éditions d'étiquettes";
            ClientSize = new Size(520, 220);
            _Travaux.Columns.Add("Travail", 340);
            _Travaux.Columns.Add("État", 160);
            Controls.Add(_Travaux);
            // The closing handler clears the static FormEdition reference under the mutex lock.
            FormClosed += (sender, e) =>
            {
                lock (mutex)
                    FormEdition = null;
            };
        }

        public void AddTypeEditionEtq(TypeEditionEtq Edition)
        {
            ListViewItem ligne = _Travaux.Items.Add(Edition.Name);
            ligne.SubItems.Add(Edition.Etat);
            _File.Enqueue(new KeyValuePair<TypeEditionEtq, ListViewItem>(Edition, ligne));
            // The job starts at once if nothing is running. Otherwise it waits in _File until the
            // running job's end handler calls Suivant.
            Suivant();
        }

        private void Suivant()
        {
            if (_EnCours || _File.Count == 0)
                return;
            _EnCours = true;
            KeyValuePair<TypeEditionEtq, ListViewItem> travail = _File.Dequeue();
            travail.Value.SubItems[1].Text = "En cours ...";
            // Set by the work delegate and read in the end handler. A preview is shown only when
            // the job ended without error.
            bool apercu = false;
            new Traitment().OnDo((source, stats) => apercu = Executer(new ContexteFrontEnd(source), travail.Key))
                .OnEnd((Traitment source, Exception erreur, ref bool traitee) =>
                {
                    // Marks the error as handled here; its message goes into the row's state
                    // column instead.
                    traitee = true;
                    if (erreur == null && apercu)
                        foreach (PlancheResult planche in travail.Key.pes)
                            VReporter.BuildAndPreview(this, planche.PlancheEtiquette, LoadPack.CurrentCulture);
                    travail.Key.Etat = travail.Value.SubItems[1].Text = erreur == null ? "Terminé" : "Erreur : " + erreur.Message;
                    _EnCours = false;
                    // Chains to the next queued job; with an empty queue, Suivant returns at once.
                    Suivant();
                }).BeginExecute(this);
        }

        /// <summary>
        /// Fait le travail ; vrai s'il reste à montrer l'aperçu de ses planches
        /// </summary>
        private static bool Executer(ContexteFrontEnd Contexte, TypeEditionEtq Edition)
        {
            if (Edition.modePrepa)
            {
                Preparer(Contexte, Edition);
                return false;
            }
            // With the Eltron setting, the labels for the bons and lines go straight to the port,
            // and no sheets are generated.
            if (ParamIDirect.OptionIDirect.EltronBon)
            {
                Edition.port.PrintEtiquetteBon(Contexte, new OptionBons
                {
                    TypeMvt = Edition.typeBon,
                    Ligne = PlancheGenerator.ObtainLignes(Contexte, Edition.typeBon, Edition._NoBons, Edition._NoLigneBons).ToList(),
                    EtiquetteDataLoaded = PlancheGenerator.ObtainEtiquettes(Contexte, Edition.typeBon, Edition._NoBons, Edition._NoLigneBons, Edition.args)
                });
                return false;
            }
            Edition.pes = PlancheGenerator.CreatePlanchesForMvt(Contexte, Edition.typeBon, Edition._NoBons, Edition._NoLigneBons, Edition._XMLFilter, Edition.args);
            // Without Direct, the sheets stay in pes. The true result makes the end handler open a
            // preview for each sheet, with this form as owner.
            if (!Edition.Direct)
                return true;
            foreach (PlancheResult planche in Edition.pes)
                VReporter.BuildAndPrint(Contexte.ProgressTraitment, planche.PlancheEtiquette, LoadPack.CurrentCulture);
            return false;
        }

        /// <summary>
        /// Enregistre un travail préparé (prepaimpression, à imprimer) par format d'étiquette des
        /// lignes, avec ses étiquettes calculées, et trace sa création
        /// </summary>
        private static void Preparer(ContexteFrontEnd Contexte, TypeEditionEtq Edition)
        {
            // Resolves the bons and line numbers into one list of line numbers. That list is
            // passed with null bons to sheet generation and stored in every prepared job.
            List<string> lignes = PlancheGenerator.ObtainLignes(Contexte, Edition.typeBon, Edition._NoBons, Edition._NoLigneBons).ToList();
            Instructions instructions = new Instructions();
            List<ParamsImpression> prepas = new List<ParamsImpression>();
            foreach (PlancheResult planche in PlancheGenerator.CreatePlanchesForMvt(Contexte, Edition.typeBon, null, lignes, Edition._XMLFilter, Edition.args))
            {
                VReport.Etiquette.FormatEtiquette format = planche.PlancheEtiquette.Format;
                // The settings are copied for each sheet, so one sheet's restriction to its label
                // format does not carry over to the next sheet. An explicit PrintToEtqNo is left
                // unchanged.
                ParamsEtiqEdit args = Edition.args.Copie();
                if (string.IsNullOrEmpty(args.PrintToEtqNo))
                    args.RestrictToEtqNo = format.No_Etiquette;
                string xml = new TravailImpressionPreparee
                {
                    TypeMvt = Edition.typeBon, NoLigBons = lignes, No_Etiquette = format.No_Etiquette, ParamsEtiqEdit = args, EltronData = planche.PlancheEtiquette.Etiquettes
                }.ToXML();
                string no = null;
                // Takes the next value of the prepaimpression_no sequence, padded with zeros to
                // six digits after IMP: the value 42 gives IMP000042.
                Contexte.SQLReader("SELECT 'IMP' || lpad(nextval('prepaimpression_no')::text, 6, '0')", r => no = r.DataReader.GetString(0));
                int etiquettes = planche.PlancheEtiquette.Etiquettes.Sum(e => e.Quantite);
                // Ceiling division by the labels per sheet. For example, 25 labels on a 3 × 8
                // format give (25 + 23) / 24 = 2 pages. Math.Max keeps the divisor at 1 or more
                // when a format has zero columns or lines; each label then counts as a page.
                int pages = (etiquettes + Math.Max(1, format.Colonnes * format.Lignes) - 1) / Math.Max(1, format.Colonnes * format.Lignes);
                instructions.Add(new InstructionInsert("prepaimpression", new[]
                {
                    new Field("no_prepaimpression", no), new Field("statut", (int)StatutImpression.ToPrint), new Field("typeimpression", (int)TypeImpression.Etiquettes),
                    new Field("paramsxml", xml), new Field("libelle", format.Libelle), new Field("nbpages", pages), new Field("nbetiquettes", etiquettes),
                    new Field("no_magasin", Parametre.CurrentUser.Params.No_Magasin), new Field("no_etiquette", format.No_Etiquette), new Field("datepreparation", DateTime.Now)
                }));
                // The total passed to ParamsImpression is pages plus labels; the printer and
                // comment are empty.
                prepas.Add(new ParamsImpression(no, TypeImpression.Etiquettes, xml, format.Libelle, pages + etiquettes, pages, "", ""));
            }
            // All inserts are sent in one batch after the loop, then a creation log entry is
            // written for each prepared number.
            Contexte.Envoyer(instructions, RepPriorities.UTILISATEUR, JobTypes.ImpressionsPreparees);
            ManagePrepaImpression.Log(Contexte.ProgressTraitment, TypeAction.Creation, prepas, SGBDM.ListeConnexions.BaseSchema);
        }
    }
}
