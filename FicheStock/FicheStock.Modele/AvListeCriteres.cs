/*
 * Lets the user list, create, edit and delete the criteria of a model in a grid, writing every
 * change straight back to the MetierModele. SetCriteres must be called first: it stores the
 * business object and the ParamModeleModif, loads the grid, and hooks the validation check that
 * ParamModeleModif raises. Cell edits and checkbox clicks arrive through grid events and are sent
 * by column index to the matching MetierModele setter or CritMod.SetPropriete. Most changes end
 * with OnEvCritModModification so the parent screen learns of them. CheckDatas validates the whole
 * list, and BindWithDiaporama and AllApplique run photo assignment in a background treatment
 * before reloading the grid.
 */
using AvForm;
using AvTextBox;
using Browse;
using DesignProgress;
using Listes;
using logger;
using LienSGBDM;
using norteRo.Metier.Mouvement;
using RepCommon;
using RepGestionBase;
using RepGestionBase.Replication;
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using TemplateObjet;
using TemplateObjet.ParamsControl;
using VegaControl;
using VegaControl.Templates;

namespace FicheStock.Modele
{
    internal partial class AvListeCriteres : VUserControl
    {
        #region Variables

        #region Private

        /// <summary>
        /// Set by SetCriteres on every call; each edit handler and CheckDatas uses it, so none of
        /// them may run before SetCriteres.
        /// </summary>
        private MetierModele _MetierModele;
        /// <summary>
        /// Assigned only on the first SetCriteres call, so the check handler is subscribed once
        /// even when the grid is reloaded for another model.
        /// </summary>
        private ParamModeleModif _ParamModeleModif;
        /// <summary>
        /// Error bubble shown on the label cell when a mandatory label is left empty; it is kept so
        /// the next text validation can close it.
        /// </summary>
        private VCtrlHotSpot _ErrorLibCrit;
        /// <summary>
        /// Updated only when the user selects a criterion that is not in quarantine, so after
        /// selecting a quarantined line it still holds the previous criterion, or null before any
        /// valid selection.
        /// </summary>
        private MetierModele.CritMod _CritmodSelected;

        #endregion

        #endregion

        #region Propriétés

        #region Public

        /// <summary>
        /// Retourne le critère sélectionné dans le browse.
        /// </summary>
        [Browsable(false)]
        public MetierModele.CritMod CritmodSelected
        {
            // Read by BindWithDiaporama and AllApplique to know which criterion's photo sequence
            // to use.
            get
            {
                // May be null until a non-quarantined row has been selected.
                return _CritmodSelected;
            } // get
        }

        #endregion

        #region Private

        #endregion

        #endregion

        #region Evenements

        #region Public

        /// <summary>
        /// Retourne l'événement se produisant après le changement d'état de la coche «Mêmes critères».
        /// </summary>
        [Description("Retourne l'événement se produisant après le changement d'état de la coche «Mêmes critères».")]
        [Category("Comportement"), Browsable(true)]
        public event EventHandler EvMemesCriteresChanged;
        /// <summary>
        /// Changement de sélection dans le browse.
        /// </summary>
        [Description("Changement de sélection dans le browse.")]
        [Category("Comportement"), Browsable(true)]
        public event EventHandler SelectedIndexChanged;
        #endregion

        #region Private
        #endregion

        #endregion

