/*
 * Lets the user print labels for one article. Init stores the form that owns the background jobs
 * and dialogs, and ChangeToModele stores the article number and, in a background job, looks up the
 * label format of the article's model, falling back to the user's default and preselecting it in
 * the format picker. The print button either sends the article to an Eltron printer port when that
 * option is on, or builds a label sheet from the chosen format and quantity and opens a report
 * preview.
 */
using System;
using DesignProgress;
using RepGestionBase;
using System.Windows.Forms;
using System.Collections.Generic;
using Port;
using EditionsSpec.Etiquettes;
using logger;
using VReport;
using LoadResources;
using AvForm;
using AvTextBox;
using VegaControl;
using ImpressionDirect;

namespace FicheStock.Etiquette
{
	partial class EditEtiquette : VUserControl
	{
		public EditEtiquette()
		{
			InitializeComponent();

			// The heading changes to match the Eltron branch taken in vButtonPrint_Click.
			if (ImpressionDirect.ParamIDirect.OptionIDirect.EltronBon)
				this.vLabel4.Text = LoadResources.LoadPack.Translate("Les étiquettes seront imprimées sur Eltron");
		}

		Form _ParentForm;

		public void Init( Form Form )
			{
			_ParentForm = Form;

			}

		/// <summary>
		/// _No_Article stays empty until ChangeToModele sets it; no_etiquette_default holds the
		/// model's label number or the user's default.
		/// </summary>
		string _No_Article = "";
        string no_etiquette_default;

		public void ChangeToModele( string NoArticle )
			{
			_No_Article = NoArticle;

			new Traitment().OnDo(( Traitment src, TemplateObjet.ProgressStats stats ) =>
				{
				// Single quotes are doubled to escape them in the literal, and null becomes an
				// empty string. The LEFT JOINs still return a row with a null number when the
				// article has no model; if several rows come back, the last one read wins.
				new RepGestionSQL.SQLDirectReader(LienSGBDM.SGBDM.ListeConnexions,
				String.Format(@"SELECT m.no_etiquette FROM article AS a LEFT JOIN critmod AS c ON (c.no_critmod = a.no_critmod) LEFT JOIN modele AS m ON (m.no_modele = c.no_modele) WHERE a.no_article = '{0}'", (_No_Article ?? "").Replace("'", "''"))).OnData((RepGestionSQL.SQLDirectReader reader, RepGestionSQL.SQLReaderResult result) =>
					{
					while (result.DataReader.Read())
						{
						reader.CancelCheck();

						no_etiquette_default = result.DataReader.IsDBNull(0) ? null : result.DataReader.GetString(0);
						}
					}).Execute(src);

				}).OnEnd(ChangeToModele_TraitmentComplete).BeginExecute(_ParentForm);

			}

