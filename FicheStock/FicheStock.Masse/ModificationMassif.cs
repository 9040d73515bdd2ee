/*
 * Drives a bulk-edit form that applies the same field values to every model and model criterion
 * matched by a user filter. The user ticks the fields to change, picks values, and may add
 * configurable property panels; the OK handler checks the input, copies every choice into one
 * object array, and starts a background treatment. That treatment reads the matching model numbers
 * and criterion numbers, builds one update per row, and sends the updates to the replicator in
 * batches. The size-grid change is a separate step: its button must load a model first, and that
 * model is stored in _MetierModele for the treatment to use.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AvForm;
using AvSaisie;
using AvTextBox;
using DesignProgress;
using ExtractionWindow;
using FicheStock.Modele;
using Filters;
using Filters.Extractor.Filters;
using Listes;
using LoadResources;
using LienSGBDM;
using LienSGBDM.UIs;
using logger;
using Parametre;
using PlugIns;
using RepClient;
using RepCommon;
using RepGestionBase;
using RepGestionBase.Replication;
using RepGestionSQL;
using RepMetier;
using TemplateObjet;
using TemplateObjet.API;
using VegaControl;
using VegaControl.Templates;
using norteRo.Metier.Mouvement;

namespace FicheStock.Masse
{
	internal partial class ModificationMassif : VForm
	{
		/// <summary>
		/// Error marker shown on the filter button when no filter is set; it is kept so the next
		/// validation or closing the form can close it.
		/// </summary>
		private VCtrlHotSpot _VCtrlHotSpot;

		/// <summary>
		/// Model loaded by the size-grid button once the user confirms a new grid; null until then
		/// and reset whenever a new filter is selected.
		/// </summary>
		private MetierModele _MetierModele;

		public ModificationMassif()
		{
			// _Check runs before any box is ticked, so every picker starts disabled and only the
			// ticking of its checkbox enables it.
			InitializeComponent();
			vLabel1.Text = LoadPack.Translate("Attention :\nLes modifications demandées pour la liste de modèles ne seront prises en compte que dans le respect des contraintes de Polaris.\n1 - Un modèle est unique par sous-famille, marque et catégories de 1 à 4.\n2 - Un critère est unique par modèle et niveaux de 1 à 4.\n3 - Une marque ne peut être remplacée que par une autre marque d'un même fournisseur.");
			_Check();
			// This FROM clause, with the aliases c and m, is the same join that the treatment and
			// the size-grid button add before the filter's WHERE text, so the filter's SQL must
			// use those aliases.
			frontEndFilterComponent1.FilterQuery("FROM critmod AS c LEFT JOIN modele AS m ON (m.no_modele = c.no_modele)");
			EvPlugIn += ModificationMassif_EvPlugIn;
			// Adds one property panel for each model property from 1 to 60 whose user setting is
			// not -1; panels are built with usemodele true, and the treatment writes them to the
			// modele table.
			for (byte no = 1; no <= 60; no++)
			{
				if (Parametre.CurrentUser.Params.GetInt32("ParamsModUsePropriete" + no) != -1)
				{
					PanelFlowPropriete panelFlowPropriete = new PanelFlowPropriete(usemodele: true, no);
					listProprieter.Add(panelFlowPropriete);
					vFlowLayoutPanel1.Controls.Add(panelFlowPropriete);
					// Width leaves 25 pixels of margin inside the flow panel, and the right anchor
					// makes the panel grow and shrink with the form.
					panelFlowPropriete.Width = vFlowLayoutPanel1.Width - 25;
					panelFlowPropriete.Height = 33;
					panelFlowPropriete.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				}
			}
			// Same as above for criterion properties 1 to 40; these panels are built with
			// usemodele false and are written to critmod rows.
			for (byte no = 1; no <= 40; no++)
			{
				if (Parametre.CurrentUser.Params.GetInt32("ParamsCritUsePropriete" + no) != -1)
				{
					PanelFlowPropriete panelFlowPropriete = new PanelFlowPropriete(usemodele: false, no);
					listProprieter.Add(panelFlowPropriete);
					vFlowLayoutPanel1.Controls.Add(panelFlowPropriete);
					panelFlowPropriete.Width = vFlowLayoutPanel1.Width - 25;
					panelFlowPropriete.Height = 33;
					panelFlowPropriete.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				}
			}
		}

		/// <summary>
		/// ParamPlug is an object array: item 0 gives the kind of parameter, and only when it is
		/// Filtre does item 1 become the filter component. Any other kind leaves the filter button
		/// unchanged.
		/// </summary>
		private void ModificationMassif_EvPlugIn(object sender, EventArgs e)
		{
			if (ParamPlug != null)
			{
				object[] parametres = (object[])ParamPlug;
				if ((PluginSelectList.TypeParam)parametres[0] != PluginSelectList.TypeParam.Filtre)
				{
					return;
				}
				filtreBouton1.FilterComponent = (FilterComponent)parametres[1];
			}
		}

		/// <summary>
		/// Designer mode returns before the base update, so the panels and labels stay as designed.
		/// </summary>
		public override void UpdateIU(UserConfort UserConfort)
		{
			if (Parametre.Params.DesignMode)
			{
				return;
			}
			base.UpdateIU(UserConfort);
			// A category, level, season, collection or sub-family panel is hidden when its user
			// setting is -1 and shown for any other value.
			_AffichageSaisie(CurrentUser.Params.LocalComportement.UCategorie1, vPanelCat1);
			_AffichageSaisie(CurrentUser.Params.LocalComportement.UCategorie2, vPanelCat2);
			_AffichageSaisie(CurrentUser.Params.LocalComportement.UCategorie3, vPanelCat3);
			_AffichageSaisie(CurrentUser.Params.LocalComportement.UCategorie4, vPanelCat4);
			_AffichageSaisie(CurrentUser.Params.LocalComportement.UNiveau1, vPanelN1);
			_AffichageSaisie(CurrentUser.Params.LocalComportement.UNiveau2, vPanelN2);
			_AffichageSaisie(CurrentUser.Params.LocalComportement.UNiveau3, vPanelN3);
			_AffichageSaisie(CurrentUser.Params.LocalComportement.UNiveau4, vPanelN4);
			_AffichageSaisie(CurrentUser.Params.LocalComportement.USaison, vPanelSaison);
			_AffichageSaisie(CurrentUser.Params.LocalComportement.UCollection, vPanelCollection);
			_AffichageSaisie(CurrentUser.Params.LocalComportement.USous_Famille, vPanelRFS);
			// The checkbox captions come from the user's own names for categories and levels.
			vCheckCat1.Text = FormatString.Style(CurrentUser.Params.LocalComportement.Categorie1);
			vCheckCat2.Text = FormatString.Style(CurrentUser.Params.LocalComportement.Categorie2);
			vCheckCat3.Text = FormatString.Style(CurrentUser.Params.LocalComportement.Categorie3);
			vCheckCat4.Text = FormatString.Style(CurrentUser.Params.LocalComportement.Categorie4);
			vCheckN1.Text = FormatString.Style(CurrentUser.Params.LocalComportement.Niveau1);
			vCheckN2.Text = FormatString.Style(CurrentUser.Params.LocalComportement.Niveau2);
			vCheckN3.Text = FormatString.Style(CurrentUser.Params.LocalComportement.Niveau3);
			vCheckN4.Text = FormatString.Style(CurrentUser.Params.LocalComportement.Niveau4);
		}

		/// <summary>
		/// Only the value -1 hides the control; 0 or any other index shows it.
		/// </summary>
		private void _AffichageSaisie(int Index, Control Control)
		{
			if (Index == -1)
			{
				Control.Visible = false;
			}
			else
			{
				Control.Visible = true;
			}
		}

		private void vAnnuler_Click(object sender, EventArgs e)
		{
			base.FindForm().Close();
		}

		/// <summary>
		/// Each category, level and sub-family field has two boxes: the first means change this
		/// field, and the second, enabled only when the first is ticked, sends a fixed value in
		/// place of the picker choice, so the picker is enabled only when the first box is ticked
		/// and the second is not.
		/// </summary>
		private void _Check()
		{
			avRechCat1.Enabled = vCheckCat1.Checked && !vCheckCat12.Checked;
			avRechCat2.Enabled = vCheckCat2.Checked && !vCheckCat22.Checked;
			avRechCat3.Enabled = vCheckCat3.Checked && !vCheckCat32.Checked;
			avRechCat4.Enabled = vCheckCat4.Checked && !vCheckCat42.Checked;
			avRechN1.Enabled = vCheckN1.Checked && !vCheckN12.Checked;
			avRechN2.Enabled = vCheckN2.Checked && !vCheckN22.Checked;
			avRechN3.Enabled = vCheckN3.Checked && !vCheckN32.Checked;
			avRechN4.Enabled = vCheckN4.Checked && !vCheckN42.Checked;
			avRechRFS.Enabled = vCheckRFS.Checked && !vCheckRFS2.Checked;
			vCheckCat12.Enabled = vCheckCat1.Checked;
			vCheckCat22.Enabled = vCheckCat2.Checked;
			vCheckCat32.Enabled = vCheckCat3.Checked;
			vCheckCat42.Enabled = vCheckCat4.Checked;
			vCheckN12.Enabled = vCheckN1.Checked;
			vCheckN22.Enabled = vCheckN2.Checked;
			vCheckN32.Enabled = vCheckN3.Checked;
			vCheckN42.Enabled = vCheckN4.Checked;
			vCheckRFS2.Enabled = vCheckRFS.Checked;
			avRechCollection.Enabled = vCheckCollection.Checked;
			avRechEtiquette.Enabled = vCheckEtiquette.Checked;
			// The size-grid picker is never enabled here; its value is set only by
			// vBChangeGT_Click, whose button the grid checkbox enables.
			avRechGrilleTaille.Enabled = false;
			vBChangeGT.Enabled = vCheckGrilletaille.Checked;
			avRechMarque.Enabled = vCheckMarques.Checked;
			avRechSaison.Enabled = vCheckSaison.Checked;
			avRechFileTaxe.Enabled = vCheckTaxe.Checked;
			avRechPays.Enabled = vCheckPays.Checked;
			vTextDouane.Enabled = vCheckDouane.Checked;
			vTextZoneC.Enabled = vCheckZoneC.Checked;
			vTextZoneM.Enabled = vCheckZoneM.Checked;
			vTextGarantielegale.Enabled = vCheckGarantielegale.Checked;
			vTextGarantiedure.Enabled = vCheckGarantiedure.Checked;
			vPoids.Enabled = vCheckPoid.Checked;
		}

		private void vCheckCollection_CheckedChanged(object sender, EventArgs e)
		{
			_Check();
		}

		/// <summary>
		/// Returns true when the input is rejected, so vOk_Click stops on true. Every check runs
		/// even after one fails, so CheckMustExist with true runs for each ticked picker.
		/// </summary>
		private bool ValideSaisie()
		{
			// Closes the marker left by the previous validation before new ones can be shown.
			if (_VCtrlHotSpot != null)
			{
				_VCtrlHotSpot.Close();
			}
			_VCtrlHotSpot = null;
			bool result = false;
			// A field whose second box is ticked skips the existence check, because its picker
			// choice is not used.
			if (vCheckCat1.Checked && !vCheckCat12.Checked && !avRechCat1.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckCat2.Checked && !vCheckCat22.Checked && !avRechCat2.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckCat3.Checked && !vCheckCat32.Checked && !avRechCat3.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckCat4.Checked && !vCheckCat42.Checked && !avRechCat4.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckN1.Checked && !vCheckN12.Checked && !avRechN1.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckN2.Checked && !vCheckN22.Checked && !avRechN2.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckN3.Checked && !vCheckN32.Checked && !avRechN3.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckN4.Checked && !vCheckN42.Checked && !avRechN4.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckCollection.Checked && !avRechCollection.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckEtiquette.Checked && !avRechEtiquette.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckGrilletaille.Checked && !avRechGrilleTaille.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckMarques.Checked && !avRechMarque.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckRFS.Checked && !vCheckRFS2.Checked && !avRechRFS.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckSaison.Checked && !avRechSaison.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckTaxe.Checked && !avRechFileTaxe.CheckMustExist(true))
			{
				result = true;
			}
			if (vCheckPays.Checked && !avRechPays.CheckMustExist(true))
			{
				result = true;
			}
			bool aucuneCoche = false;
			// True when none of the field checkboxes is ticked; together with the property loop
			// below it rejects a form that would change nothing.
			if (!(vCheckCat1.Checked | vCheckCat2.Checked | vCheckCat3.Checked | vCheckCat4.Checked | vCheckN1.Checked | vCheckN2.Checked | vCheckN3.Checked | vCheckN4.Checked | vCheckCollection.Checked | vCheckEtiquette.Checked | vCheckGrilletaille.Checked | vCheckMarques.Checked | vCheckMarques.Checked | vCheckRFS.Checked | vCheckSaison.Checked | vCheckTaxe.Checked | vCheckPays.Checked | vCheckZoneC.Checked | vCheckZoneM.Checked | vCheckDouane.Checked | vCheckPoid.Checked | vCheckGarantiedure.Checked | vCheckGarantielegale.Checked))
			{
				aucuneCoche = true;
			}
			bool proprieteActive = false;
			// A property panel counts as active here whether it writes to models or to criteria.
			foreach (PanelFlowPropriete propriete in listProprieter)
			{
				if (propriete.actif)
				{
					proprieteActive = true;
				}
			}
			if (aucuneCoche && !proprieteActive)
			{
				result = true;
			}
			// A filter is mandatory: without one the marker is attached to the filter button and
			// the input is rejected.
			if (!filtreBouton1.IsFiltre)
			{
				_VCtrlHotSpot = new VCtrlHotSpot(filtreBouton1, UErr._Saisie_Obligatoire);
				result = true;
			}
			return result;
		}

		private void vOk_Click(object sender, EventArgs e)
		{
			if (ValideSaisie())
			{
				return;
			}
			// If any field has both boxes ticked, the user must confirm with Yes; the default
			// button is No, so pressing Enter cancels.
			if (((vCheckCat1.Checked && vCheckCat12.Checked) || (vCheckCat2.Checked && vCheckCat22.Checked) || (vCheckCat3.Checked && vCheckCat32.Checked) || (vCheckCat4.Checked && vCheckCat42.Checked) || (vCheckN1.Checked && vCheckN12.Checked) || (vCheckN2.Checked && vCheckN22.Checked) || (vCheckN3.Checked && vCheckN32.Checked) || (vCheckN4.Checked && vCheckN42.Checked) || (vCheckRFS.Checked && vCheckRFS2.Checked)) && MessageBox.Show(base.FindForm(), LoadPack.Translate("Une information va être redéfinie à sa valeur par défaut.\nVoulez-vous continuer ?"), LoadPack.Translate("Attention"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.No)
			{
				return;
			}
			// One interactive progress step is declared now; the treatment renames it and resets
			// its range before saving.
			Traitment traitment = new Traitment();
			traitment.Stats.AddStep(new ProgressStep(LoadPack.Translate("Modification des modèles"), LoadPack.Translate("Traitement des données"), _InteractifStep: true));
			traitment.TraitmentProc += enregistrement_TraitmentProc;
			traitment.TraitmentComplete += enregistrement_TraitmentComplete;
			// Control values are read here, on the UI thread, into locals so the background
			// treatment works from this copy and not from the controls.
			bool checkCat1 = vCheckCat1.Checked;
			// When the second box is ticked the string "16384" is sent in place of the picker's
			// choice; the same rule applies to each category, level and sub-family below.
			string choixCat1 = (vCheckCat12.Checked ? "16384" : avRechCat1.Choix);
			bool checkCat2 = vCheckCat2.Checked;
			string choixCat2 = (vCheckCat22.Checked ? "16384" : avRechCat2.Choix);
			bool checkCat3 = vCheckCat3.Checked;
			string choixCat3 = (vCheckCat32.Checked ? "16384" : avRechCat3.Choix);
			bool checkCat4 = vCheckCat4.Checked;
			string choixCat4 = (vCheckCat42.Checked ? "16384" : avRechCat4.Choix);
			bool checkN1 = vCheckN1.Checked;
			string choixN1 = (vCheckN12.Checked ? "16384" : avRechN1.Choix);
			bool checkN2 = vCheckN2.Checked;
			string choixN2 = (vCheckN22.Checked ? "16384" : avRechN2.Choix);
			bool checkN3 = vCheckN3.Checked;
			string choixN3 = (vCheckN32.Checked ? "16384" : avRechN3.Choix);
			bool checkN4 = vCheckN4.Checked;
			string choixN4 = (vCheckN42.Checked ? "16384" : avRechN4.Choix);
			bool checkCollection = vCheckCollection.Checked;
			string choixCollection = avRechCollection.Choix;
			bool checkEtiquette = vCheckEtiquette.Checked;
			string choixEtiquette = avRechEtiquette.Choix;
			bool checkGrilleTaille = vCheckGrilletaille.Checked;
			string choixGrilleTaille = avRechGrilleTaille.Choix;
			bool checkMarque = vCheckMarques.Checked;
			string choixMarque = avRechMarque.Choix;
			bool checkRFS = vCheckRFS.Checked;
			string choixRFS = (vCheckRFS2.Checked ? "16384" : avRechRFS.Choix);
			bool checkSaison = vCheckSaison.Checked;
			string choixSaison = avRechSaison.Choix;
			bool checkTaxe = vCheckTaxe.Checked;
			string choixTaxe = avRechFileTaxe.Choix;
			bool checkPays = vCheckPays.Checked;
			string choixPays = avRechPays.Choix;
			bool checkZoneM = vCheckZoneM.Checked;
			string zoneM = vTextZoneM.Text;
			bool checkZoneC = vCheckZoneC.Checked;
			string zoneC = vTextZoneC.Text;
			bool checkDouane = vCheckDouane.Checked;
			string douane = vTextDouane.Text;
			bool checkPoids = vCheckPoid.Checked;
			decimal poids = vPoids.Value;
			bool checkGarantieLegale = vCheckGarantielegale.Checked;
			string garantieLegale = vTextGarantielegale.Text;
			bool checkGarantieDure = vCheckGarantiedure.Checked;
			string garantieDure = vTextGarantiedure.Text;
			// The filter's SQL is copied as text and later placed after WHERE in the treatment's
			// queries.
			string filtre = filtreBouton1.FilterComponent.SQLFilter;
			// The array holds 45 items: a checkbox state and its value for each of 22 fields, then
			// the filter at index 44. enregistrement_TraitmentProc reads them by index, so the
			// order here and there must stay the same.
			traitment.BeginExecute(FindForm(), new object[]
			{
				checkCat1, choixCat1, checkCat2, choixCat2, checkCat3, choixCat3, checkCat4, choixCat4, checkN1, choixN1,
				checkN2, choixN2, checkN3, choixN3, checkN4, choixN4, checkCollection, choixCollection, checkEtiquette, choixEtiquette,
				checkGrilleTaille, choixGrilleTaille, checkMarque, choixMarque, checkRFS, choixRFS, checkSaison, choixSaison, checkTaxe, choixTaxe,
				checkPays, choixPays, checkZoneM, zoneM, checkZoneC, zoneC, checkDouane, douane, checkPoids, poids,
				checkGarantieLegale, garantieLegale, checkGarantieDure, garantieDure, filtre
			});
		}

		/// <summary>
		/// Only a successful run shows the message, refreshes the caller's list and closes the
		/// form; when Error is set nothing is done and ExceptionHandled is left unchanged.
		/// </summary>
		private void enregistrement_TraitmentComplete(Traitment Source, Exception Error, ref bool ExceptionHandled)
		{
			if (Error == null)
			{
				MessageBox.Show(this, LoadPack.Translate("Traitement terminé"), LoadPack.Translate("Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				if (ParamPlug != null)
				{
					object[] parametres = (object[])ParamPlug;
					// Item 2 of ParamPlug is optional; when it is present it is the list that
					// launched the form, and it is rebuilt so that it shows the new values.
					if (parametres.Length > 2 && parametres[2] != null)
					{
						((ListeAvecBouton)parametres[2]).GeneListe();
					}
				}
				base.FindForm().Close();
			}
		}

		/// <summary>
		/// Runs in two phases and then a save phase. Model fields and model properties become
		/// updates on modele rows, and level, collection, season, criterion zoning and criterion
		/// properties become updates on critmod rows. The saved updates are then sent in batches.
		/// </summary>
		private void enregistrement_TraitmentProc(Traitment Source, ProgressStats Stats)
		{
			lock (this)
			{
				// Each index matches the array built in vOk_Click: even indexes 0 to 42 hold the
				// checkbox states and the next odd index holds the value.
				bool cB_CHECKBOX1_Cat = (bool)((object[])Source.ContextDatas)[0];
				string cB_CHOIX1_Cat = (string)((object[])Source.ContextDatas)[1];
				bool cB_CHECKBOX2_Cat = (bool)((object[])Source.ContextDatas)[2];
				string cB_CHOIX2_Cat = (string)((object[])Source.ContextDatas)[3];
				bool cB_CHECKBOX3_Cat = (bool)((object[])Source.ContextDatas)[4];
				string cB_CHOIX3_Cat = (string)((object[])Source.ContextDatas)[5];
				bool cB_CHECKBOX4_Cat = (bool)((object[])Source.ContextDatas)[6];
				string cB_CHOIX4_Cat = (string)((object[])Source.ContextDatas)[7];
				bool cB_CHECKBOX1_Nv = (bool)((object[])Source.ContextDatas)[8];
				string cB_CHOIX1_Nv = (string)((object[])Source.ContextDatas)[9];
				bool cB_CHECKBOX2_Nv = (bool)((object[])Source.ContextDatas)[10];
				string cB_CHOIX2_Nv = (string)((object[])Source.ContextDatas)[11];
				bool cB_CHECKBOX3_Nv = (bool)((object[])Source.ContextDatas)[12];
				string cB_CHOIX3_Nv = (string)((object[])Source.ContextDatas)[13];
				bool cB_CHECKBOX4_Nv = (bool)((object[])Source.ContextDatas)[14];
				string cB_CHOIX4_Nv = (string)((object[])Source.ContextDatas)[15];
				bool cB_CHECKBOX_Collection = (bool)((object[])Source.ContextDatas)[16];
				string cB_CHOIX_Collection = (string)((object[])Source.ContextDatas)[17];
				bool cB_CHECKBOX_Etiquettes = (bool)((object[])Source.ContextDatas)[18];
				string cB_CHOIX_Etiquettes = (string)((object[])Source.ContextDatas)[19];
				bool cB_CHECKBOX_GrilleTaille = (bool)((object[])Source.ContextDatas)[20];
				string cB_CHOIX_GrilleTaille = (string)((object[])Source.ContextDatas)[21];
				bool cB_CHECKBOX_Marques = (bool)((object[])Source.ContextDatas)[22];
				string cB_CHOIX_Marques = (string)((object[])Source.ContextDatas)[23];
				bool cB_CHECKBOX_RFS = (bool)((object[])Source.ContextDatas)[24];
				string cB_CHOIX_RFS = (string)((object[])Source.ContextDatas)[25];
				bool cB_CHECKBOX_Saisons = (bool)((object[])Source.ContextDatas)[26];
				string cB_CHOIX_Saisons = (string)((object[])Source.ContextDatas)[27];
				bool cB_CHECKBOX_Taxes = (bool)((object[])Source.ContextDatas)[28];
				string cB_CHOIX_Taxes = (string)((object[])Source.ContextDatas)[29];
				bool cB_CHECKBOX_Pays = (bool)((object[])Source.ContextDatas)[30];
				string cB_CHOIX_Pays = (string)((object[])Source.ContextDatas)[31];
				bool cB_CHECKBOX_ZonageM = (bool)((object[])Source.ContextDatas)[32];
				string tXBOX_ZonageM = (string)((object[])Source.ContextDatas)[33];
				bool cB_CHECKBOX_ZonageC = (bool)((object[])Source.ContextDatas)[34];
				string tXBOX_ZonageC = (string)((object[])Source.ContextDatas)[35];
				bool cB_CHECKBOX_Douanne = (bool)((object[])Source.ContextDatas)[36];
				string tXBOX_Douan = (string)((object[])Source.ContextDatas)[37];
				bool cB_CHECKBOX_Poid = (bool)((object[])Source.ContextDatas)[38];
				decimal nUMERIC_Poid = (decimal)((object[])Source.ContextDatas)[39];
				bool cB_CHECKBOX_Garantielegale = (bool)((object[])Source.ContextDatas)[40];
				string tXBOX_Garantielegale = (string)((object[])Source.ContextDatas)[41];
				bool cB_CHECKBOX_Garantiedure = (bool)((object[])Source.ContextDatas)[42];
				string tXBOX_Garantiedure = (string)((object[])Source.ContextDatas)[43];
				string requete = (string)((object[])Source.ContextDatas)[44];
				bool proprieteActive = false;
				// Only active model properties (isMod) count for the modele phase.
				foreach (PanelFlowPropriete propriete in listProprieter)
				{
					if (propriete.actif && propriete.isMod)
					{
						proprieteActive = true;
					}
				}
				Instructions instructions = new Instructions();
				// The modele phase runs when any model-level box is ticked or a model property is
				// active; level, collection and season changes alone skip it.
				if (cB_CHECKBOX1_Cat || cB_CHECKBOX2_Cat || cB_CHECKBOX3_Cat || cB_CHECKBOX4_Cat || cB_CHECKBOX_Etiquettes || cB_CHECKBOX_GrilleTaille || cB_CHECKBOX_Marques || cB_CHECKBOX_RFS || cB_CHECKBOX_Taxes || cB_CHECKBOX_Pays || cB_CHECKBOX_ZonageM || cB_CHECKBOX_Douanne || cB_CHECKBOX_Poid || cB_CHECKBOX_Garantielegale || cB_CHECKBOX_Garantiedure || proprieteActive)
				{
					// DISTINCT is needed because the join yields one row per criterion, so a model
					// with 3 criteria would otherwise get 3 identical updates.
					SQLDirectReader lecteur = new SQLDirectReader(SGBDM.ListeConnexions, $"SELECT distinct m.no_modele FROM critmod AS c LEFT JOIN modele AS m ON (m.no_modele = c.no_modele) WHERE {requete}");
					lecteur.DatasTraitment += readModele_DatasTraitment;
					lecteur.Execute(Source);
					// readModele_DatasTraitment fills ContextReturnData during Execute, so the
					// list is ready when Execute returns; no matching model gives an empty list
					// and no updates.
					List<string> noModeles = (List<string>)lecteur.ContextReturnData;
					ContexteFrontEnd contexteFrontEnd = new ContexteFrontEnd(Source);
					foreach (string noModele in noModeles)
					{
						// Checked on every row so a cancel request stops the build before any
						// update is sent.
						Source.CancelCheck();
						// Only ticked fields are added, so each update changes just the chosen
						// columns and leaves the rest of the row as it is.
						Fields fields = new Fields();
						if (cB_CHECKBOX1_Cat)
						{
							fields.Add(new Field("no_categorie1", cB_CHOIX1_Cat));
						}
						if (cB_CHECKBOX2_Cat)
						{
							fields.Add(new Field("no_categorie2", cB_CHOIX2_Cat));
						}
						if (cB_CHECKBOX3_Cat)
						{
							fields.Add(new Field("no_categorie3", cB_CHOIX3_Cat));
						}
						if (cB_CHECKBOX4_Cat)
						{
							fields.Add(new Field("no_categorie4", cB_CHOIX4_Cat));
						}
						if (cB_CHECKBOX_Etiquettes)
						{
							fields.Add(new Field("no_etiquette", cB_CHOIX_Etiquettes));
						}
						if (cB_CHECKBOX_GrilleTaille)
						{
							fields.Add(new Field("no_grille_taille", cB_CHOIX_GrilleTaille));
						}
						if (cB_CHECKBOX_Marques)
						{
							fields.Add(new Field("no_marque", cB_CHOIX_Marques));
						}
						if (cB_CHECKBOX_RFS)
						{
							fields.Add(new Field("no_sous_famille", cB_CHOIX_RFS));
						}
						if (cB_CHECKBOX_Taxes)
						{
							fields.Add(new Field("no_groupe_taxe", cB_CHOIX_Taxes));
						}
						if (cB_CHECKBOX_Pays)
						{
							fields.Add(new Field("no_pays", cB_CHOIX_Pays));
						}
						if (cB_CHECKBOX_ZonageM)
						{
							// Model zoning and criterion zoning both use a zonage column, but they
							// are written to different tables: this one to modele and ZonageC to
							// critmod.
							fields.Add(new Field("zonage", tXBOX_ZonageM));
						}
						if (cB_CHECKBOX_Douanne)
						{
							fields.Add(new Field("codedouane", tXBOX_Douan));
						}
						if (cB_CHECKBOX_Poid)
						{
							fields.Add(new Field("poids", nUMERIC_Poid));
						}
						if (cB_CHECKBOX_Garantielegale)
						{
							fields.Add(new Field("garantielegale", tXBOX_Garantielegale));
						}
						if (cB_CHECKBOX_Garantiedure)
						{
							fields.Add(new Field("garantiedure", tXBOX_Garantiedure));
						}
						foreach (PanelFlowPropriete propriete in listProprieter)
						{
							if (propriete.actif && propriete.isMod)
							{
								fields.Add(new Field(propriete.GetChamp(), propriete.GetValue()));
							}
						}
						InstructionUpdate instructionUpdate = new InstructionUpdate("modele", fields.ToArray(), noModele);
						instructionUpdate.Erreur = false;
						instructions.Add(instructionUpdate);
						// The grid change needs the model loaded by the size-grid button; it adds
						// one more instruction per model, built from that model's new grid and
						// this model's number.
						if (cB_CHECKBOX_GrilleTaille && _MetierModele != null)
						{
							instructions.Add(_MetierModele.ModificationGrille(contexteFrontEnd, _MetierModele.GetModeleleNewNo_Grille_Taille().Value, Convert.ToInt64(noModele)));
						}
					}
				}
				// The flag is rebuilt for the critmod phase, this time counting only active
				// criterion properties.
				proprieteActive = false;
				foreach (PanelFlowPropriete propriete in listProprieter)
				{
					if (propriete.actif && !propriete.isMod)
					{
						proprieteActive = true;
					}
				}
				if (cB_CHECKBOX1_Nv || cB_CHECKBOX2_Nv || cB_CHECKBOX3_Nv || cB_CHECKBOX4_Nv || cB_CHECKBOX_Collection || cB_CHECKBOX_Saisons || cB_CHECKBOX_ZonageC || proprieteActive)
				{
					// No DISTINCT is needed here: each no_critmod comes from its own critmod row,
					// and every matching criterion gets its own update.
					SQLDirectReader lecteur = new SQLDirectReader(SGBDM.ListeConnexions, $"SELECT c.no_critmod FROM critmod AS c LEFT JOIN modele AS m ON (m.no_modele = c.no_modele) WHERE {requete}");
					lecteur.DatasTraitment += readModele_DatasTraitment;
					lecteur.Execute(Source);
					List<string> noCritmods = (List<string>)lecteur.ContextReturnData;
					foreach (string noCritmod in noCritmods)
					{
						Source.CancelCheck();
						Fields fields = new Fields();
						if (cB_CHECKBOX1_Nv)
						{
							fields.Add(new Field("no_niveau1", cB_CHOIX1_Nv));
						}
						if (cB_CHECKBOX2_Nv)
						{
							fields.Add(new Field("no_niveau2", cB_CHOIX2_Nv));
						}
						if (cB_CHECKBOX3_Nv)
						{
							fields.Add(new Field("no_niveau3", cB_CHOIX3_Nv));
						}
						if (cB_CHECKBOX4_Nv)
						{
							fields.Add(new Field("no_niveau4", cB_CHOIX4_Nv));
						}
						if (cB_CHECKBOX_Collection)
						{
							fields.Add(new Field("no_collection", cB_CHOIX_Collection));
						}
						if (cB_CHECKBOX_Saisons)
						{
							fields.Add(new Field("no_saison", cB_CHOIX_Saisons));
						}
						if (cB_CHECKBOX_ZonageC)
						{
							fields.Add(new Field("zonage", tXBOX_ZonageC));
						}
						foreach (PanelFlowPropriete propriete in listProprieter)
						{
							if (propriete.actif && !propriete.isMod)
							{
								fields.Add(new Field(propriete.GetChamp(), propriete.GetValue()));
							}
						}
						InstructionUpdate instructionUpdate = new InstructionUpdate("critmod", fields.ToArray(), noCritmod);
						instructionUpdate.Erreur = false;
						instructions.Add(instructionUpdate);
					}
				}
				// The step range is set to the number of updates built, so progress follows the
				// save phase.
				Source.Stats[0].Description = LoadPack.Translate("Enregistrement dans la base");
				Source.Stats.ChangeToStep(0, instructions.Count);
				Source.Stats.Invalidate();
				Instructions paquet = new Instructions();
				foreach (Instruction instruction in instructions)
				{
					Source.CancelCheck();
					paquet.Add(instruction);
					// A batch is sent once it holds more than 20 updates: with 50 updates, batches
					// of 21 go after the 21st and 42nd, and the last 8 are sent after the loop.
					if (paquet.Count > 20)
					{
						RepMessage repMessage = SGBDM.SendToReplicateur(Source, paquet);
						// Any answer other than ReplicationQueueReceived throws and stops the
						// treatment, so later batches are not sent while earlier ones have already
						// gone.
						if (repMessage.AnswerCode != Answers.ReplicationQueueReceived)
						{
							throw new RepException(repMessage);
						}
						paquet.Clear();
					}
				}
				// Sends the leftover updates that never filled a batch; nothing is sent when the
				// count was an exact multiple.
				if (paquet.Count > 0)
				{
					RepMessage repMessage = SGBDM.SendToReplicateur(Source, paquet);
					if (repMessage.AnswerCode != Answers.ReplicationQueueReceived)
					{
						throw new RepException(repMessage);
					}
					paquet.Clear();
				}
			}
		}

		/// <summary>
		/// Shared by both reader queries: it collects the first column of every row as a string and
		/// stores the list in the reader's ContextReturnData, where the caller reads it after
		/// Execute.
		/// </summary>
		private void readModele_DatasTraitment(SQLDirectReader Reader, SQLReaderResult SqlDataResult)
		{
			List<string> list = new List<string>();
			while (SqlDataResult.DataReader.Read())
			{
				Reader.CancelCheck();
				list.Add(SqlDataResult.DataReader.GetString(0));
			}
			Reader.ContextReturnData = list;
		}

		/// <summary>
		/// Closes the filter marker on close so it does not outlive the form.
		/// </summary>
		private void ModificationMassif_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (_VCtrlHotSpot != null)
			{
				_VCtrlHotSpot.Close();
			}
			_VCtrlHotSpot = null;
		}

		/// <summary>
		/// Lets a new size grid be chosen only when every model matched by the filter has the same
		/// grid. One row is read per distinct grid, holding the smallest model number for it;
		/// exactly one row loads that model and lists the matching criteria.
		/// </summary>
		private void vBChangeGT_Click(object sender, EventArgs e)
		{
			// GROUP BY gives one row per grid, so the dictionary keys are grid numbers and each
			// value is the smallest model number with that grid.
			string queryModele = $"SELECT Min(m.no_modele), m.no_grille_taille FROM critmod AS c LEFT JOIN modele AS m ON (m.no_modele = c.no_modele) WHERE {filtreBouton1.FilterComponent.SQLFilter} GROUP BY m.no_grille_taille";
			string querycritmod = $"SELECT no_critmod FROM critmod AS c LEFT JOIN modele AS m ON (m.no_modele = c.no_modele) WHERE {filtreBouton1.FilterComponent.SQLFilter}";
			Dictionary<long, long> dic = new Dictionary<long, long>();
			List<long> listcritmod = null;
			// The earlier choice is cleared before loading, so a grid change opened and then
			// dropped does not leave a stale model.
			_MetierModele = null;
			MetierModele metiermodele = null;
			avRechGrilleTaille.NextGenChoix = null;
			// The first delegate runs the queries through the database context; the second then
			// uses the results to open the dialog or show an error.
			SGBDM.Action(FindForm(), delegate(ContexteFrontEnd c)
			{
				c.SQLReader(queryModele, delegate(SQLReaderResult data)
				{
					dic.Add(data.DataReader.GetInt64(1), data.DataReader.GetInt64(0));
				});
				// The model and its criterion list are loaded only when the filter matches exactly
				// one grid.
				if (dic.Count == 1)
				{
					foreach (KeyValuePair<long, long> item in dic)
					{
						metiermodele = MetierModele.LoadFromModele(c, item.Value.ToString());
					}
					listcritmod = c.SqlList<long>(querycritmod);
				}
			}, delegate(Traitment t)
			{
				if (dic.Count == 1)
				{
					// The dialog opens in read-only mode with the filtered criterion numbers; once
					// it returns to this form, its model's grid becomes the picker's next choice
					// and the model is kept for the treatment.
					ChangementDeGT changementDeGT = new ChangementDeGT(metiermodele, readonlymode: true, listcritmod);
					changementDeGT.ApresParentReactive += delegate
					{
						avRechGrilleTaille.NextGenChoix = metiermodele.GetModeleGrilleTaille();
						_MetierModele = metiermodele;
					};
					changementDeGT.ShowOwned(FindForm());
				}
				else if (dic.Count == 0)
				{
					new VCtrlHotSpot(filtreBouton1, UErr._Filtre_Sans_Modele);
				}
				else
				{
					new VCtrlHotSpot(filtreBouton1, UErr._Grilles_Taille_Differentes);
				}
			}, null, true);
		}

		/// <summary>
		/// A new filter may match other models, so the loaded model is dropped and the grid change
		/// is unticked, and the user must choose the grid again.
		/// </summary>
		private void filtreBouton1_SelectedFilter(object sender, EventArgs e)
		{
			_MetierModele = null;
			vCheckGrilletaille.Checked = false;
		}

		private void vCheckPays_CheckedChanged(object sender, EventArgs e)
		{
			_Check();
		}

		private void vCheckZoneM_CheckedChanged(object sender, EventArgs e)
		{
			_Check();
		}

		private void vCheckZoneC_CheckedChanged(object sender, EventArgs e)
		{
			_Check();
		}

		private void vCheckDouane_CheckedChanged(object sender, EventArgs e)
		{
			_Check();
		}

		private void vCheckPoid_CheckedChanged(object sender, EventArgs e)
		{
			_Check();
		}

		private void vCheckGarantielegale_Click(object sender, EventArgs e)
		{
			_Check();
		}

		private void vCheckGarantiedure_Click(object sender, EventArgs e)
		{
			_Check();
		}
	}
}