        /// <summary>
        /// Builds the grid's search controls and column formats once; loading the data is left to
        /// SetCriteres.
        /// </summary>
        public AvListeCriteres()
        {
            // Must come first, because the rest of the constructor works on the grid and columns
            // that it creates.
            InitializeComponent();

            #region Constuction liste
            // Paramétrage des recherches
            AvRechFile rech = new AvRechFile() { TableToUse = AvRechFile.table.TypeNiveau1, ModeCreation = true };
            // The order of these Add calls must follow the TypeSaisie values 1 to 6 set on the
            // level, collection and season columns, because browseCriteres_ValideChampSaisie
            // fetches the editor with ControlSaisies[Col.TypeSaisie].
            browseCriteres.ControlSaisies.Add(new AvRControlSaisie(rech));

            // Levels 1 to 4 allow creating a new entry from the search (ModeCreation); collection
            // and season below do not.
            rech = new AvRechFile() { TableToUse = AvRechFile.table.TypeNiveau2, ModeCreation = true };
            browseCriteres.ControlSaisies.Add(new AvRControlSaisie(rech));

            rech = new AvRechFile() { TableToUse = AvRechFile.table.TypeNiveau3, ModeCreation = true };
            browseCriteres.ControlSaisies.Add(new AvRControlSaisie(rech));

            rech = new AvRechFile() { TableToUse = AvRechFile.table.TypeNiveau4, ModeCreation = true };
            browseCriteres.ControlSaisies.Add(new AvRControlSaisie(rech));

            // No ModeCreation here, so a collection can only be picked from existing entries.
            rech = new AvRechFile() { TableToUse = AvRechFile.table.TypeCollection };
            browseCriteres.ControlSaisies.Add(new AvRControlSaisie(rech));

            rech = new AvRechFile() { TableToUse = AvRechFile.table.Saison };
            browseCriteres.ControlSaisies.Add(new AvRControlSaisie(rech));

            // Called after all search controls are registered.
            browseCriteres.colonne();
            #region Propriétés colonne

            // Only the label and the four level columns receive a forced header format; the others
            // keep their designer settings.
            AutoFormat.ForceFormat(bColLibelleCrit, FormatHeaderType.CriteresLibelle, "");
            AutoFormat.ForceFormat(bColNiveau1, FormatHeaderType.CriteresTypeModeleNiv1, "");
            AutoFormat.ForceFormat(bColNiveau2, FormatHeaderType.CriteresTypeModeleNiv2, "");
            AutoFormat.ForceFormat(bColNiveau3, FormatHeaderType.CriteresTypeModeleNiv3, "");
            AutoFormat.ForceFormat(bColNiveau4, FormatHeaderType.CriteresTypeModeleNiv4, "");

            // The six search-driven columns share the grid's FormatColumns routine for their cell
            // style.
            bColNiveau1.procStyle = browseCriteres.FormatColumns;
            bColNiveau2.procStyle = browseCriteres.FormatColumns;
            bColNiveau3.procStyle = browseCriteres.FormatColumns;
            bColNiveau4.procStyle = browseCriteres.FormatColumns;
            bColCollection.procStyle = browseCriteres.FormatColumns;
            bColSaison.procStyle = browseCriteres.FormatColumns;

            #endregion
            #region Niveau caché

            // A level setting of -1 means that level is hidden for the current user; 1 makes it
            // mandatory in CheckCollectionSaisonAndObligatoire.
            if (Parametre.CurrentUser.Params.LocalComportement.UNiveau1 == -1) bColNiveau1.Cacher();
            if (Parametre.CurrentUser.Params.LocalComportement.UNiveau2 == -1) bColNiveau2.Cacher();
            if (Parametre.CurrentUser.Params.LocalComportement.UNiveau3 == -1) bColNiveau3.Cacher();
            if (Parametre.CurrentUser.Params.LocalComportement.UNiveau4 == -1) bColNiveau4.Cacher();
            #endregion

            #endregion
        }

        #region Gestion Modèle

