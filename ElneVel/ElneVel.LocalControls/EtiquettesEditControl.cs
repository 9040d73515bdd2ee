/*
 * Collects label-printing options for a set of movement vouchers and queues a print job for them.
 * The host calls Init with the voucher type, voucher and line numbers, a filter and the parent
 * form. Those fields are read later in two places: the restrict checkbox loads the matching label
 * list in a background Traitment, and PrintEtq snapshots them into a TypeEditionEtq. The four
 * buttons call PrintEtq either directly or after an EtqPrintOptions dialog, in normal or
 * preparation mode. CoherenceUI enables each input only while its checkbox is checked, and the
 * preview/direct choice is stored per user and restored on Load.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ExtractionWindow;

using ImpressionDirect;
using LienSGBDM;
using AvForm;
using norteRo.Metier.Mouvement;
using AvTextBox;
using Filters;
using Port;

using TemplateObjet;
using DesignProgress;
using EditionsSpec.Etiquettes;
using Parametre;
using Parametrage.PortUI;
using LoadResources;
using ImpressionDirect.PlanchesEtiquettes;
using VegaControl;

namespace ElneVel.LocalControls
{
	/// <summary>
	/// Description résumée de EtiquettesEditControl.
	/// </summary>
	public class EtiquettesEditControl : VUserControl
	{
		private string _XMLFilter = null;
		private string[] _NoBons = null;
		/// <summary>
		/// Only passed through to the queued job; nothing else in this control reads it.
		/// </summary>
		private string[] _tmpNoBons = null;
		private string[] _NoLigneBons = null;
		/// <summary>
		/// Cache of label numbers used by the current selection; null means not yet loaded, and
		/// Init resets it to null.
		/// </summary>
		private string[] _UsedEtq = null;
		private System.Windows.Forms.Form _FormParent = null;
		/// <summary>
		/// Type des bons à éditer
		/// </summary>
		private MetierMvt.TypeRealMvt _TypeBon = MetierMvt.TypeRealMvt.mouvEntree;
		/// <summary>
		/// Static, so job numbering continues across every instance of this control.
		/// </summary>
		static int Impression = 0;

		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private VPanel vPanelBonsFormatList;
		private FrontEndFilterComponent frontEndFilterComponent1;
		private VPanel vPanel3;
		private VLabel vLabel4;
		private VNumericUpDown vNumericUpDownQty;
		private AvRechFile avRechFileTypeEtiToPrint;
		private VCheckBox vCheckBoxOverrideEtqFormat;
		private VCheckBox vCheckBoxRestrictToEtq;
		private AvRechFile avRechFileEtqOverride;
		private VButton vButtonRegl;
		private VButton vButton4;
		private VButton vButton3;
		private VButton vButton2;
		private VButton vButton1;
		private VRadioButton vRadiovitrine;
		private VCheckBox vCheckBoxQty;
		private VRadioButton vRadioButtonStock;
		private VRadioButton vRadioDirecte;

		/// <summary>
		/// Raised by PrintEtq after validation and port selection, just before the job is built;
		/// never raised when PrintEtq returns early.
		/// </summary>
		public event ThreadStart BeforeEdit;

		public EtiquettesEditControl()
		{
			// Cet appel est requis par le concepteur Windows Form.
			InitializeComponent();

			// Rights checks and filter setup run only at runtime.
			if (Parametre.Params.DesignMode == false)
			{
				frontEndFilterComponent1.AddImpossibleExtraction(new string[] { "TypeRealMvt" });
				// Without TraitementEtiquettes the two edit buttons are hidden; without
				// AutoriserPreparationEtiquettes the two prepare buttons are hidden.
				if (!LienSGBDM.SGBDM.Replicateur.CurrentRights.ContainsAll(IOLicence.CSTRights.TraitementEtiquettes))
				{
					vButton1.Visible = false;
					vButton3.Visible = false;
				}
				if (!LienSGBDM.SGBDM.Replicateur.CurrentRights.ContainsAll(IOLicence.CSTRights.AutoriserPreparationEtiquettes))
				{
					vButton2.Visible = false;
					vButton4.Visible = false;
                }
				// Aligns the enabled state with the designer's initial checkbox values.
				CoherenceUI();
			}
		}

		/// <summary>
		/// Vérification avant lancement des états.
		/// </summary>
		private void Checks()
		{
			// Shows a hotspot on the first empty chooser whose checkbox is checked, override
			// before restrict, and returns; at most one hotspot is shown.
			if (vCheckBoxOverrideEtqFormat.Checked) 
			{
				if (avRechFileEtqOverride.Choix == null || avRechFileEtqOverride.Choix == "")
				{
					new AvForm.VCtrlHotSpot(avRechFileEtqOverride, (int)RepMetier.RessourceHotSpot.HOTSPOT_EDITION_ETIQUETTE);
					return;
				}
			}
			if (vCheckBoxRestrictToEtq.Checked)
			{
				if (avRechFileTypeEtiToPrint.Choix == null || avRechFileTypeEtiToPrint.Choix == "") 
				{
					new AvForm.VCtrlHotSpot(avRechFileTypeEtiToPrint, (int)RepMetier.RessourceHotSpot.HOTSPOT_EDITION_ETIQUETTE);
					return;
				}
			}
		}

		/// <summary>
		/// Initialisation du controleur avec le filtre de la fenêtre principale
		/// </summary>
		public void Init(MetierMvt.TypeRealMvt typeBon, System.Windows.Forms.Form FormParent, string[] noBons = null, string[] noLigneBons = null, string filter = null, String[] notmpBons = null)
		{
			this._TypeBon = typeBon;
			this._NoBons = noBons;
			this._NoLigneBons = noLigneBons;
			this._XMLFilter = filter;
			this._FormParent = FormParent;
			// Clearing the cache makes the next restrict toggle reload the labels for the new
			// selection.
			this._UsedEtq = null;
			this._tmpNoBons = notmpBons;
		}

		/// <summary>
		/// Cohérence des IHM en fonction de sélections
		/// </summary>
		private void CoherenceUI()
		{
			// ResumeLayout sits in finally so layout resumes even if a setter throws.
			this.SuspendLayout();
			try
			{
				vLabel4.Enabled = vCheckBoxQty.Checked;
				vNumericUpDownQty.Enabled = vCheckBoxQty.Checked;
				avRechFileTypeEtiToPrint.Enabled = vCheckBoxRestrictToEtq.Checked;
				avRechFileEtqOverride.Enabled = vCheckBoxOverrideEtqFormat.Checked;
			}
			finally
			{
				this.ResumeLayout();
			}
		}

        private void vCheckBoxQty_CheckedChanged(System.Object sender, System.EventArgs e)
        {
			CoherenceUI();
		}

		private void vCheckBoxRestrictToEtq_CheckedChanged(object sender, EventArgs e)
		{
			// Only the first toggle after Init queries the database; later toggles reuse the
			// cached array.
			if(_UsedEtq == null)
			{
				// Local copy so the background delegate uses the type in force at click time.
				MetierMvt.TypeRealMvt TypeBon = this._TypeBon;

				Traitment traitment = new Traitment();
				traitment.OnDo( ( Traitment src, ProgressStats stats ) =>
				{
					ParamsEtiqEdit paramEtqEd = new ParamsEtiqEdit(Parametre.CurrentUser.Params);
					this._UsedEtq = PlancheGenerator.ObtainEtiquetteForMvt(new ContexteFrontEnd( src ), TypeBon, _NoBons, _NoLigneBons, _XMLFilter, paramEtqEd);
				} )
				.OnEnd( ( Traitment Source, Exception Error, ref bool ExceptionHandled ) => 
				{
					// On error no SQL condition is set and _UsedEtq stays null, so the next toggle
					// retries the load.
					if(Error == null)
					{
						// With no used labels the chooser offers every product label; otherwise an
						// IN clause built by GenerationIN limits it to the used numbers.
						if(_UsedEtq.Length == 0)
							avRechFileTypeEtiToPrint.SetSQLAddCondition("AND TypeEtiquette = '" + Convert.ToInt32(RepCommon.TypeEtiquette.Produit).ToString() + "'");
						else
						{
							avRechFileTypeEtiToPrint.SetSQLAddCondition("AND TypeEtiquette = '" + Convert.ToInt32(RepCommon.TypeEtiquette.Produit).ToString() + "'" +
								" AND no_etiquette IN (" + RepCommon.StringSQL.GenerationIN(_UsedEtq) + ")");
						}
						CoherenceUI();
					}
				});
				// Returns before the query ends, so the chooser is only filtered and re-enabled
				// from OnEnd.
				traitment.BeginExecute(_FormParent);
			}
			else
				CoherenceUI();
		}

        private void vCheckBoxOverrideEtqFormat_CheckedChanged(System.Object sender, System.EventArgs e)
        {
			CoherenceUI();
		}

		private void vButton1_Click(object sender, EventArgs e)
		{
			PrintEtq();
		}

		private void PrintEtq(bool modePrepa = false, ParamsEtiqEdit args = null)
		{
			TOptionPort currentPort;
			string currentlibelle;

			// Both choosers are checked before aborting, so each invalid one gets its own
			// feedback.
			bool abort = false;
			if (vCheckBoxRestrictToEtq.Checked)
				if (!avRechFileTypeEtiToPrint.CheckMustExist())
					abort = true;

			if (vCheckBoxOverrideEtqFormat.Checked)
				if (!avRechFileEtqOverride.CheckMustExist())
					abort = true;

			if (abort)
				return;



            // Defaults to the configured Eltron port labelled "Defaut"; only a normal-mode Eltron
            // run may replace it, through the selection dialog when the user parameter
            // ParamsIEltronListe is true.
            currentPort = ParamIDirect.OptionIDirect.PortEltron;
			currentlibelle = "Defaut";
			if(!modePrepa)
			{
				if(ParamIDirect.OptionIDirect.EltronBon)
				{
					if(Parametre.CurrentUser.Params.GetBool("ParamsIEltronListe"))
					{
						SelectionImprimantes FormSelPort = new SelectionImprimantes();
						FormSelPort.ApresParentReactive += new EventHandler((s, e2) =>
							{
								if(FormSelPort.DialogResult == DialogResult.OK)
								{
									currentPort = FormSelPort.Port;
									currentlibelle = FormSelPort.Libelle;
								}
							});
						FormSelPort.ShowDialog((FindForm() as VForm));
						FormSelPort.Dispose();
					}
					// This port check applies only outside preparation mode with EltronBon set.
					if(currentPort.TypeDePort == TypeDePort.Aucun)
					{
						MessageBox.Show(this._FormParent, LoadPack.Translate("Aucun port d'imprimante de paramétré"), LoadPack.Translate("Erreur de paramétrage"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}
				}
			}

			if(this.BeforeEdit != null)
				BeforeEdit();

			// Dialog-supplied args are kept, but the four fields below are always overwritten from
			// this control's state.
			if(args == null)
				args = new ParamsEtiqEdit(Parametre.CurrentUser.Params);
			
			args.RestrictToEtqNo = vCheckBoxRestrictToEtq.Checked ? avRechFileTypeEtiToPrint.Choix : null;
            args.PrintToEtqNo = vCheckBoxOverrideEtqFormat.Checked ? avRechFileEtqOverride.Choix : null;
			// The numeric box is bounded 1 to 100000, so ForcedQty is either null or a string in
			// that range.
			args.ForcedQty = vCheckBoxQty.Checked ? vNumericUpDownQty.ValueInt.ToString() : null;
			args.Vitrine = vRadiovitrine.Checked;
			MetierMvt.TypeRealMvt _TypeBonLoc = _TypeBon;
			(_FormParent as VForm).CloseIntegratedToolbox();

			TypeEditionEtq te = new TypeEditionEtq();

			te.Direct = vRadioDirecte.Checked;

			te.modePrepa = modePrepa;
			te.args = args;
			te.typeBon = _TypeBonLoc;
			te._NoBons = this._NoBons;
			te._tmpNoBons = this._tmpNoBons;
			te._NoLigneBons = this._NoLigneBons;
			te._XMLFilter = this._XMLFilter;
			te._UsedEtq = this._UsedEtq;
			te.port = currentPort;
			te.pes = null;

			// The counter rises once per queued job, e.g. with Impression at 0 and EltronBon set
			// this gives "[0] Impression d'étiquettes [Defaut]".
			if(modePrepa)
				te.Name = "["+(Impression++).ToString()+"] Impression d'une préparation" + (ParamIDirect.OptionIDirect.EltronBon ? " [" + currentlibelle + "]" : "");
			else
				te.Name = "["+(Impression++).ToString()+"] Impression d'étiquettes" + (ParamIDirect.OptionIDirect.EltronBon? " [" + currentlibelle + "]" : "");
			te.Etat = "En attente ...";

			// The lock keeps creating the shared window and adding the job atomic with respect to
			// other code locking ListEdition.mutex.
			lock (ListEdition.mutex)
			{
				if (ListEdition.FormEdition == null)
				{
					ListEdition.FormEdition = new ListEdition();
					ListEdition.FormEdition.Show();
				}
				else
					ListEdition.FormEdition.Activate();
					
				ListEdition.FormEdition.AddTypeEditionEtq(te);
			}
			CloseToolbox();
		}

		private void vButtonRegl_Click(object sender, EventArgs e)
		{
			
			// TmpMode false edits the saved defaults rather than one-run options.
			new EtqPrintOptions() { TmpMode = false }.ShowOwned(_FormParent);
		}

		private void vButton3_Click(object sender, EventArgs e)
		{
			// TmpMode true gives options for this run only; on OK the job is printed with the
			// dialog's params and the toolbox is closed.
			EtqPrintOptions printOpt = new EtqPrintOptions();
			printOpt.TmpMode = true;
			printOpt.ApresParentReactive += new EventHandler((snd, e2) =>
			{
                if (printOpt.DialogResult == DialogResult.OK)
                {
                    PrintEtq(false, printOpt.Params);
                    (_FormParent as VForm).CloseIntegratedToolbox();
                }
			});
			printOpt.ShowOwned(_FormParent);
		}

		private void vButton2_Click(object sender, EventArgs e)
		{
			PrintEtq(true);
		}

		private void vButton4_Click(object sender, EventArgs e)
		{
			// Same as the edit variant, with PrepaMode set, and PrintEtq called in preparation
			// mode.
			EtqPrintOptions printOpt = new EtqPrintOptions();
			printOpt.TmpMode = true;
			printOpt.PrepaMode = true;
			printOpt.ApresParentReactive += new EventHandler((snd, e2) =>
			{
				if (printOpt.DialogResult == DialogResult.OK)
				{
					(_FormParent as VForm).CloseIntegratedToolbox();
					PrintEtq(true, printOpt.Params);
				}
			});
			printOpt.ShowOwned(_FormParent);
        }
		private void vRadioButtonStock_Click(object sender, EventArgs e)
		{
			// Stores "0" for preview, while the direct button stores "1" under the same key and
			// section.
			Parametre.CurrentUser.ConfortParams.SetParam("{72865774-5254-4D81-A4B4-3EA9DE4F6CE8}", "edite", "0");
		}

		private void vRadioDirecte_Click(object sender, EventArgs e)
		{
			Parametre.CurrentUser.ConfortParams.SetParam("{72865774-5254-4D81-A4B4-3EA9DE4F6CE8}", "edite", "1");
		}

		private void EtiquettesEditControl_Load(object sender, EventArgs e)
		{
			// Only "1" switches to direct printing; any other value leaves the designer default,
			// preview, checked.
			if ((string)Parametre.CurrentUser.ConfortParams.GetParam("{72865774-5254-4D81-A4B4-3EA9DE4F6CE8}", "edite", "0") == "1")
				vRadioDirecte.Checked = true; 
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container before the base control.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Code généré par le Concepteur de composants
		/// <summary>
		/// Both label choosers start disabled, the quantity box allows 1 to 100000 with 1 as
		/// default, and preview is checked.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.vPanelBonsFormatList = new VegaControl.VPanel();
			this.vButton4 = new VegaControl.VButton();
			this.vButton3 = new VegaControl.VButton();
			this.vButton2 = new VegaControl.VButton();
			this.vButton1 = new VegaControl.VButton();
			this.frontEndFilterComponent1 = new ExtractionWindow.FrontEndFilterComponent(this.components);
			this.vPanel3 = new VegaControl.VPanel();
			this.vRadioDirecte = new VegaControl.VRadioButton();
			this.vRadiovitrine = new VegaControl.VRadioButton();
			this.vCheckBoxQty = new VegaControl.VCheckBox();
			this.vRadioButtonStock = new VegaControl.VRadioButton();
			this.vButtonRegl = new VegaControl.VButton();
			this.avRechFileEtqOverride = new AvTextBox.AvRechFile();
			this.avRechFileTypeEtiToPrint = new AvTextBox.AvRechFile();
			this.vCheckBoxOverrideEtqFormat = new VegaControl.VCheckBox();
			this.vCheckBoxRestrictToEtq = new VegaControl.VCheckBox();
			this.vLabel4 = new VegaControl.VLabel();
			this.vNumericUpDownQty = new VegaControl.VNumericUpDown();
			this.vPanelBonsFormatList.SuspendLayout();
			this.vPanel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// vPanelBonsFormatList
			// 
			this.vPanelBonsFormatList.Controls.Add(this.vButton4);
			this.vPanelBonsFormatList.Controls.Add(this.vButton3);
			this.vPanelBonsFormatList.Controls.Add(this.vButton2);
			this.vPanelBonsFormatList.Controls.Add(this.vButton1);
			this.vPanelBonsFormatList.Dock = System.Windows.Forms.DockStyle.Top;
			this.vPanelBonsFormatList.Location = new System.Drawing.Point(0, 335);
			this.vPanelBonsFormatList.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.vPanelBonsFormatList.Name = "vPanelBonsFormatList";
			this.vPanelBonsFormatList.Size = new System.Drawing.Size(347, 208);
			this.vPanelBonsFormatList.TabIndex = 1;
			// 
			// vButton4
			// 
			this.vButton4.Dock = System.Windows.Forms.DockStyle.Top;
			this.vButton4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.vButton4.IconSize = 32;
			this.vButton4.ImageFromIconPack = null;
			this.vButton4.Location = new System.Drawing.Point(0, 147);
			this.vButton4.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.vButton4.MultiLineLabel = true;
			this.vButton4.Name = "vButton4";
			this.vButton4.Size = new System.Drawing.Size(347, 49);
			this.vButton4.TabIndex = 11;
			this.vButton4.Text = "&Préparer avec d'autres options";
			this.vButton4.UseVisualStyleBackColor = true;
			this.vButton4.Click += new System.EventHandler(this.vButton4_Click);
			// 
			// vButton3
			// 
			this.vButton3.Dock = System.Windows.Forms.DockStyle.Top;
			this.vButton3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.vButton3.IconSize = 32;
			this.vButton3.ImageFromIconPack = null;
			this.vButton3.Location = new System.Drawing.Point(0, 98);
			this.vButton3.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.vButton3.MultiLineLabel = true;
			this.vButton3.Name = "vButton3";
			this.vButton3.Size = new System.Drawing.Size(347, 49);
			this.vButton3.TabIndex = 10;
			this.vButton3.Text = "&Editer avec d'autres options";
			this.vButton3.UseVisualStyleBackColor = true;
			this.vButton3.Click += new System.EventHandler(this.vButton3_Click);
			// 
			// vButton2
			// 
			this.vButton2.Dock = System.Windows.Forms.DockStyle.Top;
			this.vButton2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.vButton2.IconSize = 32;
			this.vButton2.ImageFromIconPack = null;
			this.vButton2.Location = new System.Drawing.Point(0, 49);
			this.vButton2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.vButton2.MultiLineLabel = true;
			this.vButton2.Name = "vButton2";
			this.vButton2.Size = new System.Drawing.Size(347, 49);
			this.vButton2.TabIndex = 9;
			this.vButton2.Text = "&Préparer les étiquettes";
			this.vButton2.UseVisualStyleBackColor = true;
			this.vButton2.Click += new System.EventHandler(this.vButton2_Click);
			// 
			// vButton1
			// 
			this.vButton1.Dock = System.Windows.Forms.DockStyle.Top;
			this.vButton1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.vButton1.IconSize = 32;
			this.vButton1.ImageFromIconPack = null;
			this.vButton1.Location = new System.Drawing.Point(0, 0);
			this.vButton1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.vButton1.MultiLineLabel = true;
			this.vButton1.Name = "vButton1";
			this.vButton1.Size = new System.Drawing.Size(347, 49);
			this.vButton1.TabIndex = 8;
			this.vButton1.Text = "&Editer les étiquettes";
			this.vButton1.UseVisualStyleBackColor = true;
			this.vButton1.Click += new System.EventHandler(this.vButton1_Click);
			// 
			// frontEndFilterComponent1
			// 
			this.frontEndFilterComponent1.IncludeQuarantineDatas = default(Filters.Extractor.Filters.QuarantineState);
			this.frontEndFilterComponent1.Name_OwnedFilter = "";
			this.frontEndFilterComponent1.No_OwnedFilter = "";
			this.frontEndFilterComponent1.XMLFilter = "";
			// 
			// vPanel3
			// 
			this.vPanel3.Controls.Add(this.vRadioDirecte);
			this.vPanel3.Controls.Add(this.vRadiovitrine);
			this.vPanel3.Controls.Add(this.vCheckBoxQty);
			this.vPanel3.Controls.Add(this.vRadioButtonStock);
			this.vPanel3.Controls.Add(this.vButtonRegl);
			this.vPanel3.Controls.Add(this.avRechFileEtqOverride);
			this.vPanel3.Controls.Add(this.avRechFileTypeEtiToPrint);
			this.vPanel3.Controls.Add(this.vCheckBoxOverrideEtqFormat);
			this.vPanel3.Controls.Add(this.vCheckBoxRestrictToEtq);
			this.vPanel3.Controls.Add(this.vLabel4);
			this.vPanel3.Controls.Add(this.vNumericUpDownQty);
			this.vPanel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.vPanel3.Location = new System.Drawing.Point(0, 0);
			this.vPanel3.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.vPanel3.Name = "vPanel3";
			this.vPanel3.Size = new System.Drawing.Size(347, 335);
			this.vPanel3.TabIndex = 2;
			// 
			// vRadioDirecte
			// 
			this.vRadioDirecte.AutoSize = true;
			this.vRadioDirecte.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.vRadioDirecte.Location = new System.Drawing.Point(153, 166);
			this.vRadioDirecte.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.vRadioDirecte.Name = "vRadioDirecte";
			this.vRadioDirecte.Size = new System.Drawing.Size(141, 21);
			this.vRadioDirecte.TabIndex = 11;
			this.vRadioDirecte.Text = "Impression directe";
			this.vRadioDirecte.UseVisualStyleBackColor = true;
			this.vRadioDirecte.Click += new System.EventHandler(this.vRadioDirecte_Click);
			// 
			// vRadiovitrine
			// 
			this.vRadiovitrine.AutoSize = true;
			this.vRadiovitrine.Location = new System.Drawing.Point(11, 256);
			this.vRadiovitrine.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.vRadiovitrine.Name = "vRadiovitrine";
			this.vRadiovitrine.Size = new System.Drawing.Size(115, 20);
			this.vRadiovitrine.TabIndex = 10;
			this.vRadiovitrine.Text = "Etiquette vitrine";
			this.vRadiovitrine.UseVisualStyleBackColor = true;
			// 
			// vCheckBoxQty
			// 
			this.vCheckBoxQty.AutoSize = true;
			this.vCheckBoxQty.Location = new System.Drawing.Point(11, 194);
			this.vCheckBoxQty.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.vCheckBoxQty.Name = "vCheckBoxQty";
			this.vCheckBoxQty.Size = new System.Drawing.Size(210, 20);
			this.vCheckBoxQty.TabIndex = 9;
			this.vCheckBoxQty.Text = "Forcer la quantité d'étiquette à :";
			this.vCheckBoxQty.UseVisualStyleBackColor = true;
			this.vCheckBoxQty.CheckedChanged += new System.EventHandler(this.vCheckBoxQty_CheckedChanged);
			// 
			// vRadioButtonStock
			// 
			this.vRadioButtonStock.AutoSize = true;
			this.vRadioButtonStock.Checked = true;
			this.vRadioButtonStock.Location = new System.Drawing.Point(11, 166);
			this.vRadioButtonStock.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.vRadioButtonStock.Name = "vRadioButtonStock";
			this.vRadioButtonStock.Size = new System.Drawing.Size(120, 20);
			this.vRadioButtonStock.TabIndex = 8;
			this.vRadioButtonStock.TabStop = true;
			this.vRadioButtonStock.Text = "Prévisualisation";
			this.vRadioButtonStock.UseVisualStyleBackColor = true;
			this.vRadioButtonStock.Click += new System.EventHandler(this.vRadioButtonStock_Click);
			// 
			// vButtonRegl
			// 
			this.vButtonRegl.IconSize = 32;
			this.vButtonRegl.ImageFromIconPack = null;
			this.vButtonRegl.Location = new System.Drawing.Point(0, 284);
			this.vButtonRegl.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.vButtonRegl.MultiLineLabel = true;
			this.vButtonRegl.Name = "vButtonRegl";
			this.vButtonRegl.Size = new System.Drawing.Size(347, 34);
			this.vButtonRegl.TabIndex = 7;
			this.vButtonRegl.Text = "Réglages par défaut des éditions d'étiquettes";
			this.vButtonRegl.UseVisualStyleBackColor = true;
			this.vButtonRegl.Click += new System.EventHandler(this.vButtonRegl_Click);
			// 
			// avRechFileEtqOverride
			// 
			this.avRechFileEtqOverride.BackColor = System.Drawing.SystemColors.Control;
			this.avRechFileEtqOverride.Enabled = false;
			this.avRechFileEtqOverride.FormSize = new System.Drawing.Size(0, 0);
			this.avRechFileEtqOverride.IgnoreRef = "";
			this.avRechFileEtqOverride.Location = new System.Drawing.Point(56, 133);
			this.avRechFileEtqOverride.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.avRechFileEtqOverride.MaxLength = 32767;
			this.avRechFileEtqOverride.Name = "avRechFileEtqOverride";
			this.avRechFileEtqOverride.Size = new System.Drawing.Size(271, 23);
			this.avRechFileEtqOverride.TabIndex = 6;
			this.avRechFileEtqOverride.TableToUse = AvTextBox.AvRechFile.table.RC_ETIQUETTE;
			// 
			// avRechFileTypeEtiToPrint
			// 
			this.avRechFileTypeEtiToPrint.BackColor = System.Drawing.SystemColors.Control;
			this.avRechFileTypeEtiToPrint.Enabled = false;
			this.avRechFileTypeEtiToPrint.FormSize = new System.Drawing.Size(0, 0);
			this.avRechFileTypeEtiToPrint.IgnoreRef = "";
			this.avRechFileTypeEtiToPrint.Location = new System.Drawing.Point(56, 55);
			this.avRechFileTypeEtiToPrint.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.avRechFileTypeEtiToPrint.MaxLength = 32767;
			this.avRechFileTypeEtiToPrint.Name = "avRechFileTypeEtiToPrint";
			this.avRechFileTypeEtiToPrint.Size = new System.Drawing.Size(271, 23);
			this.avRechFileTypeEtiToPrint.TabIndex = 5;
			this.avRechFileTypeEtiToPrint.TableToUse = AvTextBox.AvRechFile.table.RC_ETIQUETTE;
			// 
			// vCheckBoxOverrideEtqFormat
			// 
			this.vCheckBoxOverrideEtqFormat.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.vCheckBoxOverrideEtqFormat.ImageFromIconPack = null;
			this.vCheckBoxOverrideEtqFormat.Location = new System.Drawing.Point(11, 90);
			this.vCheckBoxOverrideEtqFormat.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.vCheckBoxOverrideEtqFormat.Name = "vCheckBoxOverrideEtqFormat";
			this.vCheckBoxOverrideEtqFormat.Size = new System.Drawing.Size(312, 38);
			this.vCheckBoxOverrideEtqFormat.TabIndex = 4;
			this.vCheckBoxOverrideEtqFormat.Text = "Editer les modèles avec le format d'étiquettes dans le format suivant :";
			this.vCheckBoxOverrideEtqFormat.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.vCheckBoxOverrideEtqFormat.UseVisualStyleBackColor = false;
			this.vCheckBoxOverrideEtqFormat.CheckedChanged += new System.EventHandler(this.vCheckBoxOverrideEtqFormat_CheckedChanged);
			// 
			// vCheckBoxRestrictToEtq
			// 
			this.vCheckBoxRestrictToEtq.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.vCheckBoxRestrictToEtq.ImageFromIconPack = null;
			this.vCheckBoxRestrictToEtq.Location = new System.Drawing.Point(11, 11);
			this.vCheckBoxRestrictToEtq.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.vCheckBoxRestrictToEtq.Name = "vCheckBoxRestrictToEtq";
			this.vCheckBoxRestrictToEtq.Size = new System.Drawing.Size(312, 41);
			this.vCheckBoxRestrictToEtq.TabIndex = 3;
			this.vCheckBoxRestrictToEtq.Text = "N'éditer que les modèles dont le format d'étiquette original est :";
			this.vCheckBoxRestrictToEtq.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.vCheckBoxRestrictToEtq.UseVisualStyleBackColor = false;
			this.vCheckBoxRestrictToEtq.CheckedChanged += new System.EventHandler(this.vCheckBoxRestrictToEtq_CheckedChanged);
			// 
			// vLabel4
			// 
			this.vLabel4.BackColor = System.Drawing.SystemColors.Control;
			this.vLabel4.ForeColor = System.Drawing.SystemColors.WindowText;
			this.vLabel4.Location = new System.Drawing.Point(149, 223);
			this.vLabel4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.vLabel4.Name = "vLabel4";
			this.vLabel4.Size = new System.Drawing.Size(99, 20);
			this.vLabel4.TabIndex = 2;
			this.vLabel4.Text = "exemplaires";
			// 
			// vNumericUpDownQty
			// 
			this.vNumericUpDownQty.BackColor = System.Drawing.SystemColors.Window;
			this.vNumericUpDownQty.ForeColor = System.Drawing.SystemColors.WindowText;
			this.vNumericUpDownQty.Location = new System.Drawing.Point(56, 223);
			this.vNumericUpDownQty.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.vNumericUpDownQty.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.vNumericUpDownQty.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.vNumericUpDownQty.Name = "vNumericUpDownQty";
			this.vNumericUpDownQty.Size = new System.Drawing.Size(85, 26);
			this.vNumericUpDownQty.TabIndex = 1;
			this.vNumericUpDownQty.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			// 
			// EtiquettesEditControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.vPanelBonsFormatList);
			this.Controls.Add(this.vPanel3);
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Name = "EtiquettesEditControl";
			this.Size = new System.Drawing.Size(347, 551);
			this.Load += new System.EventHandler(this.EtiquettesEditControl_Load);
			this.vPanelBonsFormatList.ResumeLayout(false);
			this.vPanel3.ResumeLayout(false);
			this.vPanel3.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
