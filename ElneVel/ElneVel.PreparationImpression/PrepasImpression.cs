/*
 * Lists prepared print jobs read from the prepaimpression table and lets the user print them,
 * reopen them for printing, or move them into or out of quarantine. The constructor sets up the
 * list's columns, SQL filters and buttons from the current user's rights. Every change to a job
 * (status, print date, quarantine) is sent as an instruction to the replicator, and the list is
 * reloaded with GeneListe once that work ends. Printing turns each job's stored XML back into a
 * label job and either queues it for a port-driven printer window or builds and prints label
 * sheets on this machine. A static helper also finds a local PDF reader and starts it to show or
 * print a PDF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Browse;
using RepGestionSQL;
using AvForm;
using ElneVel.LocalControls;
using Listes;
using System.IO;
using VegaControl;
using DesignProgress;
using TemplateObjet;
using TemplateObjet.API;
using ImpressionDirect;
using RepCommon;
using System.Diagnostics;
using LoadResources;
using System.Threading;
using VegaControl.Templates;
using ImpressionDirect.PlanchesEtiquettes;
using EditionsSpec.TravailPrepare;
using logger;
using LienSGBDM.Impressions;
using Port;
using Parametrage.PortUI;
using RepClient;
using RepGestionBase;
using RepGestionBase.Replication;
using Parametre;
using IOLicence;
using LienSGBDM;
using RepCommon.Constantes;

namespace ElneVel.PreparationImpression
{
    public partial class PrepasImpression : VForm
    {

        /// <summary>
        /// True only when the user holds the right to see the whole network's jobs.
        /// CheckPrepasSelect then leaves the print button alone, so such users can print rows that
        /// are already printed.
        /// </summary>
        private bool _Rights;
        /// <summary>
        /// Static counter shared by every instance of the form, used only to number queued
        /// editions. Post-increment means the first edition is named "[0] …", the next "[1] …", and
        /// so on for the whole process.
        /// </summary>
        private static int Impression;

        /// <summary>
        /// Setup order matters: InitializeComponent must create the columns before their
        /// formatting, SQL expressions and visibility can be changed below.
        /// </summary>
        public PrepasImpression()
        {

            // code généré à l'initialisation
            InitializeComponent();

            // Bug forcage affiche le magasin du poste
            AutoFormat.ForceFormat(bColMagDest, FormatHeaderType.Mag, new[] { "m" });

            //Code de traduction nom d'état en texte
            bColTypeImpression.procStyle = ManagePrepaImpression.PTypeImpression;
            // procStyle turns the stored numeric type and status into display text. Other handlers
            // rely on the status cell holding an object[] whose first element is the raw code.
            bColStatut.procStyle = ManagePrepaImpression.PStatutImpression;

            //INC-2147 - n° préparation IMP au format 0.
            bColNoPrepa.FormatChamp = ColumnCasing.Code;
            // Shows the job number with code formatting rather than as a plain number.
            bColNoPrepa.procStyle = RepCommon.ProcedureFormatage.PCode;

            // The label column is computed in SQL from each row's paramsxml. It reads TypeMvt and
            // picks one of three header/line table pairs: supplier orders, supplier receptions, or
            // store movements for any other type. It then joins with commas the distinct header
            // labels of the lines whose numbers appear under NoLigBons.
            bLibelles.ChampSQL = "CASE WHEN (xpath('/TravailImpressionPreparee/TypeMvt/text()', paramsxml::xml))[1]::varchar = '" + norteRo.Metier.Mouvement.MetierMvt.TypeRealMvt.CommandeFournisseur.ToString() + "' THEN\r\n" +
                                    " (SELECT array_to_string( array_agg (distinct entcde.libelle), ',') FROM entcde LEFT JOIN ligcde USING(no_entcde) WHERE no_ligcde IN((SELECT unnest (xpath('/TravailImpressionPreparee/NoLigBons/string/text()', paramsxml::xml))::varchar::bigint)))\r\n" +
                                "ELSE CASE WHEN (xpath('/TravailImpressionPreparee/TypeMvt/text()', paramsxml::xml))[1]::varchar = '" + norteRo.Metier.Mouvement.MetierMvt.TypeRealMvt.ReceptionFournisseur.ToString() + "' THEN\r\n" +
                                " (SELECT array_to_string( array_agg (distinct entmvt.libelle), ',') FROM entmvt LEFT JOIN ligmvt USING(no_entmvt) WHERE no_ligmvt IN((SELECT unnest (xpath('/TravailImpressionPreparee/NoLigBons/string/text()', paramsxml::xml))::varchar::bigint)))\r\n" +
                                "ELSE\r\n" +
                                " (SELECT array_to_string( array_agg (distinct mvtent.libelle), ',') FROM mvtent LEFT JOIN mvtmagasin using(no_mvtent) LEFT JOIN mvtlig USING(no_mvtmagasin) WHERE no_mvtlig IN((SELECT unnest (xpath('/TravailImpressionPreparee/NoLigBons/string/text()', paramsxml::xml))::varchar::bigint)))\r\n" +
                                "END\r\n" +
                                "END";

            //On filtre sur les impressions qui ont moins de 30 jours
            listeAvecBouton1.SqlAddWhere = "(dateimpression is null or dateimpression  > now()::date - integer '30') ";

            //contrôle si l'utilisateur est administrateur
            if (!SGBDM.Replicateur.CurrentRights.ContainsAll(CSTRights.ApplicationsSpecifique.Gestion_Des_SGBD.Edition_Impressions_Preparees.VisualisationLesImpressionsDuReseau))
            {
                //Filtre affichage sur les impressions du magasin uniquement
                listeAvecBouton1.SqlAddWhere += string.Format(" and p.no_magasin = '{0}'", Convert.ToString((object)Parametre.CurrentUser.Params.No_Magasin).Replace("'", "''"));

                //mag dest n'existe pas 
                bColMagDest.Cacher();
                // Users without the network right see only their own store's jobs, so the
                // destination store and last print date columns are hidden for them.
                bColDateLastImpr.Cacher();

                // BOUTON Permettre la REIMPRESSION -> Bouton Désactivé
                vButtonReImpression.Enabled = false;
            }
            else
            {
                // droits administrateurs pour réactivation des prépas en état "imprimé"
                _Rights = true;
            }

            //contrôle si l'utilisateur as le droit de supprimer et d'imprimer les impressions 
            if (!SGBDM.Replicateur.CurrentRights.ContainsAll(CSTRights.ApplicationsSpecifique.Gestion_Des_SGBD.Edition_Impressions_Preparees.EditionImpressionsPreparee))
            {
                // Deleting and printing both need the edition right. Without it, both buttons stay
                // disabled whatever the selection handlers do, because CheckPrepasSelect only runs
                // its checks for users without the network right.
                vButtonDelete.Enabled = false;
                vButtonImprimer.Enabled = false;
            }
        }

        // rafraichir la liste 
        private void refresh_Tick(object sender, EventArgs e)
        {
            // Fired by the designer timer, which is enabled at start with a 30000 ms interval. The
            // list therefore reloads from the database every 30 seconds and picks up jobs added or
            // printed elsewhere.
            listeAvecBouton1.GeneListe();            
        }

        // Remet les impressions préparées en attente d'impression
        private void vButtonReImpression_Click(object sender, EventArgs e)
        {
            // Returns at once when nothing is selected, so no work is started.
            if (!listeAvecBouton1.SelectValide())
            {
                return;
            }

            // Récupération des N° des impressions déjà imprimées.
            Dictionary<string, ParamsImpression> nos_prepa = new Dictionary<string, ParamsImpression>();
            // Only selected rows whose status is Printed are collected. Rows in any other state
            // are skipped, so a selection with no printed job does nothing.
            foreach (BListViewItem item in listeAvecBouton1.GetMultiSelect())
            {
                // The status cell holds an object[]; its first element is the raw status code that
                // is compared with Printed.
                if (Convert.ToInt32(((object[])item.data[bColStatut.Index].donnee)[0]) == (int)StatutImpression.Printed)
                {
                    // The job number is read from the data slot just after the last declared
                    // column, index Columns.Count. The quarantine flag is read one slot further,
                    // at Columns.Count + 1, elsewhere in this form.
                    string no_prepaimpression = item.data[listeAvecBouton1.Columns.Count].donnee.ToString();
                    int nbpages = int.Parse(item.data[bColNbPages.Index].donnee.ToString());
                    int nbNotifs = int.Parse(item.data[bColNbPages.Index].donnee.ToString());
                    ParamsImpression paramsExec = new ParamsImpression(no_prepaimpression, TypeImpression.Etiquettes, "", item.data[bColLibelle.Index].donnee.ToString(), nbpages, nbNotifs, "", "");
                    // Keyed by job number. The keys become the row list of the mass update, and
                    // the values are what gets logged.
                    nos_prepa.Add(no_prepaimpression, paramsExec);
                }
            }

            // On réenvoi les impressions, on les rend accessibles sur le poste de l'exploitation          
            if (nos_prepa.Count > 0)
            {
                // Traitment runs TraitmentProc under BeginExecute(this) with progress, then calls
                // TraitmentComplete with any exception that was raised.
                Traitment t = new Traitment();
                t.TraitmentProc += delegate (
                    Traitment Source,
                    ProgressStats Stats
                    )
                {
                    // One mass update sets statut to ToPrint on every collected job at once, which
                    // makes them printable again.
                    RepMessage _results = SGBDM.SendToReplicateur(Source,
                        new InstructionUpdateMasse("prepaimpression",
                            new Field[] { new Field("statut", (int)StatutImpression.ToPrint) },
                                new List<string>(nos_prepa.Keys)));
                    // Any answer other than ReplicationQueueReceived counts as a failure. The
                    // exception reaches TraitmentComplete as Error, so the log call below is
                    // skipped and the list is not reloaded.
                    if (_results.AnswerCode != RepClient.Answers.ReplicationQueueReceived)
                    {
                        throw new RepException(_results);
                    }

                    // Trace
                    ManagePrepaImpression.Log(Source, TypeAction.ReImpression, nos_prepa.Values, SGBDM.ListeConnexions.BaseSchema);
                };
                t.TraitmentComplete += delegate (
                    Traitment Source,
                    Exception Error,
                    ref bool ExceptionHandled
                    )
                {
                    // Reloads the list only after a successful send.
                    if (Error == null)
                    {
                        // Maj liste.
                        listeAvecBouton1.GeneListe();
                    }
                };
                t.BeginExecute(this);
            }

        }

        /// <summary>
        /// The last argument picks the reader switch. A null printer adds no switch, an empty
        /// string adds "/p", and a printer name adds "/t" followed by that name in quotes. The call
        /// returns quietly when neither a file name nor a stream is given. A file name takes
        /// priority over the stream.
        /// </summary>
        public static void ImprimePDF(Form form, string directPrintToPrinter = null, string nomFichierPDF = null, Stream dataPDF = null)
        {
            if (nomFichierPDF == null && dataPDF == null)
            {
                return;
            }
            // Marks that a temporary file was created from the stream and has to be deleted once
            // the reader exits.
            bool tmp = false;
            bool ok = false;
            // Returns the quoted executable path, or "" when none is found. ok is true only when
            // the reader's print settings were written to the registry without error.
            string exe = DetectFoxitReader(form, ref ok);
            if (ok && exe != "")
            {
                if (nomFichierPDF == null)
                {
                    // The stream is copied to a randomly named .pdf file in the temp folder.
                    // CopyTo starts at the stream's current position, so the caller should rewind
                    // the stream first.
                    nomFichierPDF = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pdf");
                    using (FileStream dest = File.Create(nomFichierPDF))
                    {
                        dataPDF.CopyTo(dest);
                    }
                    tmp = true;
                }
                StringBuilder _args = new StringBuilder();
                if (directPrintToPrinter != null)
                {
                    if (directPrintToPrinter != "")
                    {
                        _args.Append("/t");
                    }
                    else
                    {
                        _args.Append("/p");
                    }
                }
                // The file path is escaped and quoted so paths with spaces reach the reader as a
                // single argument.
                _args.Append(" \"" + FormatString.Escape(nomFichierPDF, false, true, false, false) + "\" ");
                if (directPrintToPrinter != null && directPrintToPrinter != "")
                {
                    _args.Append(" \"");
                    _args.Append(FormatString.Escape(directPrintToPrinter, false, true, false, false));
                    _args.Append("\"");
                }
                // exe is already wrapped in quotes by DetectFoxitReader.
                Process printPdf = Process.Start(exe, _args.ToString());
                if (tmp)
                {
                    // A background thread waits for the reader to exit, then tries to delete the
                    // temporary file up to 10 times with a 1 s pause after each failed try. The
                    // file can stay locked for about 10 s after exit before the thread gives up,
                    // and the UI thread is never blocked.
                    new Thread(new ThreadStart(
                            delegate
                            {
                                printPdf.WaitForExit();
                                int retry = 0;
                                while (File.Exists(nomFichierPDF) && retry < 10)
                                {
                                    retry++;
                                    try
                                    {
                                        File.Delete(nomFichierPDF);
                                    }
                                    catch
                                    {
                                        Thread.Sleep(1000);
                                    }
                                }
                            })).Start();
                }
            }
            else
            {
                // This branch runs when the settings step failed or no executable was found. If an
                // executable exists, the user is offered to start it so it can be updated; if not,
                // the user is offered the download page.
                if (exe != "")
                {
                    // on autorise pas les impression PDF si foxit n'est pas à jour.
                    if (MessageBox.Show(
                        LoadPack.Translate("Vous devez mettre à jour Foxit Reader pour utiliser les impressions PDF.\n Voulez lancer le programme pour effectuer la mise à jour ? (dans Aide > Vérifier les mise à jour)"),
                        "Foxit Reader est requis",
                        MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        Process.Start(exe);
                    }
                }
                else
                {
                    if (MessageBox.Show(
                        LoadPack.Translate("Vous devez installer Foxit Reader pour utiliser les impressions PDF. Voulez le télécharger ?"),
                        "Foxit Reader est requis",
                        MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        Process.Start(@"http://www.foxitsoftware.com/pdf/reader/");
                    }
                }
        }
    }

        /// <summary>
        /// Imprimer la prépa. impression sélectionnée.
        /// </summary>
        private void vButtonImprimer_Click(object sender, EventArgs e)
        {

            // Gestion du multi-select.

            List<string> nos = new List<string>();
            // The selection is read under a lock on the list, which the timer can reload. Only the
            // job numbers are copied out, and the lock is released before any database work
            // starts.
            lock (listeAvecBouton1)
            {
                // S'il y a rien de sélectionné.
                if (!listeAvecBouton1.SelectValide())
                {
                    return;
                }
                foreach (BListViewItem selected in listeAvecBouton1.GetMultiSelect())
                {
                    // GetChampDeReference returns the no_prepaimpression value of each selected
                    // row.
                    nos.Add(listeAvecBouton1.GetChampDeReference(selected).ToString());
                }
            }


            PlancheResult[] pes = null;
            Dictionary<string, ParamsImpression> impressions = new Dictionary<string, ParamsImpression>();
            // Jobs are read again from the database rather than from the list cells, so status and
            // XML are current at print time. The column order 0–6 here matches the reader indexes
            // used below.
            StringBuilder queryPrepas = new StringBuilder("SELECT no_prepaimpression, statut, typeimpression, paramsxml, libelle, nbpages, nbetiquettes ");
            // GenerationIN builds the IN list from the collected numbers.
            queryPrepas.AppendFormat("FROM prepaimpression WHERE no_prepaimpression IN ({0})", RepCommon.StringSQL.GenerationIN(nos));
            // The first delegate gets a context for the read and the log. The second gets the
            // Traitment and does the printing for each job collected by the read.
            SGBDM.Action(this, ctx =>
            {
                ctx.SQLReader(queryPrepas.ToString(), data => {
                    string nop = data.DataReader.GetString(0);
                    // Another user may have printed the job since the list was loaded. Unless the
                    // user has the network right, a Printed row throws here and stops the whole
                    // read.
                    if (data.DataReader.GetInt32(1) == (int)StatutImpression.Printed && !SGBDM.Replicateur.CurrentRights.ContainsAll(
                                       CSTRights.ApplicationsSpecifique.Gestion_Des_SGBD.Edition_Impressions_Preparees.VisualisationLesImpressionsDuReseau)) 
                    {
                        throw new Exception(LoadPack.Translate("La préparation vient d'être imprimée par un autre utilisateur !"));
                    }
                    int nbEtiquettes = data.DataReader.GetInt32(6);
                    int nbpages = data.DataReader.GetInt32(5);
                    TypeImpression type = (TypeImpression)data.DataReader.GetInt32(2);
                    // The fifth argument is pages plus labels and the sixth is pages alone. For
                    // example, 2 pages and 40 labels give 42 and 2.
                    impressions.Add(nop, new ParamsImpression(nop, type, data.DataReader.GetString(3), data.DataReader.GetString(4), nbpages + nbEtiquettes, nbpages, "", ""));
                });
                // The print action is logged for all jobs read, before any printing is attempted.
                ManagePrepaImpression.Log(ctx.ProgressTraitment, TypeAction.Impression, impressions.Values, SGBDM.ListeConnexions.BaseSchema);
            }, delegate (Traitment traitment)
            {
                // Jobs are handled one after another. An exception for one job stops the remaining
                // jobs.
                foreach (KeyValuePair<string, ParamsImpression> kvp in impressions)
                {
                    if (kvp.Value.XmlParams == null)
                    {
                        throw new Exception(LoadPack.Translate("Travail d'impression introuvable !"));
                    }
                    // Only label jobs can be printed. Any other type throws NotSupportedException
                    // with the type's description.
                    switch (kvp.Value.typeImpression)
                    {
                        case TypeImpression.Etiquettes:
       
        // A null result means the XML could not be loaded as a TravailImpressionPreparee.
        TravailImpressionPreparee monJob = SerializableXml<TravailImpressionPreparee>.LoadFromXML(kvp.Value.XmlParams);

                            if (monJob == null)
                            {
                                // XML whose root is the older TravailImpressionPlanche is refused
                                // with a message. Any other failure is loaded again through
                                // LoadFromXMLWithError.
                                if (kvp.Value.XmlParams.StartsWith("<?xml version=\"1.0\" encoding=\"utf-16\"?><TravailImpressionPlanche"))
                                {
                                    throw new Exception(LoadPack.Translate("Les travaux d'impression générés avec une ancienne version ne sont plus supportés par cette version de Polaris."));
                                }
                                else
                                {
                                    monJob = SerializableXml<TravailImpressionPreparee>.LoadFromXMLWithError(kvp.Value.XmlParams);
                                }


                            }

                            // When the port option is on, labels go to a port-driven printer
                            // through the shared edition window. Otherwise sheets are built and
                            // printed on this machine.
                            if (ParamIDirect.OptionIDirect.EltronBon)
                            {
                                //ETQ sur ELTRON si activé dans les options Poste/IDirect
                                TOptionPort port = ParamIDirect.OptionIDirect.PortEltron;
                                string libelle = "Defaut";
                                if (Parametre.CurrentUser.Params.GetBool("ParamsIEltronListe"))
                                {
                                    SelectionImprimantes sel = new SelectionImprimantes();
                                    // Runs after the selection dialog closes. OK takes the chosen
                                    // port and its label; any other result clears the port.
                                    sel.ApresParentReactive += (s, e2) =>
                                    {
                                        if (sel.DialogResult == DialogResult.OK)
                                        {
                                            port = sel.Port;
                                            libelle = sel.Libelle;
                                        }
                                        else
                                        {
                                            port = null;
                                        }
                                    };
                                    sel.ShowDialog(FindForm());
                                    sel.Dispose();
                                }
                                // A null port (a cancelled dialog) leaves the whole completion
                                // delegate, so the remaining jobs are not printed either.
                                if (port == null)
                                {
                                    return;
                                }
                                // A port of type Aucun means no printer port is set up, which is
                                // treated as an error.
                                if (port.TypeDePort == TypeDePort.Aucun)
                                {
                                    throw new Exception(LoadPack.Translate("Aucun port d'imprimante paramétré"));
                                }




                                //on marque comme imprimé
                                SGBDM.Action(
                                    this,
                                    (ContexteFrontEnd c) => c.SendToReplicateur(
                                        new InstructionUpdate("prepaimpression",
                                            new Field[] { new Field("statut", (int)StatutImpression.Printed), new Field("dateimpression", DateTime.Now) }, kvp.Key), RepPriorities.High, JobTypes.ImpressionsPreparees),
                                    delegate (Traitment tt)
                                    {
                                        // Paramtrage impression direct.
                                        TypeEditionEtq edition = new TypeEditionEtq();
                                        // The edition is set up to print directly, with the
                                        // arguments, movement type, line numbers and label taken
                                        // from the stored job.
                                        edition.Direct = true;
                                        edition.modePrepa = false;
                                        edition.args = monJob.ParamsEtiqEdit;

                                        // Détail pour affichage liste.
                                        edition.typeBon = monJob.TypeMvt;
                                        edition._NoBons = null;
                                        edition._tmpNoBons = null;
                                        // The line numbers are copied to an array, so the edition
                                        // does not share the job's list.
                                        edition._NoLigneBons = monJob.NoLigBons.ToArray();
                                        edition._XMLFilter = "";
                                        edition._UsedEtq = new[] { monJob.No_Etiquette };
                                        edition.port = port;
                                        edition.pes = null;      // sinon null exception à la liste des travaux impression
                                        // Combines the shared counter with the printer label, for
                                        // example "[3] Impression d'étiquettes [Defaut]" when no
                                        // printer was chosen from the list.
                                        edition.Name = "[" + (Impression++) + "] Impression d'étiquettes" + (ParamIDirect.OptionIDirect.EltronBon ? " [" + libelle + "]" : "");
                                        edition.Etat = "En attente ...";

                                        // Ajoute à la liste.
                                        lock (ListEdition.mutex)
                                        {
                                            // All forms share a single edition window, created and
                                            // shown the first time and brought to the front later.
                                            // The mutex stops two threads from creating it twice.
                                            if (ListEdition.FormEdition == null)
                                            {
                                                ListEdition.FormEdition = new ListEdition();
                                                ListEdition.FormEdition.Show();
                                            }
                                            else
                                            {
                                                ListEdition.FormEdition.Activate();
                                            }
                                            ListEdition.FormEdition.AddTypeEditionEtq(edition);
                                        }
                                    });
                                // Maj liste.
                                listeAvecBouton1.GeneListe();
                            }
                            else
                            {
                                // IMPRESSION CLASSIQUE DES ETQ
                                // l'impression des étiquettes se fait en arriere plan, le temps de génération peut etre important suivant le context (recup Qte dispo stock par exemple)
                                // aussi préférable de produire cette impression sur le poste courant plutot qu'au travers le réplicateur

                                //on marque comme imprimé
                                SGBDM.Action(
                                    this,
                                    delegate (ContexteFrontEnd c)
                                    {
                                        // Sheets are built here before the status is sent. If
                                        // building throws, the job stays unprinted in the
                                        // database.
                                        pes = PlancheGenerator.CreatePlanchesForMvt(c, monJob.TypeMvt, null, monJob.NoLigBons, null, monJob.ParamsEtiqEdit);

                                        c.SendToReplicateur(
                                            new InstructionUpdate("prepaimpression",
                                                new Field[] { new Field("statut", (int)StatutImpression.Printed), new Field("dateimpression", DateTime.Now) }, kvp.Key), RepPriorities.High, JobTypes.ImpressionsPreparees);

                                        // Each sheet is built and sent straight to the printer
                                        // under the same progress.
                                        foreach (PlancheResult pe in pes)
                                        {
                                            //lancement de l'impression en direct
                                            VReporter.BuildAndPrint(c.ProgressTraitment, pe.PlancheEtiquette, LoadPack.CurrentCulture);
                                        }
                                    }, delegate (Traitment tt)
                                    {
                                        // Maj liste.
                                        listeAvecBouton1.GeneListe();
                                    });
                            }
                            break;
                        // Any type other than Etiquettes falls through to this error.
                        default:
                            throw new NotSupportedException(LoadPack.StringFormat("L'impression des {0} n'est pas supportée !", EnumDescription.ReturnDescription(kvp.Value.typeImpression)));
                    }
                }
            });
        }

        /// <summary>
        /// The button's template carries the mode set by the selection handler. Delete puts the
        /// selected rows in quarantine; any other template takes them out.
        /// </summary>
        private void vButtonDelete_Click(object sender, EventArgs e)
        {
            if (vButtonDelete.ButtonTemplate == VButtonTemplateType.Delete)
            {
                DeleteRestore(true);
            }
            else
            {
                DeleteRestore(false);
            }

        }

        /// <summary>
        /// The target state is Quarantaine when quarantining, or Aucune when restoring.
        /// </summary>
        private void DeleteRestore(bool setInQuarantine)
        {
            TypeQuarantaine quarantaine = TypeQuarantaine.Aucune;

            if (setInQuarantine)
            {
                quarantaine = TypeQuarantaine.Quarantaine;
            }

            Instructions instsQuarantaine = new Instructions();

            // Confirmation is asked only before quarantining, with the number of selected rows.
            // Restoring goes ahead without a prompt.
            List<BListViewItem> selectItems = listeAvecBouton1.GetMultiSelect();
            if (setInQuarantine && MessageBox.Show(LoadPack.StringFormat("Vous avez demandé à placer {0} préparation(s) d'impression en quarantaine. Souhaitez-vous continuer ?", selectItems.Count),
                LoadPack.Translate("Mise en quarantaine de préparation d'impression"),
                MessageBoxButtons.OKCancel) == DialogResult.Cancel)
            {
                return;
            }

            foreach (BListViewItem item in selectItems)
            {
                // Reads the quarantine flag from slot Columns.Count + 1, filled by the extra
                // p.quarantaine column.
                TypeQuarantaine prepaQuarantaine = (TypeQuarantaine)Convert.ToInt32(item.data[listeAvecBouton1.Columns.Count + 1].donnee);
                // && binds tighter than ||, so an instruction is made only for rows not already in
                // the target state. Quarantining 3 rows where 1 is already quarantined sends 2
                // instructions.
                if (setInQuarantine && prepaQuarantaine == TypeQuarantaine.Aucune || !setInQuarantine && prepaQuarantaine == TypeQuarantaine.Quarantaine)
                {
                    instsQuarantaine.Add(new InstructionQuarantaine("prepaimpression", Convert.ToString(listeAvecBouton1.GetChampDeReference(item)), quarantaine));
                }
            }

            // The instruction set is sent in the background. An answer other than
            // ReplicationQueueReceived throws into the completion handler.
            Traitment t = new Traitment();

            t.TraitmentProc += delegate (
            Traitment Source,
            ProgressStats Stats)
            {
                RepMessage _results = SGBDM.SendToReplicateur(Source, instsQuarantaine);

                if (_results.AnswerCode != RepClient.Answers.ReplicationQueueReceived)
                {
                    throw new RepException(_results);
                }
            };

            // Unlike reprinting, the list reloads whether or not an error occurred.
            t.TraitmentComplete += delegate (
            Traitment Source, // Sender
            Exception Error, // Error
            ref bool ExceptionHandled // Exception handled
            )
            {
                listeAvecBouton1.GeneListe();
            };
            t.BeginExecute(this);
        }

        private void vButtonClose_Click(object sender, EventArgs e)
        {
            Close();
        }
        #region Methodes

        /// <summary>
		/// Détecte si une version Foxit Reader est installé localement. Si oui, cette methode retourne le nom de l'éxecutable.
		/// </summary>
		/// <returns>Le chemin de l'exécutable (vide si rien n'est trouvé).</returns>
		private static string DetectFoxitReader(Control refCtrl, ref bool ok)
        {
            // les paramètres d"impression sont dans les registre, trouver le nom du lecteur PDF utilisé
            // dans le format HKEY_LOCAL_MACHINE\\SOFTWARE\\Foxit Software\\
            RegistryKey computerRegistry = Registry.LocalMachine.OpenSubKey("SOFTWARE");
            // The vendor key is looked up first under HKLM\SOFTWARE and then under Wow6432Node,
            // where 32-bit programs register on 64-bit Windows. If both are missing, foxitReader
            // stays null and the later lookups throw into their own catches.
            RegistryKey foxitReader = computerRegistry.OpenSubKey("Foxit Software");
            if (foxitReader == null)
            {
                foxitReader = computerRegistry.OpenSubKey("Wow6432Node")?.OpenSubKey("Foxit Software");
            }
            string exe = "";
            try
            {
                try
                {
                    // First source: SetupPath under the update subkey, plus a trailing backslash.
                    // A missing subkey throws and is ignored, which leaves exe empty.
                    exe = foxitReader.OpenSubKey("Foxit Update").OpenSubKey("Foxit Reader").OpenSubKey("ShellExtensions").GetValue("SetupPath", "").ToString() + "\\";
                }
                catch
                {

                }


                try
                {
                    // Writes print settings for each listed version found under HKCU, creating the
                    // printer subkey when it is missing. ok becomes true only if this whole block
                    // runs without error. A missing HKCU vendor key throws, which logs a warning
                    // and leaves ok false.
                    RegistryKey currentUser = Registry.CurrentUser.OpenSubKey("SOFTWARE").OpenSubKey("Foxit Software");
                    string[] versions = new string[] { "5.0", "6.0", "7.0" };
                    foreach (string version in versions)
                    {
                        RegistryKey foxitSettings = currentUser.OpenSubKey("Foxit Reader " + version, true);
                        if (foxitSettings != null)
                        {
                            RegistryKey printSettings = foxitSettings.OpenSubKey("printer", true);
                            if (printSettings == null)
                            {
                                printSettings = foxitSettings.CreateSubKey("printer");
                            }
                            // All four settings are written as string (REG_SZ) values.
                            printSettings.SetValue("ZoomMode", "0", RegistryValueKind.String);
                            printSettings.SetValue("LayoutScale", "1.000000", RegistryValueKind.String);
                            printSettings.SetValue("AutoCenter", "0", RegistryValueKind.String);
                            printSettings.SetValue("AutoRotate", "0", RegistryValueKind.String);

                            printSettings.Close();
                            foxitSettings.Close();
                        }
                    }
                    ok = true;
                }
                catch (Exception ex)
                {
                    ULog.AppLog.Warning(ex, "impossible de définir les paramètres d'impression de Foxit Reader");
                }
                // Second source: InstallPath under the HKLM reader key, used only if the first
                // source found nothing.
                if (exe == "")
                {
                    try
                    {
                        exe = foxitReader.OpenSubKey("Foxit Reader").GetValue("InstallPath", "").ToString();
                    }
                    catch
                    {
                        exe = "";
                    }
                }
                // Last resort: each logical drive is scanned, trying "Program Files (x86)" before
                // "Program Files" and stopping at the first folder found.
                if (exe == "")
                {
                    string[] letters = System.Environment.GetLogicalDrives();
                    foreach (string letter in letters)
                    {
                        if (Directory.Exists(letter + "\\Program Files (x86)\\Foxit Software\\Foxit Reader\\"))
                        {
                            exe = letter + "\\Program Files (x86)\\Foxit Software\\Foxit Reader\\";
                            break;
                        }
                        else if (Directory.Exists(letter + "\\Program Files\\Foxit Software\\Foxit Reader\\"))
                        {
                            exe = letter + "\\Program Files\\Foxit Software\\Foxit Reader\\";
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                exe = "";
            }

            // The spaced file name is checked in the found folder first, then the unspaced one.
            // The result is wrapped in quotes for Process.Start, or is "" when neither file
            // exists.
            string destination = exe;
            exe = Path.Combine(exe, @"Foxit Reader.exe");
            if (!File.Exists(exe))
            {
                exe = Path.Combine(exe, destination, @"FoxitReader.exe");
                if (!File.Exists(exe))
                {
                    exe = "";
                }
                else
                {
                    exe = "\"" + exe + "\"";
                }

            }
            else
            {
                exe = "\"" + exe + "\"";
            }
            return exe;
        }
        #endregion


        #region selection multiple
        /// <summary>
        /// pour ne pas autoriser la ré-impression d'une prépa impression déjà indiqué comme marqué comme imprimé (statut = 0 )
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listeAvecBouton1_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Runs only with a valid selection. It first updates the print button, then sets the
            // delete button's mode from the quarantine flag of the focused row alone, so a mixed
            // selection follows that one row.
            if (listeAvecBouton1.SelectValide())
            {
                // bouton impression ok En cas de selection multiple
                CheckPrepasSelect();
                // on check la class quarantaine du premier élément
                if (Convert.ToInt32(listeAvecBouton1.Items[listeAvecBouton1.Selected].data[listeAvecBouton1.Columns.Count + 1].donnee) == (int)TypeQuarantaine.Quarantaine)
                {
                    // The template is changed only when it differs from the wanted one.
                    if (vButtonDelete.ButtonTemplate != VButtonTemplateType.Restore_History)
                    {
                        vButtonDelete.ButtonTemplate = VButtonTemplateType.Restore_History;
                    }
                }
                else if (vButtonDelete.ButtonTemplate != VButtonTemplateType.Delete)
                {
                    vButtonDelete.ButtonTemplate = VButtonTemplateType.Delete;
                }
            }
        }

        /// <summary>
        /// Defini l'etat actif ou non du bouton imprimer en fonction des élements selectionnés
        /// </summary>
        private void CheckPrepasSelect()
        {
            // Applies only to users without the network right. The print button is disabled when
            // nothing is selected, or when any selected row has status code text "0", and enabled
            // otherwise.
            if (!_Rights)
            {
                if (listeAvecBouton1.SelectValide())
                {
                    // Iterates over a copy of the selection so that changes to it during the loop
                    // do not affect the iteration.
                    foreach (BListViewItem item in new List<BListViewItem>(listeAvecBouton1.GetMultiSelect()))
                    {
                        if ((((object[])item.data[bColStatut.Index].donnee)[0]).ToString() == "0")
                        {
                            vButtonImprimer.Enabled = false;
                            return;
                        }
                    }
                    vButtonImprimer.Enabled = true;
                    return;
                }
                vButtonImprimer.Enabled = false;
            }
        }

        /// <summary>
        /// Both multi-select events recheck the print button, so it keeps up with checkbox
        /// selection as well as the focused row.
        /// </summary>
        private void listeAvecBouton1_EvMultiSelectChange(object sender, EventArgs e)
        {
            this.CheckPrepasSelect();
        }

        private void listeAvecBouton1_EvMultiSelectCheckChange(object sender, EventArgs e)
        {
            this.CheckPrepasSelect();
        }
        #endregion
    }
}