        /// <summary>
        /// Initialiser le browse en affectant la liste
        /// </summary>
        public void SetCriteres(MetierModele MetierModele, ParamModeleModif paramModeleModif)
        {
            // Replaced on every call, so a second call switches the grid to another model.
            _MetierModele = MetierModele;
            // Guarding on null subscribes the lambda only once, even if SetCriteres is called
            // again for a new model.
            if (this._ParamModeleModif == null)
            {
                this._ParamModeleModif = paramModeleModif;
                // ParamModeleModif asks this control whether the criteria are valid; setting
                // e.CheckDatas to true reports an error.
                this._ParamModeleModif.EvCritModCheckDatas += (sender, e) =>
                {
                    // CheckDatas also shows the error bubbles and colors the faulty rows as a side
                    // effect.
                    if (!CheckDatas())
                    {
                        // Only set to true here, never back to false, so another subscriber's
                        // error is not cleared.
                        e.CheckDatas = true;
                    }
                };
            }

            // The list comes fresh from the model, so unsaved grid state such as row coloring is
            // rebuilt.
            browseCriteres.Liste = MetierModele.GetCritMods();
            browseCriteres.GeneListeNonThread();
        }
        #endregion

        #region Methodes gestion critere

        #region Edition

        /// <summary>
        /// Called when the user confirms a cell edit; writes the value into the criterion of that
        /// row. Columns whose TypeSaisie is above 0 use search, numeric or date editors, and those
        /// with TypeSaisie 0 use the shared text editor at ControlSaisies[0].
        /// </summary>
        private void browseCriteres_ValideChampSaisie(object sender, EventArgsEdit e)
        {
            BColumnHeader Col = e.Column;
            // The editor is picked by the column's TypeSaisie, so columns sharing a TypeSaisie
            // also share an editor.
            ControlSaisie control = browseCriteres.ControlSaisies[Col.TypeSaisie];

            // If the editor rejects its content, the method returns before touching the model and
            // before the modification event.
            if (!control.OnValidating())
            {
                return;
            }

            // The CritMod bound to the edited row; its MagicCritMod is the key passed to every
            // MetierModele setter.
            MetierModele.CritMod temp = (MetierModele.CritMod)browseCriteres.GetChampDeReference(e.Ligne);

            if (Col.TypeSaisie > 0)
            {
                // Each cast yields null unless the editor is of that type; each case below uses
                // only the one that fits its column.
                AvRControlSaisie searchControl = control as AvRControlSaisie;
                AvRControlNumerique searchControlNum = control as AvRControlNumerique;
                AvRControlDate searchControlDate = control as AvRControlDate;

                // Column layout used here and in the checkbox handler: 0 label, 1 to 4 levels, 5
                // collection, 6 season, 7 different prices per size, 8 zoning, then one column per
                // enabled property from 9 on.
                switch (Col.Index)
                {
                    #region niveau 1,2,3, collection, saison
                    case 1:
                        // The search control gives both the chosen entry number (ChoixNo) and its
                        // displayed text; both are stored.
                        _MetierModele.SetCritModNiveau(temp.MagicCritMod, 1, searchControl.ChoixNo, control.Text);
                        break;

                    case 2:
                        _MetierModele.SetCritModNiveau(temp.MagicCritMod, 2, searchControl.ChoixNo, control.Text);
                        break;

                    case 3:
                        _MetierModele.SetCritModNiveau(temp.MagicCritMod, 3, searchControl.ChoixNo, control.Text);
                        break;

                    case 4:
                        _MetierModele.SetCritModNiveau(temp.MagicCritMod, 4, searchControl.ChoixNo, control.Text);
                        break;

                    case 5:
                        _MetierModele.SetCritModCollection(temp.MagicCritMod, searchControl.ChoixNo, control.Text);
                        break;

                    case 6:
                        _MetierModele.SetCritModSaison(temp.MagicCritMod, searchControl.ChoixNo, control.Text);
                        break;
                    #endregion

                    #region Propriétés
                    // Property columns: properties 1 to 40 are numbered, but only those whose
                    // ParamsCritUsePropriete setting is not -1 get a column, placed in order from
                    // 9. For example, with properties 1 and 3 enabled and 2 disabled, property 1
                    // is column 9 and property 3 is column 10.
                    default:
                        {
                            // cpt counts only enabled properties, so 8 + cpt is the column of
                            // property i.
                            byte cpt = 1;
                            for (byte i = 1; i <= 40; i++)
                            {
                                if (Parametre.CurrentUser.Params.GetInt32("ParamsCritUsePropriete" + i.ToString()) != -1)
                                {
                                    if (Col.Index == 8 + cpt)
                                    {
                                        // The property's type setting decides how the editor value
                                        // is turned into the string saved on the criterion.
                                        switch ((LocalComportement.TypePropriete)Parametre.CurrentUser.Params.GetInt32("ParamsCritTypePropriete" + i.ToString()))
                                        {
                                            case LocalComportement.TypePropriete.PIMenuContext:
                                                {
                                                    // Menu-context values use the three-argument
                                                    // SetPropriete overload with true, like the label
                                                    // and memo types below; plain text uses the
                                                    // two-argument form.
                                                    temp.SetPropriete(i, control.Text, true);
                                                }
                                                break;

                                            case LocalComportement.TypePropriete.PITexte:
                                                {
                                                    temp.SetPropriete(i, control.Text);
                                                }
                                                break;

                                            case LocalComportement.TypePropriete.PINumerique:
                                                {
                                                    // Decimal values are written with the invariant
                                                    // culture, so the decimal separator stays the same
                                                    // whatever the user's regional settings.
                                                    temp.SetPropriete(i, searchControlNum.AvNumerique.Value.ToString(NumberFormatInfo.InvariantInfo));
                                                }
                                                break;

                                            case LocalComportement.TypePropriete.PINumeriqueInt:
                                                {
                                                    temp.SetPropriete(i, searchControlNum.AvNumerique.ValueInt.ToString());
                                                }
                                                break;

                                            case LocalComportement.TypePropriete.PIDate:
                                                {
                                                    // Dates are saved in year-month-day form, for
                                                    // example 2024-03-05.
                                                    temp.SetPropriete(i, searchControlDate.Value.ToString("yyyy-MM-dd"));
                                                }
                                                break;
                                        }
                                    }
                                    // Increments only for enabled properties, keeping cpt in step
                                    // with the column positions.
                                    cpt++;

                                    #endregion
                                }
                            }
                        }
                        break;
                }
            }
            else
            {
                // Any bubble left from an earlier rejected label is closed before this edit is
                // checked.
                if (_ErrorLibCrit != null)
                {
                    // On ferme l'éventuelle bulle sur le champ de saisie.
                    _ErrorLibCrit.Close();
                }

                switch (Col.Index)
                {
                    case 0:
                        // Label text is trimmed, so a label of spaces only counts as empty.
                        string libellecrit = browseCriteres.ControlSaisies[0].Text.Trim();
                        // An empty label is rejected only on a criterion still in creation and
                        // only when the user setting makes the label mandatory (ULibCritere 1);
                        // otherwise the empty or trimmed label is saved.
                        if (_MetierModele.GetCritModIsCreation(temp.MagicCritMod) && libellecrit == "" && Parametre.CurrentUser.Params.LocalComportement.ULibCritere == 1)
                        {
                            // The bubble is anchored on the editor of the column being edited and
                            // kept in _ErrorLibCrit so it can be closed later.
                            _ErrorLibCrit = new VCtrlHotSpot(browseCriteres.ControlSaisies[browseCriteres.Columns[e.Colonne].TypeSaisie], UErr._Saisie_Obligatoire);
                            // Refuses the edit, but the modification event at the end of the
                            // method is still raised.
                            e.Valide = false;
                        }
                        else
                        {
                            _MetierModele.SetCritModLibelle(temp.MagicCritMod, libellecrit);
                        }
                        break;

                    case 8:
                        // Zoning is read from the shared text editor; its column is formatted to
                        // upper case in the designer.
                        _MetierModele.SetCritModZonage(temp.MagicCritMod, browseCriteres.ControlSaisies[0].Text.Trim());
                        break;

                    #region Propriétés
                    // Same enabled-property numbering as above, here for text-editor property
                    // types (label and memo).
                    default:
                        {
                            byte cpt = 1;
                            for (byte i = 1; i <= 40; i++)
                            {
                                if (Parametre.CurrentUser.Params.GetInt32("ParamsCritUsePropriete" + i.ToString()) != -1)
                                {
                                    if (Col.Index == 8 + cpt)
                                    {
                                        switch ((LocalComportement.TypePropriete)Parametre.CurrentUser.Params.GetInt32("ParamsCritTypePropriete" + i.ToString()))
                                        {
                                            case LocalComportement.TypePropriete.PILibellé:
                                                {
                                                    string prop = browseCriteres.ControlSaisies[0].Text.Trim();
                                                    temp.SetPropriete(i, prop, true);
                                                }
                                                break;

                                            case LocalComportement.TypePropriete.PIMemofiche:
                                                {
                                                    string prop = browseCriteres.ControlSaisies[0].Text.Trim();
                                                    temp.SetPropriete(i, prop, true);
                                                }
                                                break;
                                        }
                                    }
                                    cpt++;
                                }
                            }
                        }
                        break;
                        #endregion
                }
            }

            // Tells the parent which criterion changed; reached for every edit that passed the
            // editor's own validation.
            _ParamModeleModif.OnEvCritModModification(new ParamModeleModif.EventArgsCritModModification(temp.MagicCritMod));
        }