		private void vButtonPrint_Click( object sender, EventArgs e )
			{
			// Only one edition window may be open at a time.
			if (ElneVel.LocalControls.ListEdition.FormEdition != null)
				{
				MessageBox.Show(_ParentForm, LoadPack.Translate("Veuillez attendre la fermeture de la fenêtre d'édition en cours avant de lancer une nouvelle impression."), LoadPack.Translate("Erreur d'impression"),
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
				}

			if (ImpressionDirect.ParamIDirect.OptionIDirect.EltronBon)
				{
				TOptionPort port = ImpressionDirect.ParamIDirect.OptionIDirect.PortEltron;

				// With this user parameter set, a printer dialog chooses the port, and printing
				// runs after it closes only on OK with a real port.
				if (Parametre.CurrentUser.Params.GetBool("ParamsIEltronListe"))
					{
					Parametrage.PortUI.SelectionImprimantes form = new Parametrage.PortUI.SelectionImprimantes();

					form.ApresParentReactive += ( s, e2 ) =>
					{
					if (form.DialogResult == DialogResult.OK)
						{
						port = form.Port;

						if (port.TypeDePort != TypeDePort.Aucun)
							{
							var option = new OptionBons();

							option.Ligne = new List<string>(new string[] { _No_Article });
							option.Mode = OptionBons.Modes.Article;
							// The designer limits the value to 1 through 10000.
							option.Qte = (int)vNumericUpDown1.ValueInt;
                            option.No_Etiquette = no_etiquette_default;
                            // Both the model default and the picker's choice are passed, so the
                            // printer side receives both.
                            option.PrintToEtqNo = avRechFileEtq.Choix; 

							LienSGBDM.SGBDM.Action(_ParentForm, c => port.PrintEtiquetteBon(c, option));
							}

						}

					};

					form.ShowDialog((ThemeForm)this.FindForm());

					return;
					}
				else
					{
					// With no port configured, a warning is shown and nothing is printed.
					if (port.TypeDePort == TypeDePort.Aucun)
						{
						MessageBox.Show(_ParentForm, LoadPack.Translate("Aucun port d'imprimante Eltron n'a été paramétré"), LoadPack.Translate("Erreur de paramétrage"),
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}

					if (port.TypeDePort != TypeDePort.Aucun)
						{
						var option = new OptionBons();

						option.Ligne = new List<string>(new string[] { _No_Article });
						option.Mode = OptionBons.Modes.Article;
						option.Qte = (int)vNumericUpDown1.ValueInt;
                        option.No_Etiquette = no_etiquette_default;
                        option.PrintToEtqNo = avRechFileEtq.Choix; 

						LienSGBDM.SGBDM.Action(_ParentForm, c => port.PrintEtiquetteBon(c, option));


						return;
						}
					}


				}
			else
				{
				string noEtq = this.avRechFileEtq.Choix;

				// Outside Eltron mode a format must be chosen; otherwise an error is logged and
				// nothing is built.
				if (noEtq == null || noEtq == "")
					{
					ULog.AppLog.Error(new UEG_Exception(UErr._Format_Etiquette_Obligatoire));
					return;
					}

				string nbEtq = vNumericUpDown1.ValueInt.ToString();

				ConfigurationPlanche cfg = new ConfigurationPlanche();

				PlancheEtiquettes pe = null;

				// pe is assigned in the background job and used in OnEnd only when that job ended
				// without error.
				new Traitment().OnDo(( Traitment src, TemplateObjet.ProgressStats stats ) =>
					{
					VReport.Etiquette.Etiquettes etq = PlancheEtiquettes.LoadEtiquetteFormat(src, LienSGBDM.SGBDM.ListeConnexions, noEtq, false);

					cfg.ConstructPlancheArticle(src, Parametre.CurrentUser.Params, LienSGBDM.SGBDM.ListeConnexions, etq.Normal, new string[] { _No_Article }, null, nbEtq, null);

					pe = new PlancheEtiquettes(new LienSGBDM.ContexteFrontEnd(src), cfg);

					}).OnEnd(( Traitment Source, Exception Error, ref bool ExceptionHandled ) =>
						{
						// The parent is cast to VForm here, so this path needs Init to have
						// received a VForm.
						if (Error == null)
							{
							((VForm)_ParentForm).CloseIntegratedToolbox(null);

							LienSGBDM.Impressions.VReporter.BuildAndPreview(_ParentForm as VForm, pe, LoadPack.CurrentCulture);
							}

						}).BeginExecute(_ParentForm);
				}
			}


		private void ChangeToModele_TraitmentComplete( Traitment Source, Exception Error, ref bool ExceptionHandled )
			{
			if (Error == null)
				{
				// GetInt64 turns a missing or zero setting into "0", which the next test treats as
				// no default. Example: the model gives null and the setting is 42, so the picker
				// shows "42".
				string noEtqDefaut = Parametre.CurrentUser.Params.GetInt64("ParamsEtDefaut").ToString();

				if (no_etiquette_default == null && noEtqDefaut != null && noEtqDefaut != "" && noEtqDefaut != "0")
					{
					no_etiquette_default = noEtqDefaut;
					}

				// Set even when null, which clears the picker.
				avRechFileEtq.Choix = no_etiquette_default;	
				}
		
			}
		}
	}