        /// <summary>
        /// Adds a new criterion and starts editing its first cell at once.
        /// </summary>
        private void vButtonCreer_Click(object sender, EventArgs e)
        {
            try
            {
                // Cancels any edit in progress before the new row is added.
                browseCriteres.AnnuleSaisie();
                // The new row is appended at the end, which is why the last index is selected
                // next.
                CreateEmptyLine();
                browseCriteres.Selected = browseCriteres.Items.Count - 1;
                browseCriteres.ColSelect = 0;
                browseCriteres.Focus();
                browseCriteres.EditPremiereCase();

                // Raised without a criterion key, unlike the per-cell edits.
                _ParamModeleModif.OnEvCritModModification(new ParamModeleModif.EventArgsCritModModification());
            }
            catch (Exception exp)
            {
                // Any failure is logged with the creation error code instead of being thrown to
                // the caller.
                logger.ULog.AppLog.Error(new UEG_Exception(exp, UErr._Creation_Critere_Impossible));
            }
        }

        /// <summary>
        /// Créer une ligne vide liée à un nouveau critère de modèle dans la base et ajoute dans la liste du browse.
        /// </summary>
        /// <returns></returns>
        private BListViewItem CreateEmptyLine()
        {
            // Creates the criterion in the model first; every setter below needs the key it
            // returns.
            MagicNumber temp = _MetierModele.AddCritMod();
            // Collection and season default to those held by ParamModeleModif, so the new row does
            // not start with them empty.
            _MetierModele.SetCritModCollection(temp, _ParamModeleModif._No_Collection, _ParamModeleModif._CollectionLib);
            _MetierModele.SetCritModSaison(temp, _ParamModeleModif._No_Saison, _ParamModeleModif._SaisonLib);
            _MetierModele.SetCritModQuarantaine(temp, TypeQuarantaine.Aucune);
            _MetierModele.SetCritModPrixDif(temp, false);
            _MetierModele.SetCritModLibelle(temp, "");
            _MetierModele.SetCritModNiveau(temp, 1, 16384, "");
            _MetierModele.SetCritModNiveau(temp, 2, 16384, "");
            _MetierModele.SetCritModNiveau(temp, 3, 16384, "");
            _MetierModele.SetCritModNiveau(temp, 4, 16384, "");
            // The returned row is built from the model's fully initialized criterion.
            return browseCriteres.AddLigne(_MetierModele.GetCritMod(temp));
        }

        /// <summary>
        /// Deletes the selected criterion from the model, then removes its row from the grid.
        /// </summary>
        private void vButtonSupprimer_Click(object sender, EventArgs e)
        {
            // Does nothing when no valid row is selected.
            if (!browseCriteres.SelectValide()) return;

            MetierModele.CritMod temp = (MetierModele.CritMod)browseCriteres.ChampDeReference;

            _MetierModele.DeleteCritMod(temp.MagicCritMod);

            // The row is removed by its selected index after the model deletion, so grid and model
            // stay in step.
            browseCriteres.Items.Remove(browseCriteres.Items[browseCriteres.Selected]);
            browseCriteres.EditPremiereCase();
            browseCriteres.Invalidate();

            _ParamModeleModif.OnEvCritModModification(new ParamModeleModif.EventArgsCritModModification());
        }

        /// <summary>
        /// Keeps the delete button and CritmodSelected in line with the selected row, then forwards
        /// the event to outside listeners.
        /// </summary>
        private void browseCriteres_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (browseCriteres.SelectValide())
            {
                MetierModele.CritMod temp = (MetierModele.CritMod)browseCriteres.ChampDeReference;

                // Quarantined criteria cannot be deleted: the button is shown disabled and
                // CritmodSelected keeps its previous value.
                if (temp.Quarantaine == TypeQuarantaine.Aucune)
                {
                    vButtonSupprimer.ButtonTemplate = VButtonTemplateType.Supprimer;
                    _CritmodSelected = temp;
                }
                else
                {
                    vButtonSupprimer.ButtonTemplate = VButtonTemplateType.SupprimerDisable;
                }
            }

            // Forwarded even when the selection is not valid, with the grid as sender.
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(sender, e);
            }
        }

        /// <summary>
        /// Saves checkbox clicks; e.Items can hold several rows, and each is written to its own
        /// criterion.
        /// </summary>
        private void browseCriteres_EvCheckBoxChange(object sender, EventArgsCheckBox e)
        {
            // No change is saved unless a valid row is selected.
            if (!browseCriteres.SelectValide())
            {
                return;
            }

            foreach (BListViewItem temp in e.Items)
            {
                MetierModele.CritMod Item = (MetierModele.CritMod)browseCriteres.GetChampDeReference(temp);

                // prixDifférent
                if (e.Column.Index == 7)
                {
                    // Column 7 is the different-prices-per-size flag.
                    _MetierModele.SetCritModPrixDif(Item.MagicCritMod, temp.data[7].Check == CheckState.Checked ? true : false);
                }

                // Propriétés
                byte cpt = 1;
                // Same enabled-property numbering as in the edit handler; only properties of type
                // PICheck are saved here, as "1" or "0".
                for (byte i = 1; i <= 40; i++)
                {
                    if (Parametre.CurrentUser.Params.GetInt32("ParamsCritUsePropriete" + i.ToString()) != -1)
                    {
                        if (e.Column.Index == 8 + cpt && Parametre.CurrentUser.Params.GetInt32("ParamsCritTypePropriete" + i.ToString()) == (int)LocalComportement.TypePropriete.PICheck)
                        {
                            Item.SetPropriete(i, temp.data[8 + cpt].Check == CheckState.Checked ? "1" : "0");
                        }
                        cpt++;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the grid has been built from its list.
        /// </summary>
        private void browseCriteres_ApresConstructionListe(object sender, EventBrowseArgs e)
        {
            // Sélectionner la première ligne si cela n'est pas déjà le cas
            if (browseCriteres.Items.Count > 0)
            {
                // Choosing row 0 also updates the delete button and CritmodSelected through the
                // selection handler.
                browseCriteres.Selected = 0;
            }
        }

        /// <summary>
        /// Blocks editing of quarantined criteria by refusing the edit request.
        /// </summary>
        private void browseCriteres_CanEditLine(object sender, EventArgsEdit e)
        {
            if (((MetierModele.CritMod)browseCriteres.GetChampDeReference(e.Ligne)).Quarantaine == TypeQuarantaine.Quarantaine)
            {
                e.Valide = false;
                return;
            }
        }

        /// <summary>
        /// Relays the change of the same-criteria checkbox as EvMemesCriteresChanged, with this
        /// control as sender.
        /// </summary>
        private void vCheckBoxSameCriteres_CheckedChanged(object sender, EventArgs e)
        {
            if (EvMemesCriteresChanged != null)
            {
                EvMemesCriteresChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Autres
        /// <summary>
        /// Runs all checks, not stopping at the first failure, so every problem is shown; returns
        /// true only when all pass.
        /// </summary>
        public bool CheckDatas()
        {
            bool isValid = true;
            // An empty list is an error: at least one criterion is required.
            if (browseCriteres.Liste.Count <= 0)
            {
                new VCtrlHotSpot(browseCriteres, UErr._Saisie_Obligatoire);
                isValid = false;
            }

            // The helper returns true on error and also colors the rows at fault.
            if (CheckCollectionSaisonAndObligatoire())     //si collection ou saison sont vides, ou si le libellé est obligatoire
            {
                new VCtrlHotSpot(browseCriteres, UErr._Saisie_Obligatoire);
                isValid = false;
            }

            // On vérifie l'absence de doublon entre les critères pour savoir si on les affiche ou pas
            if (_MetierModele.CheckDoublon())
            {
                new VCtrlHotSpot(browseCriteres, UErr._Criteres_En_Double);
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Returns true when any row lacks a season or collection or leaves a mandatory field
        /// empty, setting Apparence 2 on every cell of each such row.
        /// </summary>
        private bool CheckCollectionSaisonAndObligatoire()
        {
            bool hasError = false;

            for (int row = 0; row < browseCriteres.Items.Count; row++)
            {
                // The CritMod reference sits in the data slot just after the last column.
                MetierModele.CritMod critMod = ((MetierModele.CritMod)browseCriteres.Items[row].data[browseCriteres.Columns.Count].donnee);

                // A season number of "" or "0" counts as missing; the collection check below
                // follows the same rule.
                if (_MetierModele.GetCritModNoSaison(critMod.MagicCritMod) == "" || _MetierModele.GetCritModNoSaison(critMod.MagicCritMod) == "0")
                {
                    hasError = true;
                    for (int i = 0; i < browseCriteres.Columns.Count; i++)
                    {
                        browseCriteres.Items[row].data[i].Apparence = 2;
                    }
                }

                if (_MetierModele.GetCritModNoCollection(critMod.MagicCritMod) == "" || _MetierModele.GetCritModNoCollection(critMod.MagicCritMod) == "0")
                {
                    hasError = true;
                    for (int i = 0; i < browseCriteres.Columns.Count; i++)
                    {
                        browseCriteres.Items[row].data[i].Apparence = 2;
                    }
                }

                // The label and each level are checked only when the user setting makes them
                // mandatory (value 1).
                if (Parametre.CurrentUser.Params.LocalComportement.ULibCritere == 1 && critMod.Libelle == "")
                {
                    hasError = true;
                    for (int i = 0; i < browseCriteres.Columns.Count; i++)
                    {
                        browseCriteres.Items[row].data[i].Apparence = 2;
                    }
                }

                if (Parametre.CurrentUser.Params.LocalComportement.UNiveau1 == 1 && critMod.Niveau1 == "")
                {
                    hasError = true;
                    for (int i = 0; i < browseCriteres.Columns.Count; i++)
                    {
                        browseCriteres.Items[row].data[i].Apparence = 2;
                    }
                }

                if (Parametre.CurrentUser.Params.LocalComportement.UNiveau2 == 1 && critMod.Niveau2 == "")
                {
                    hasError = true;
                    for (int i = 0; i < browseCriteres.Columns.Count; i++)
                    {
                        browseCriteres.Items[row].data[i].Apparence = 2;
                    }
                }

                if (Parametre.CurrentUser.Params.LocalComportement.UNiveau3 == 1 && critMod.Niveau3 == "")
                {
                    hasError = true;
                    for (int i = 0; i < browseCriteres.Columns.Count; i++)
                    {
                        browseCriteres.Items[row].data[i].Apparence = 2;
                    }
                }

                if (Parametre.CurrentUser.Params.LocalComportement.UNiveau4 == 1 && critMod.Niveau4 == "")
                {
                    hasError = true;
                    for (int i = 0; i < browseCriteres.Columns.Count; i++)
                    {
                        browseCriteres.Items[row].data[i].Apparence = 2;
                    }
                }
            }
            return hasError;
        }

        /// <summary>
        /// Saves the photo sequence on the selected criterion; when PhotoModele is set and
        /// diaporama is not "0", it also applies the photo to all criteria in a background
        /// treatment.
        /// </summary>
        public void BindWithDiaporama(string diaporama, bool PhotoModele)
        {
            // Uses _CritmodSelected, so a non-quarantined row must have been selected before.
            _MetierModele.SetCritModNoSequencePhoto(_CritmodSelected.MagicCritMod, diaporama);
            if (PhotoModele && diaporama != "0")
            {
                Traitment T = new Traitment();
                // Runs in the background; diaporama is converted to a number only there.
                T.TraitmentProc += delegate (Traitment Source, ProgressStats Stats)
                {
                    ContexteFrontEnd con = new ContexteFrontEnd(Source);
                    _MetierModele.AffecteUnePhotoATousLesCriteres(con, Convert.ToInt64(diaporama), _CritmodSelected.MagicCritMod);
                };
                // The grid is reloaded only if the background work ended without an error.
                T.TraitmentComplete += delegate (Traitment Source, Exception Error, ref bool ExceptionHandled)
                {
                    if (Error == null)
                    {
                        RestoreDiaporamaToAllCritere();
                    }
                };
                // Starts the treatment on this control's form; the lines below run without waiting
                // for it.
                T.BeginExecute(FindForm());
            }
            // Binding du Grid Criteres pour mettre a jour l'état du bouton Afficher
            browseCriteres.GeneListeNonThread(browseCriteres.Selected);
            _ParamModeleModif.OnEvCritModModification(new ParamModeleModif.EventArgsCritModModification(_CritmodSelected.MagicCritMod));
        }
        /// <summary>
        /// Reloads the whole grid from the model and reports a change without a criterion key; used
        /// after photo assignment.
        /// </summary>
        public void RestoreDiaporamaToAllCritere()
        {
            browseCriteres.GeneListeNonThread();
            _ParamModeleModif.OnEvCritModModification(new ParamModeleModif.EventArgsCritModModification());
        }
        /// <summary>
        /// Applies the selected criterion's photo sequence to all criteria in a background
        /// treatment; does nothing if none is selected.
        /// </summary>
        public void AllApplique()
        {
            if (CritmodSelected == null)
            {
                return;
            }
            else
            {
                // The selection is captured before starting, so the background work uses the
                // criterion selected at the time of the call.
                var critmodselect = CritmodSelected;
                var liste = browseCriteres.Liste;
                Traitment T = new Traitment();
                T.TraitmentProc += delegate (Traitment Source, ProgressStats Stats)
                {
                    ContexteFrontEnd con = new ContexteFrontEnd(Source);
                    _MetierModele.AffecteUnePhotoATousLesCriteres(con, critmodselect.No_SequencePhoto, critmodselect.MagicCritMod);
                };
                // On success the grid is reloaded to show the new photo assignments.
                T.TraitmentComplete += delegate (Traitment Source, Exception Error, ref bool ExceptionHandled)
                {
                    if (Error == null)
                    {
                        RestoreDiaporamaToAllCritere();
                    }
                };
                T.BeginExecute(FindForm());
            }
        }
        #endregion

        #endregion 

    }
}
