/*
 * Shows, for the models picked in a TabFicheStock, a grid of stock movements per size (browse2)
 * and, above it, a price summary with one line per store currency (Browse1). ContextControlChanged
 * builds the aggregate SELECT for the chosen tracking mode and store filter. UpdateData then hands
 * the WHERE clause to browse2 and regenerates the grid only when that clause has changed. While
 * browse2 reads rows, FormatDetail adds each size's quantities into fixed total rows and sums
 * prices per currency symbol in _DicPrix. browse2_ApresConstructionListe then fills the Total
 * column and the ratio rows and rebuilds Browse1 from _DicPrix; both methods walk the same rows by
 * position, in a 10-row or 16-row layout chosen from the licensed store count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Browse;
using RepClient;
using RepCommon;
using VegaControl;
using IOLicence;

namespace FicheStock
{
    /// <summary>
    /// Tab form that can be docked or floating: vPanel1 holds the model info and is shown only when
    /// floating, vPanel2 holds the price grid Browse1, and vPanel3 holds the size grid browse2 with
    /// the purchase-currency picker.
    /// </summary>
    class Detail : AvForm.FormFlottante.TabForm
    {
        //Variables générales
        bool _PreLec = false;

        /// <summary>
        /// True when the store picker is checked for all stores; the store filter then compares
        /// each movement to the row's own store instead of one fixed store code.
        /// </summary>
        bool _AllMag = true;

        /// <summary>
        /// Last WHERE clause sent to browse2. UpdateData compares against it to skip identical
        /// reloads, and clearing it forces the next reload.
        /// </summary>
        string _CacheRef = "";

        /// <summary>
        /// "a.no_critmod IN(...)" clause for the selected models; while it is empty, UpdateData
        /// does nothing.
        /// </summary>
        string _BaseQuery = "";

        //Prix
        private Dictionary<string, DonneePrix> _DicPrix = new Dictionary<string, DonneePrix>();
        /// <summary>
        /// First and last delivery dates; each row read overwrites them, so every Browse1 line
        /// shows the values of the last row read.
        /// </summary>
        private DateTime _Date1 = DateTime.MinValue;
        private DateTime _Date2 = DateTime.MinValue;
        /// <summary>
        /// Empty only before the first context change, which is how the event wiring is done once.
        /// It is then reset to "0" on each context change and replaced by the picked store code
        /// when a single store is chosen.
        /// </summary>
        private string _No_Magasin = "";
        /// <summary>
        /// FROM clause for browse2; {0} takes the purchase currency id, so the pamonnaies join
        /// (alias pa) gives prices in that currency, or takes 0 when none is chosen. Alias mo is
        /// that purchase currency and mon is the store's own currency.
        /// </summary>
        private string _SQL = "article AS a " +
                    "LEFT JOIN critmod AS c ON (a.no_critmod = c.no_critmod) " +
                    "LEFT JOIN modele AS m ON (c.no_modele = m.no_modele) " +
                    "LEFT JOIN libtaille AS lt ON (lt.no_libtaille = a.no_libtaille) " +
                    "LEFT JOIN magasin AS mag ON (a.no_magasin = mag.no_magasin) " +
                    "LEFT JOIN pamonnaies AS pa ON(pa.no_article = a.no_article AND pa.no_monnaies = '{0}') " +
                    "LEFT JOIN monnaies AS mo ON(pa.no_monnaies = mo.no_monnaies) " +
                    "LEFT JOIN monnaies AS mon ON(mon.no_monnaies = mag.no_monnaies) " +
            //Gestion des dates en fonction des collections
                    "LEFT JOIN collection AS co ON(co.no_collection = c.no_collection)";

        //Couleurs de la grille de détail
        Listes.CouleurAnalyse _CouleurAnalyse = new Listes.CouleurAnalyse();
        //Gestion des unités
        SystemeMetrique _systememetrique;
        /// <summary>
        /// Sale and purchase unit sizes of the model, read from the first row of each build; they
        /// convert quantities for display and averaged prices to the purchase unit. Both default to
        /// 1.
        /// </summary>
        int _tailleenvente = 1;
        int _tailleenachat = 1;
        /// <summary>
        /// Wires FormatDetail as the per-row callback of browse2, restores the saved
        /// purchase-currency choice and sets the base SQL; no data is read until
        /// ContextControlChanged runs while visible.
        /// </summary>
        public Detail()
        {
            InitializeComponent();

            // browse2 passes each row it reads to FormatDetail, which accumulates the per-size
            // totals and the price sums.
            browse2.procGT = new Browse.PTransformeGT(FormatDetail);

            // The model info control is built here rather than in InitializeComponent and docked
            // at the top of vPanel1, whose height follows the control plus 4 pixels.
            infoModele1 = new IModele();
            vPanel1.Visible = false;
            vPanel1.Controls.Add(infoModele1);
            vPanel1.Height = infoModele1.Height + 4;
            infoModele1.Dock = DockStyle.Top;

            // gestion monnaie achat
            Browse1.BeginUpdate();
            try
            {
                // Purchase-currency columns start hidden; monnaiesAchat1_EvChangement shows them
                // when a currency is checked.
                bPa2.NonVisible = true;
                bPamp2.NonVisible = true;
                bPre_Pa2.NonVisible = true;
            }
            finally
            {
                Browse1.EndUpdate();
            }

            bPamp2.procStyle = RepCommon.ProcedureFormatage.PPrixVide;
            bPa2.procStyle = RepCommon.ProcedureFormatage.PPrixVide;
            bPre_Pa2.procStyle = RepCommon.ProcedureFormatage.PPrixVide;

            // Starts with currency 0 in the pamonnaies join, matching the unchecked picker state.
            browse2.SqlAddTable = string.Format(_SQL, 0);
            // Restores the choice saved by Detail_Close under the "Detail SF" key; the defaults
            // are unchecked and an empty choice.
            monnaiesAchat1.Check = (bool)Parametre.CurrentUser.ConfortParams.GetParam("Detail SF", "monnaiesAchat1.Check", false);
            monnaiesAchat1.Choix = (string)Parametre.CurrentUser.ConfortParams.GetParam("Detail SF", "monnaiesAchat1.Choix", "");
            // Must list every non-aggregated column of the SELECT built in ContextControlChanged;
            // adding a plain column there without adding it here breaks the grouping.
            browse2.SqlManualGroupBy = "c.no_critmod, c.Premiere_Date_Liv, c.Derniere_Date_Liv, lt.ordre, COALESCE(mo.Symbole, ''), mon.symbole, a.no_libtaille, a.no_magasin, m.unite, m.tailleenvente, m.tailleenachat, co.date_debut, a.no_critmod, co.no_collection";

            Browse.AutoFormat.ForceFormat(bPa, pTypeFormatage: Browse.FormatHeaderType.ExceptionFormatHeader, "");
            Browse.AutoFormat.ForceFormat(bPa_HC, pTypeFormatage: Browse.FormatHeaderType.ExceptionFormatHeader, "");
            Browse.AutoFormat.ForceFormat(bPamp, pTypeFormatage: Browse.FormatHeaderType.ExceptionFormatHeader, "");
            Browse.AutoFormat.ForceFormat(bPaStock, pTypeFormatage: Browse.FormatHeaderType.ExceptionFormatHeader, "");
            Browse.AutoFormat.ForceFormat(bPva, pTypeFormatage: Browse.FormatHeaderType.FormatHeaderKarch, "a", "mo");
            Browse.AutoFormat.ForceFormat(bPva, pTypeFormatage: Browse.FormatHeaderType.ExceptionFormatHeader, "");
            Browse.AutoFormat.ForceFormat(bPvaht, pTypeFormatage: Browse.FormatHeaderType.FormatHeaderKarch, "a", "mo");
            Browse.AutoFormat.ForceFormat(bPvaht, pTypeFormatage: Browse.FormatHeaderType.ExceptionFormatHeader, "");
            // The PV HT column gets a translated title and tooltip and starts hidden.
            bPvaht.Text = LoadResources.LoadPack.Translate("PV HT");
            bPvaht.InfoToolTip = LoadResources.LoadPack.Translate("Cette information n'est pas toujours renseignée ");
            bPvaht.Cacher();

            // A save name built from the type name replaces the designer value, so the saved
            // column layout is tied to this form type.
            browse2.NomDeSauveGarde = "browse2" + this.GetType().ToString();
            // The Total column uses the same style and format that browse2_AvantAddColonneTaille
            // gives each size column.
            this.browseColumnHeader2.procStyle = RepCommon.ProcedureFormatage.PSaisieMetrique;
            this.browseColumnHeader2.FormatChamp = ColumnCasing.NumQtePrixHT;

            //Gestion couleur 
            _CouleurAnalyse.InitList(browse2, 0, Parametre.CurrentUser.Params.LocalComportement.NombreMaxTaille + 3);
        }


        /// <summary>
        /// Called when the parent context changes or the form is shown or hidden. Only a
        /// TabFicheStock context is handled here; any other control goes straight to the base call.
        /// </summary>
        public override void ContextControlChanged(Control ContextControl, bool IsVisible)
        {
            if (ContextControl is TabFicheStock)
            {
                TabFicheStock tabFicheStock = ContextControl as TabFicheStock;

                var magasin = tabFicheStock.CurrentMagasin;

                //double nom methode car invoke
                if (this._No_Magasin == "")
                {
                    magasin.DataChanged += CurrentMagasin_DataChanged;
                    tabFicheStock.EvEventInfo += (sender, e) =>
                    {
                        this.infoModele1.ModifInfo(e.InfoCurrentModele);
                        this.browse2.Text = infoModele1.NomDuModele();
                    };
                }
                // Reset on each pass; it stays "0" when all stores are checked, since UpdateData
                // then ignores it.
                this._No_Magasin = "0";
                _AllMag = magasin.Checked;
                if (!_AllMag)
                {
                    _No_Magasin = magasin.Choix;
                }

                //On gère la requête

                //Mise a jour dynamique du SQL pour la colonne stock (surtout pour le retrait sans ligne)
                string stock_qlv = "SUM(a.std) AS std, {0} " +
                                    "AS qlv, SUM(a.qrc) AS qrc, SUM(a.qrd) AS qrd, {1} AS qvt, {2} AS qvs, " +
                                    "SUM(a.cde) AS cde, SUM(a.qcip) AS qcip, SUM(a.qcim) AS qcim, SUM(a.qsm) AS qsm, " +
                                    "SUM(a.qtraem) AS qtraem, SUM(a.qtrarep) AS qtrarep, SUM(a.qrev) AS qrev, SUM(a.stock) AS stock, " +
                                    "SUM((a.stock)*GETPRIX(a.pamp,mag.no_monnaies,mdefault)) AS past, " +
                                        "SUM((a.stock)*GETPRIX(a.pamp,mag.no_monnaies,mdefault)) AS pampm, " +
                                        "AVG(NULLIF(GETPRIX(a.pa,mag.no_monnaies,mdefault),0)) AS pa, " +
                                        "AVG(GETPRIX(COALESCE(a.pva),mag.no_monnaies,mdefault)) AS pv, " +
                                        "c.Premiere_Date_Liv, " +
                                        "c.Derniere_Date_Liv, " +
                                        "lt.ordre, " +
                                        "AVG(GETPRIX(a.pa_hc,mag.no_monnaies,mdefault)) AS pa_hc, " +
                                        "AVG(COALESCE(pa.premier_pa,0)) AS pre_pa2, " +
                                        "AVG(COALESCE(pa.pa_HC,0)) AS pa_hc2, " +
                                        "AVG(COALESCE(pa.pamp,0)) AS pamp2, " +
                                        "COALESCE(mo.Symbole, '') AS sym, " +
                                        "mon.symbole, " +
                                        "a.no_libtaille, a.no_magasin, m.unite, m.tailleenvente, m.tailleenachat, co.date_debut, a.no_critmod, co.no_collection" +
                                        ", AVG(GETPRIX(COALESCE(COALESCE(a.pvaht, 0)),mag.no_monnaies,mdefault)) AS pvht";
                // The tracking mode picked in TabFicheStock decides how qlv, qvt and qvs are
                // counted.
                var modele = (norteRo.Metier.Mouvement.MetierModele.ModeleSuivi)tabFicheStock.vModeleSuivie.SelectedItem;
                switch (modele)
                {
                    case norteRo.Metier.Mouvement.MetierModele.ModeleSuivi.Magasin:
                        {
                            // Store mode: the per-article counters are summed as stored.
                            browse2.SqlAddColSelect = string.Format(stock_qlv, "SUM(a.qlv)", "SUM(a.qvt)", "SUM(a.qvs)");
                            break;
                        }
                    // Season mode: qlv counts delivered quantities since the collection start date
                    // or within the same collection. qvt counts sales since that date plus
                    // seasonalisation movements, and qvs counts sales since that date except those
                    // with the rabais status. The inner Format leaves each subquery's {0} as text
                    // and the outer Format puts the store condition into all of them, so the built
                    // text must contain no other braces.
                    case norteRo.Metier.Mouvement.MetierModele.ModeleSuivi.Saison:
                        {
                            /********** Supression du "t_typeent != 0" : permet d'avoir seulement les mouvements de commandes et reception, plus de doublon *************/
                            browse2.SqlAddColSelect = string.Format(string.Format(stock_qlv,
                                                        //qlv
                                                        "COALESCE((SELECT SUM(dm.qt_liv) FROM detmvt AS dm " +
                                                        " LEFT JOIN ligmvt AS lm USING(no_ligmvt) " +
                                                        " LEFT JOIN entmvt AS em USING(no_entmvt) " +
                                                        " LEFT JOIN article AS aa USING(no_article) " +
                                                        " WHERE aa.no_critmod = a.no_critmod AND aa.no_libtaille = a.no_libtaille{0} " +
                                                            " AND a.no_magasin = em.no_magasin AND dm.t_flag_type <= 255 AND (em.date_ent >= co.date_debut or em.no_collection = co.no_collection) ), 0)",

                                                        //qvt
                                                        "COALESCE((SELECT SUM(qt_vte) FROM detvte AS dv " +
                                                        " LEFT JOIN ligvte AS lv USING(no_ligvte) " +
                                                        " LEFT JOIN entvte AS ev USING(no_entvte) " +
                                                            " LEFT JOIN article AS aa USING(no_article) " +
                                                         " WHERE aa.no_critmod = a.no_critmod AND aa.no_libtaille = a.no_libtaille{0} " +
                                                            " AND a.no_magasin = ev.no_magasin AND ev.date_vte >= co.date_debut), 0) " +
                                                        "+COALESCE((SELECT SUM(qt_mvt) FROM mvtdet AS dv " +
                                                        " LEFT JOIN mvtlig AS lv USING(no_mvtlig) " +
                                                        " LEFT JOIN mvtmagasin AS ev USING(no_mvtmagasin) " +
                                                            " LEFT JOIN article AS aa USING(no_article) " +
                                                         " WHERE aa.no_critmod = a.no_critmod AND aa.no_libtaille = a.no_libtaille{0} " +
                                                            " AND dv.t_typeent = " + norteRo.Metier.Mouvement.MetierMvtEnteteBase.CST_T_TYPEENT_SAISONNISATION +
                                                            " and a.no_magasin = ev.no_magasin AND (ev.datevaleur >= co.date_debut or ev.no_collection = co.no_collection)" +
                                                        "), 0)",

                                                        //qvs
                                                        "COALESCE((SELECT SUM(qt_vte) FROM detvte AS dv " +
                                                        " LEFT JOIN ligvte AS lv USING(no_ligvte) " +
                                                        " LEFT JOIN entvte AS ev USING(no_entvte) " +
                                                            " LEFT JOIN article AS aa USING(no_article) " +
                                                        " WHERE aa.no_critmod = a.no_critmod AND aa.no_libtaille = a.no_libtaille{0} " +
                                                            " AND a.no_magasin = ev.no_magasin AND ev.date_vte >= co.date_debut AND dv.statutvte <> " + norteRo.Metier.Vente.MetierVenteEnteteBase.CST_STATUTVTE_RABAIS + "), 0)"
                                                    ),
                                                    _AllMag ? " and aa.no_magasin = a.no_magasin" : string.Format(" and aa.no_magasin = '{0}'", EchapperSql(_No_Magasin)));

                            break;

                        }
                    // Collection mode: the same three quantities, but the start date is the
                    // earliest entry date of movements with t_flag_type <= 63 for the model in its
                    // collection instead of co.date_debut. If no such movement exists, the
                    // comparison with NULL matches nothing and COALESCE yields 0. With all stores
                    // the condition is " and aa.no_magasin = a.no_magasin"; with store 03 it is "
                    // and aa.no_magasin = '03'".
                    case norteRo.Metier.Mouvement.MetierModele.ModeleSuivi.Collection:
                        {
                            //qlv
                            browse2.SqlAddColSelect = string.Format(string.Format(stock_qlv,
                                                        "COALESCE((SELECT SUM(dm.qt_liv) FROM detmvt AS dm " +
                                                        " LEFT JOIN ligmvt AS lm USING(no_ligmvt) " +
                                                        " LEFT JOIN entmvt AS em USING(no_entmvt) " +
                                                            " LEFT JOIN article AS aa USING(no_article) " +
                                                        " WHERE aa.no_critmod = a.no_critmod AND aa.no_libtaille = a.no_libtaille{0} " +
                                                            " AND a.no_magasin = em.no_magasin AND dm.t_flag_type <= 255 " +
                                                            "   AND em.date_ent >= (SELECT min(ed.date_ent) FROM detmvt AS dd " +
                                                            "   LEFT JOIN ligmvt AS ld USING(no_ligmvt) " +
                                                            "   LEFT JOIN entmvt AS ed USING(no_entmvt) " +
                                                            "   LEFT JOIN article AS aa USING(no_article) " +
                                                            "   WHERE aa.no_critmod = a.no_critmod AND dd.t_flag_type <= 63 and ed.no_collection = co.no_collection)), 0)",
                                                        //qvt
                                                        "COALESCE((SELECT SUM(qt_vte) FROM detvte AS dv " +
                                                        " LEFT JOIN ligvte AS lv USING(no_ligvte) " +
                                                        " LEFT JOIN entvte AS ev USING(no_entvte) " +
                                                            " LEFT JOIN article AS aa USING(no_article) " +
                                                        " WHERE aa.no_critmod = a.no_critmod AND aa.no_libtaille = a.no_libtaille{0} " +
                                                            "   AND ev.date_vte >= (SELECT min(date_ent) FROM detmvt AS dd " +
                                                            "   LEFT JOIN ligmvt AS ld USING(no_ligmvt) " +
                                                            "   LEFT JOIN entmvt AS ed USING(no_entmvt) " +
                                                            "   LEFT JOIN article AS aa USING(no_article) " +
                                                            "   WHERE aa.no_critmod = a.no_critmod AND  dd.t_flag_type <= 63 and ed.no_collection = co.no_collection)), 0) " +
                                                        "+COALESCE((SELECT SUM(qt_mvt) FROM mvtdet AS dv " +
                                                        " LEFT JOIN mvtlig AS lv USING(no_mvtlig) " +
                                                        " LEFT JOIN mvtmagasin AS ev USING(no_mvtmagasin) " +
                                                            " LEFT JOIN article AS aa USING(no_article) " +
                                                        " WHERE aa.no_critmod = a.no_critmod AND aa.no_libtaille = a.no_libtaille{0} " +
                                                            " AND dv.t_typeent = " + norteRo.Metier.Mouvement.MetierMvtEnteteBase.CST_T_TYPEENT_SAISONNISATION +
                                                            " and a.no_magasin = ev.no_magasin AND ev.datevaleur >= (SELECT min(date_ent) FROM detmvt AS dd " +
                                                            "   LEFT JOIN ligmvt AS ld USING(no_ligmvt) " +
                                                            "   LEFT JOIN entmvt AS ed USING(no_entmvt) " +
                                                            "   LEFT JOIN article AS aa USING(no_article) " +
                                                            "   WHERE aa.no_critmod = a.no_critmod AND  dd.t_flag_type <= 63 and ed.no_collection = co.no_collection)" +
                                                        "), 0)",
                                                        //qvs
                                                        "COALESCE((SELECT SUM(qt_vte) FROM detvte AS dv " +
                                                        " LEFT JOIN ligvte AS lv USING(no_ligvte) " +
                                                        " LEFT JOIN entvte AS ev USING(no_entvte) " +
                                                            " LEFT JOIN article AS aa USING(no_article) " +
                                                         " WHERE aa.no_critmod = a.no_critmod AND aa.no_libtaille = a.no_libtaille{0} " +
                                                            "   AND ev.date_vte >= (SELECT min(date_ent) FROM detmvt AS dd " +
                                                            "   LEFT JOIN ligmvt AS ld USING(no_ligmvt) " +
                                                            "   LEFT JOIN entmvt AS ed USING(no_entmvt) " +
                                                            "   LEFT JOIN article AS aa USING(no_article) " +
                                                            "   WHERE aa.no_critmod = a.no_critmod AND dd.t_flag_type <= 63 and ed.no_collection = co.no_collection) AND dv.statutvte <> " + norteRo.Metier.Vente.MetierVenteEnteteBase.CST_STATUTVTE_RABAIS + "), 0)"
                                                ),
                                                    _AllMag ? " and aa.no_magasin = a.no_magasin" : string.Format(" and aa.no_magasin = '{0}'", EchapperSql(_No_Magasin)));

                            break;
                        }
                }

                #region Masquer ou montrer les prix
                // Cost columns are hidden when there is no replicator, no current rights, or the
                // RECUP_STOCKARRIERE_PA right is missing; this method does not show them again.
                if (LienSGBDM.SGBDM.Replicateur?.CurrentRights == null || !LienSGBDM.SGBDM.Replicateur.CurrentRights.ContainsAll(CSTRights.RECUP_STOCKARRIERE_PA))
                {
                    Browse1.BeginUpdate();
                    try
                    {
                        bPa.NonVisible = true;
                        bPamp.NonVisible = true;
                        bPaStock.NonVisible = true;
                        bPa_HC.NonVisible = true;
                    }
                    finally
                    {
                        Browse1.EndUpdate();
                    }
                }
                #endregion

                // A hidden form only records the new SQL; the query runs on a later call made
                // while it is visible.
                if (IsVisible)
                {

                    // A tracking-mode change alters the SELECT but not the WHERE clause, so the
                    // cache key is cleared to make UpdateData reload anyway.
                    if (this.oldModeleSuivi != (norteRo.Metier.Mouvement.MetierModele.ModeleSuivi)tabFicheStock.vModeleSuivie.SelectedItem)
                    {
                        this.oldModeleSuivi = (norteRo.Metier.Mouvement.MetierModele.ModeleSuivi)tabFicheStock.vModeleSuivie.SelectedItem;
                        this._CacheRef = "";
                    }

                    // The info panel reads the model list of the parent tab.
                    this.infoModele1.BrowseRef = tabFicheStock.BrowseCritmod;
                    this._BaseQuery = string.Format("a.no_critmod IN({0})",
                        RepCommon.StringSQL.GenerationIN(tabFicheStock.GetNoCritmods()));
                    // The size header row comes from the first selected model only; index 0 is
                    // read, so at least one model must be selected.
                    this.browse2.SqlWhereGT = string.Format("c.no_critmod = {0}", tabFicheStock.GetNoCritmods()[0]);

                    // From here on, a purchase-currency change also reloads browse2.
                    _PreLec = true;
                    UpdateData();
                }
            }

            base.ContextControlChanged(ContextControl, IsVisible);
        }

        /// <summary>
        /// Mis à jour des données à afficher
        /// </summary>
        private void UpdateData()
        {
            // Builds the WHERE clause from the model list plus, for a single store, that store;
            // for example, store 03 appends " and a.no_magasin = '03'".
            string newQuery = this._BaseQuery;

            if (!this._AllMag)
            {
                newQuery += string.Format(" and a.no_magasin = '{0}'", EchapperSql(this._No_Magasin));
            }

            // Reloads only when models are set and the clause differs from the last one sent, so
            // the same models and store twice in a row lead to a single read.
            if (this._BaseQuery != "" && this._CacheRef != newQuery)
            {
                this.browse2.SqlAddWhere = newQuery;
                this._CacheRef = newQuery;
                this.browse2.GeneListe();
            }
        }

        /// <summary>
        /// Double les apostrophes d'une valeur insérée dans une chaîne SQL
        /// </summary>
        private static string EchapperSql(string valeur)
        {
            // Doubles each quote so that a value like l'an becomes l''an inside quotes; null gives
            // an empty string.
            return valeur == null ? "" : valeur.Replace("'", "''");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                    this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Detail));
            this.browse2 = new Browse.Browse();
            this.browseColumnHeader1 = new Browse.BrowseColumnHeader();
            this.browseColumnHeader2 = new Browse.BrowseColumnHeader();
            this.bStyle1 = new Listes.BStyle();
            this.bStyle2 = new Listes.BStyle();
            this.bStyle3 = new Listes.BStyle();
            this.bStyle4 = new Listes.BStyle();
            this.bStyle5 = new Listes.BStyle();
            this.Browse1 = new Browse.Browse();
            this.bPa_HC = new Browse.BrowseColumnHeader();
            this.bPa = new Browse.BrowseColumnHeader();
            this.bPamp = new Browse.BrowseColumnHeader();
            this.bPva = new Browse.BrowseColumnHeader();
            this.bPaStock = new Browse.BrowseColumnHeader();
            this.bDate1 = new Browse.BrowseColumnHeader();
            this.bDate2 = new Browse.BrowseColumnHeader();
            this.bPre_Pa2 = new Browse.BrowseColumnHeader();
            this.bPa2 = new Browse.BrowseColumnHeader();
            this.bPamp2 = new Browse.BrowseColumnHeader();
            this.vPanel1 = new VegaControl.VPanel();
            this.vPanel2 = new VegaControl.VPanel();
            this.vPanel3 = new VegaControl.VPanel();
            this.monnaiesAchat1 = new MonnaiesAchat();
            this.bPvaht = new Browse.BrowseColumnHeader();
            this.vPanel2.SuspendLayout();
            this.vPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // browse2
            // 
            this.browse2.ActiveGroupeBy = true;
            this.browse2.ActiveLecture = false;
            this.browse2.ActiveSelection = false;
            this.browse2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browse2.BackColor_ligne1 = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(232)))), ((int)(((byte)(255)))));
            this.browse2.BackColor_ligne2 = System.Drawing.SystemColors.Window;
            this.browse2.BClone = null;
            this.browse2.BCreer = null;
            this.browse2.BLien = null;
            this.browse2.BModifier = null;
            this.browse2.BSelect = null;
            this.browse2.BSupprimer = null;
            this.browse2.ColorDisable = System.Drawing.SystemColors.GrayText;
            this.browse2.ColorFondTotal = System.Drawing.SystemColors.Window;
            this.browse2.ColorGrille = System.Drawing.Color.LightGray;
            this.browse2.ColorPreSelectFond = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(242)))), ((int)(((byte)(250)))));
            this.browse2.ColorSelectContour = System.Drawing.SystemColors.Highlight;
            this.browse2.ColorSelectFond = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(219)))), ((int)(((byte)(248)))));
            this.browse2.ColorTotal = System.Drawing.SystemColors.WindowText;
            this.browse2.Columns.AddRange(new Listes.BColumnHeader[] {
            this.browseColumnHeader1,
            this.browseColumnHeader2});
            this.browse2.CreeGT = true;
            this.browse2.FenetrePop = false;
            this.browse2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browse2.ForeColor_ligne1 = System.Drawing.SystemColors.WindowText;
            this.browse2.ForeColor_ligne2 = System.Drawing.SystemColors.WindowText;
            this.browse2.GuidBrowse = "{7240E644-A0FA-4155-9EF1-F8627B930A5E}";
            this.browse2.LinkedTabForms = null;
            this.browse2.Location = new System.Drawing.Point(0, 3);
            this.browse2.Metro = false;
            this.browse2.Name = "browse2";
            this.browse2.NomDeSauveGarde = "Fs Critère détail";
            this.browse2.SelectNiveauTree = 0;
            this.browse2.Size = new System.Drawing.Size(944, 131);
            this.browse2.SqlAddColSelect = resources.GetString("browse2.SqlAddColSelect");
            this.browse2.SqlADispoGT = "c.t_dispo";
            this.browse2.SqlChampDeReference = "c.no_critmod";
            this.browse2.SqlChampGT = "lt.libelle";
            this.browse2.SqlDispoGT = "dp.dispo, dp.dispopack, dp.date_dispo, dp.date_dispopack, dp.date_mep, dp.vractaille" +
                "";
            this.browse2.SQLLien = "";
            this.browse2.SqlNoGT = "lt.no_grille_taille";
            this.browse2.SqlOrderGT = "lt.ordre";
            this.browse2.SqlTableGT = resources.GetString("browse2.SqlTableGT");
            this.browse2.StyleCase.AddRange(new Listes.BStyle[] {
            this.bStyle1,
            this.bStyle2,
            this.bStyle3,
            this.bStyle4,
            this.bStyle5});
            this.browse2.SupportLocalization = false;
            this.browse2.TabIndex = 0;
            this.browse2.TailleHeader = 20;
            this.browse2.Tailleligne = 18;
            this.browse2.TailleSupHeader = 20;
            this.vToolTip.SetToolTip(this.browse2, "");
            this.browse2.TreeColumn = null;
            this.browse2.TypeFormSaisie = "";
            //             
            // browse2.AvantAddColonneTaille
            //             
            this.browse2.AvantAddColonneTaille += new Listes.PEventAddColonneTaille(this.browse2_AvantAddColonneTaille);
            this.browse2.ApresConstructionListe += new Listes.EventBrowse(this.browse2_ApresConstructionListe);
            // 
            // browseColumnHeader1
            // 
            this.browseColumnHeader1.AutoGt = true;
            this.browseColumnHeader1.AutoTrie = false;
            this.browseColumnHeader1.ChampSQL = "''";
            this.browseColumnHeader1.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeader1.ColForeColor = System.Drawing.Color.Black;
            this.browseColumnHeader1.ColorFix = true;
            this.browseColumnHeader1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeader1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.browseColumnHeader1.IconPackImg = null;
            this.browseColumnHeader1.ListView = this.browse2;
            this.browseColumnHeader1.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.browseColumnHeader1.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeader1.Text = "Taille";
            this.browseColumnHeader1.Width = 88;
            // 
            // browseColumnHeader2
            // 
            this.browseColumnHeader2.AutoGt = true;
            this.browseColumnHeader2.AutoTrie = false;
            this.browseColumnHeader2.ChampSQL = "''";
            this.browseColumnHeader2.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.browseColumnHeader2.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeader2.ColForeColor = System.Drawing.Color.Black;
            this.browseColumnHeader2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeader2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.browseColumnHeader2.FormatChamp = RepCommon.ColumnCasing.NumQtePrixHT;
            this.browseColumnHeader2.IconPackImg = null;
            this.browseColumnHeader2.ListView = this.browse2;
            this.browseColumnHeader2.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.browseColumnHeader2.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeader2.Text = "Total";
            this.browseColumnHeader2.Width = 50;
            // 
            // bStyle1
            // 
            this.bStyle1.BackColor = System.Drawing.Color.White;
            this.bStyle1.CadreColor = System.Drawing.Color.Black;
            this.bStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bStyle1.IconPackImg = null;
            this.bStyle1.IconSize = 32;
            this.bStyle1.SelectBackColor = System.Drawing.SystemColors.Highlight;
            this.bStyle1.SelectFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bStyle1.SelectForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // bStyle2
            // 
            this.bStyle2.BackColor = System.Drawing.Color.White;
            this.bStyle2.CadreColor = System.Drawing.Color.Black;
            this.bStyle2.ColorStyleDefaut = false;
            this.bStyle2.EcritureStyleDefaut = false;
            this.bStyle2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bStyle2.IconPackImg = null;
            this.bStyle2.IconSize = 32;
            this.bStyle2.SelectBackColor = System.Drawing.SystemColors.Highlight;
            this.bStyle2.SelectFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bStyle2.SelectForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // bStyle3
            // 
            this.bStyle3.BackColor = System.Drawing.Color.White;
            this.bStyle3.CadreColor = System.Drawing.Color.Black;
            this.bStyle3.ColorStyleDefaut = false;
            this.bStyle3.EcritureStyleDefaut = false;
            this.bStyle3.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bStyle3.ForeColor = System.Drawing.Color.MediumVioletRed;
            this.bStyle3.IconPackImg = null;
            this.bStyle3.IconSize = 32;
            this.bStyle3.SelectBackColor = System.Drawing.SystemColors.Highlight;
            this.bStyle3.SelectFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bStyle3.SelectForeColor = System.Drawing.Color.Black;
            this.bStyle3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // bStyle4
            // 
            this.bStyle4.BackColor = System.Drawing.Color.White;
            this.bStyle4.CadreColor = System.Drawing.Color.Black;
            this.bStyle4.ColorStyleDefaut = false;
            this.bStyle4.EcritureStyleDefaut = false;
            this.bStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bStyle4.IconPackImg = null;
            this.bStyle4.IconSize = 32;
            this.bStyle4.SelectBackColor = System.Drawing.SystemColors.Highlight;
            this.bStyle4.SelectFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bStyle4.SelectForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // bStyle5
            // 
            this.bStyle5.BackColor = System.Drawing.Color.White;
            this.bStyle5.CadreColor = System.Drawing.Color.Black;
            this.bStyle5.ColorStyleDefaut = false;
            this.bStyle5.EcritureStyleDefaut = false;
            this.bStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bStyle5.IconPackImg = null;
            this.bStyle5.IconSize = 32;
            this.bStyle5.SelectBackColor = System.Drawing.SystemColors.Highlight;
            this.bStyle5.SelectFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bStyle5.SelectForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // Browse1
            // 
            this.Browse1.ActiveLecture = false;
            this.Browse1.ActiveSelection = false;
            this.Browse1.BackColor_ligne1 = System.Drawing.Color.White;
            this.Browse1.BackColor_ligne2 = System.Drawing.Color.White;
            this.Browse1.BClone = null;
            this.Browse1.BCreer = null;
            this.Browse1.BLien = null;
            this.Browse1.BModifier = null;
            this.Browse1.BSelect = null;
            this.Browse1.BSupprimer = null;
            this.Browse1.ColorDisable = System.Drawing.SystemColors.GrayText;
            this.Browse1.ColorFondTotal = System.Drawing.SystemColors.Window;
            this.Browse1.ColorGrille = System.Drawing.Color.LightGray;
            this.Browse1.ColorPreSelectFond = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(242)))), ((int)(((byte)(250)))));
            this.Browse1.ColorSelectContour = System.Drawing.SystemColors.Highlight;
            this.Browse1.ColorSelectFond = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(219)))), ((int)(((byte)(248)))));
            this.Browse1.ColorTotal = System.Drawing.SystemColors.WindowText;
            this.Browse1.Columns.AddRange(new Listes.BColumnHeader[] {
            this.bPa_HC,
            this.bPa,
            this.bPamp,
            this.bPva,
            this.bPvaht,
            this.bPaStock,
            this.bDate1,
            this.bDate2,
            this.bPre_Pa2,
            this.bPa2,
            this.bPamp2});
            this.Browse1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Browse1.FenetrePop = false;
            this.Browse1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Browse1.ForeColor_ligne1 = System.Drawing.SystemColors.WindowText;
            this.Browse1.ForeColor_ligne2 = System.Drawing.SystemColors.WindowText;
            this.Browse1.GuidBrowse = "{D088068E-7204-421F-A56F-D00B50078079}";
            this.Browse1.LigneColorFix = true;
            this.Browse1.LinkedTabForms = null;
            this.Browse1.Location = new System.Drawing.Point(0, 0);
            this.Browse1.Metro = false;
            this.Browse1.Name = "Browse1";
            this.Browse1.NomDeSauveGarde = "Fs Critère total";
            this.Browse1.SelectNiveauTree = 0;
            this.Browse1.Size = new System.Drawing.Size(944, 51);
            this.Browse1.SQLLien = "";
            this.Browse1.SupportLocalization = false;
            this.Browse1.TabIndex = 0;
            this.Browse1.TabStop = false;
            this.Browse1.TailleHeader = 20;
            this.Browse1.Tailleligne = 18;
            this.Browse1.TailleSupHeader = 20;
            this.Browse1.Text = "Browse1";
            this.vToolTip.SetToolTip(this.Browse1, "");
            this.Browse1.TreeColumn = null;
            this.Browse1.TypeFormSaisie = "";
            //             
            // Browse1.ApresRestaureColonnes
            //             
            this.Browse1.ApresRestaureColonnes += new System.EventHandler(this.browse1_ApresRestaureColonnes);
            //             
            // Browse1.ChangeVisibleHScrollbar
            //             
            this.Browse1.ChangeVisibleHScrollbar += new System.EventHandler(this.browse1_ChangeVisibleHScrollbar);
            // 
            // bPa_HC
            // 
            this.bPa_HC.AutoGt = true;
            this.bPa_HC.AutoTrie = false;
            this.bPa_HC.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bPa_HC.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPa_HC.ColForeColor = System.Drawing.Color.Black;
            this.bPa_HC.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPa_HC.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bPa_HC.FormatChamp = RepCommon.ColumnCasing.NumPrixEuro;
            this.bPa_HC.IconPackImg = null;
            this.bPa_HC.InfoToolTip = "Prix catalogue fournisseur";
            this.bPa_HC.ListView = this.Browse1;
            this.bPa_HC.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bPa_HC.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPa_HC.Text = "P.C.F.H.T.";
            this.bPa_HC.Width = 90;
            // 
            // bPa
            // 
            this.bPa.AutoGt = true;
            this.bPa.AutoTrie = false;
            this.bPa.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bPa.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPa.ColForeColor = System.Drawing.Color.Black;
            this.bPa.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPa.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bPa.FormatChamp = RepCommon.ColumnCasing.NumPrixEuro;
            this.bPa.IconPackImg = null;
            this.bPa.InfoToolTip = "Prix d\'achat avec coefficient";
            this.bPa.ListView = this.Browse1;
            this.bPa.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bPa.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPa.Text = "P.A.H.T.";
            this.bPa.Width = 115;
            // 
            // bPamp
            // 
            this.bPamp.AutoGt = true;
            this.bPamp.AutoTrie = false;
            this.bPamp.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bPamp.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPamp.ColForeColor = System.Drawing.Color.Black;
            this.bPamp.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPamp.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bPamp.FormatChamp = RepCommon.ColumnCasing.NumPrixEuro;
            this.bPamp.IconPackImg = null;
            this.bPamp.InfoToolTip = "Prix d\'achat moyen pondéré H.T. Calcul sur le prix de revient";
            this.bPamp.ListView = this.Browse1;
            this.bPamp.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bPamp.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPamp.Text = "P.A.M.P.";
            this.bPamp.Width = 91;
            // 
            // bPva
            // 
            this.bPva.AutoGt = true;
            this.bPva.AutoTrie = false;
            this.bPva.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bPva.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPva.ColForeColor = System.Drawing.Color.Black;
            this.bPva.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPva.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bPva.FormatChamp = RepCommon.ColumnCasing.NumPrixEuro;
            this.bPva.IconPackImg = null;
            this.bPva.InfoToolTip = "Prix de vente unitaire moyen T.T.C.";
            this.bPva.ListView = this.Browse1;
            this.bPva.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bPva.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPva.Text = "PV TTC";
            this.bPva.Width = 105;
            // 
            // bPaStock
            // 
            this.bPaStock.AutoGt = true;
            this.bPaStock.AutoTrie = false;
            this.bPaStock.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bPaStock.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPaStock.ColForeColor = System.Drawing.Color.Black;
            this.bPaStock.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPaStock.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bPaStock.FormatChamp = RepCommon.ColumnCasing.NumPrixEuro;
            this.bPaStock.IconPackImg = null;
            this.bPaStock.InfoToolTip = "Prix d\'achat du stock H.T.";
            this.bPaStock.ListView = this.Browse1;
            this.bPaStock.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bPaStock.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPaStock.Text = "P.A. du Stock";
            this.bPaStock.Width = 119;
            // 
            // bDate1
            // 
            this.bDate1.AutoGt = true;
            this.bDate1.AutoTrie = false;
            this.bDate1.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bDate1.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bDate1.ColForeColor = System.Drawing.Color.Black;
            this.bDate1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bDate1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bDate1.FormatChamp = RepCommon.ColumnCasing.VideQDate;
            this.bDate1.IconPackImg = null;
            this.bDate1.ListView = this.Browse1;
            this.bDate1.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bDate1.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bDate1.Text = "Première date de réception";
            this.bDate1.Width = 101;
            // 
            // bDate2
            // 
            this.bDate2.AutoGt = true;
            this.bDate2.AutoTrie = false;
            this.bDate2.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bDate2.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bDate2.ColForeColor = System.Drawing.Color.Black;
            this.bDate2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bDate2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bDate2.FormatChamp = RepCommon.ColumnCasing.VideQDate;
            this.bDate2.IconPackImg = null;
            this.bDate2.ListView = this.Browse1;
            this.bDate2.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bDate2.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bDate2.Text = "Dernière date de réception";
            this.bDate2.VideSiDouble = true;
            this.bDate2.Width = 101;
            // 
            // bPre_Pa2
            // 
            this.bPre_Pa2.AutoGt = true;
            this.bPre_Pa2.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bPre_Pa2.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPre_Pa2.ColForeColor = System.Drawing.Color.Black;
            this.bPre_Pa2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPre_Pa2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bPre_Pa2.FormatChamp = RepCommon.ColumnCasing.NumQBoolPrixSansSymHT;
            this.bPre_Pa2.IconPackImg = null;
            this.bPre_Pa2.InfoToolTip = "Premier prix d\'achat en monnaie d\'achat";
            this.bPre_Pa2.ListView = this.Browse1;
            this.bPre_Pa2.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bPre_Pa2.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPre_Pa2.Text = "Premier prix d\'achat";
            this.bPre_Pa2.VideSiDouble = true;
            this.bPre_Pa2.Width = 90;
            // 
            // bPa2
            // 
            this.bPa2.AutoGt = true;
            this.bPa2.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bPa2.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPa2.ColForeColor = System.Drawing.Color.Black;
            this.bPa2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPa2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bPa2.FormatChamp = RepCommon.ColumnCasing.NumQBoolPrixSansSymHT;
            this.bPa2.IconPackImg = null;
            this.bPa2.InfoToolTip = "Prix d\'achat en cours en monnaie d\'achat";
            this.bPa2.ListView = this.Browse1;
            this.bPa2.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bPa2.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPa2.Text = "Prix d\'achat en cours";
            this.bPa2.Width = 90;
            // 
            // bPamp2
            // 
            this.bPamp2.AutoGt = true;
            this.bPamp2.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bPamp2.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPamp2.ColForeColor = System.Drawing.Color.Black;
            this.bPamp2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPamp2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bPamp2.FormatChamp = RepCommon.ColumnCasing.NumQBoolPrixSansSymHT;
            this.bPamp2.IconPackImg = null;
            this.bPamp2.InfoToolTip = "Prix d\'achat moyen pondéré H.T. Calcul sur le prix d\'achat hors coefficient de la " +
    "monnaie d\'achat";
            this.bPamp2.ListView = this.Browse1;
            this.bPamp2.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bPamp2.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPamp2.Text = "PA.Moy";
            this.bPamp2.Width = 90;
            // 
            // vPanel1
            // 
            this.vPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.vPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.vPanel1.Location = new System.Drawing.Point(0, 0);
            this.vPanel1.Name = "vPanel1";
            this.vPanel1.Size = new System.Drawing.Size(944, 37);
            this.vPanel1.TabIndex = 7;
            this.vToolTip.SetToolTip(this.vPanel1, "");
            this.vPanel1.Visible = false;
            // 
            // vPanel2
            // 
            this.vPanel2.BackColor = System.Drawing.SystemColors.Control;
            this.vPanel2.Controls.Add(this.Browse1);
            this.vPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.vPanel2.Location = new System.Drawing.Point(0, 37);
            this.vPanel2.Name = "vPanel2";
            this.vPanel2.Size = new System.Drawing.Size(944, 51);
            this.vPanel2.TabIndex = 8;
            this.vToolTip.SetToolTip(this.vPanel2, "");
            // 
            // vPanel3
            // 
            this.vPanel3.AutoScroll = true;
            this.vPanel3.BackColor = System.Drawing.SystemColors.Control;
            this.vPanel3.Controls.Add(this.monnaiesAchat1);
            this.vPanel3.Controls.Add(this.browse2);
            this.vPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vPanel3.Location = new System.Drawing.Point(0, 88);
            this.vPanel3.Name = "vPanel3";
            this.vPanel3.Size = new System.Drawing.Size(944, 163);
            this.vPanel3.TabIndex = 9;
            this.vToolTip.SetToolTip(this.vPanel3, "");
            // 
            // monnaiesAchat1
            // 
            this.monnaiesAchat1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.monnaiesAchat1.BackColor = System.Drawing.SystemColors.Control;
            this.monnaiesAchat1.Check = false;
            this.monnaiesAchat1.Choix = "";
            this.monnaiesAchat1.Location = new System.Drawing.Point(0, 142);
            this.monnaiesAchat1.Name = "monnaiesAchat1";
            this.monnaiesAchat1.Size = new System.Drawing.Size(305, 21);
            this.monnaiesAchat1.TabIndex = 3;
            this.vToolTip.SetToolTip(this.monnaiesAchat1, "");
            //             
            // monnaiesAchat1.EvChangement
            //             
            this.monnaiesAchat1.EvChangement += new System.EventHandler(this.monnaiesAchat1_EvChangement);
            // 
            // bPvaht
            // 
            this.bPvaht.AutoGt = true;
            this.bPvaht.AutoTrie = false;
            this.bPvaht.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bPvaht.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPvaht.ColForeColor = System.Drawing.Color.Black;
            this.bPvaht.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPvaht.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bPvaht.FormatChamp = RepCommon.ColumnCasing.NumPrixEuro;
            this.bPvaht.IconPackImg = null;
            this.bPvaht.InfoToolTip = "Prix de vente unitaire moyen HT";
            this.bPvaht.ListView = this.Browse1;
            this.bPvaht.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bPvaht.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bPvaht.Text = "PV HT";
            this.bPvaht.Width = 105;
            // 
            // Detail
            // 
            this.Controls.Add(this.vPanel3);
            this.Controls.Add(this.vPanel2);
            this.Controls.Add(this.vPanel1);
            this.FormHeight = 300;
            this.FormMinimumSize = new System.Drawing.Size(554, 300);
            this.FormSize = new System.Drawing.Size(554, 300);
            this.FormWidth = 554;
            this.Name = "Detail";
            this.NomDeSauveGarde = "";
            this.Size = new System.Drawing.Size(944, 251);
            this.Titre = "Détail";
            this.vToolTip.SetToolTip(this, "");
            this.Close += new System.EventHandler(this.Detail_Close);
            //             
            // Detail.EventEncrage
            //             
            this.EventEncrage += new AvForm.FormFlottante.TabForm.EventMoveEncrage(this.Detail_EventEncrage);
            //             
            // Detail.EventFlottant
            //             
            this.EventFlottant += new AvForm.FormFlottante.TabForm.EventMoveEncrage(this.Detail_EventFlottant);
            this.vPanel2.ResumeLayout(false);
            this.vPanel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Browse.Browse browse2;
        private Browse.BrowseColumnHeader browseColumnHeader1;
        private Browse.BrowseColumnHeader browseColumnHeader2;
        private Listes.BStyle bStyle1;
        private Listes.BStyle bStyle2;
        private Listes.BStyle bStyle3;
        private Browse.Browse Browse1;
        private Browse.BrowseColumnHeader bPa;
        private Browse.BrowseColumnHeader bPamp;
        private Browse.BrowseColumnHeader bPva;
        private Browse.BrowseColumnHeader bPaStock;
        private Browse.BrowseColumnHeader bDate2;
        private Listes.BStyle bStyle4;
        private Listes.BStyle bStyle5;
        /// <summary>
        /// Public, and created in the constructor rather than by InitializeComponent.
        /// </summary>
        public IModele infoModele1;
        private Browse.BrowseColumnHeader bDate1;
        private VegaControl.VPanel vPanel1;
        private VegaControl.VPanel vPanel2;
        private VegaControl.VPanel vPanel3;
        private Browse.BrowseColumnHeader bPa_HC;
        private MonnaiesAchat monnaiesAchat1;
        private Browse.BrowseColumnHeader bPre_Pa2;
        private Browse.BrowseColumnHeader bPa2;
        private Browse.BrowseColumnHeader bPamp2;
        private Browse.BrowseColumnHeader bPvaht;
        /// <summary>
        /// Disposed in Dispose when not null.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Last tracking mode seen while visible; ContextControlChanged compares against it to
        /// clear _CacheRef.
        /// </summary>
        private norteRo.Metier.Mouvement.MetierModele.ModeleSuivi oldModeleSuivi;

        /// <summary>
        /// Called by browse2 for each row read, with the lines built so far; items[0] is the first
        /// line of the list and becomes the first total row. Rows are grouped per size and store
        /// among others, so several rows can add into the same size column.
        /// </summary>
        private void FormatDetail(System.Data.IDataReader Reader, int l,
            BrowseColumnHeader[] TmpTableColAdd, Listes.BListViewItemCollection items, Listes.BListViewItem Item)
        {
            // With ?., a missing replicator or licence makes the comparison false, which selects
            // the multi-store layout. The mono-store layout has 10 rows; the multi-store one has
            // 16, adding internal orders ±, transfers ± and transit ±.
            var isMonoMag = LienSGBDM.SGBDM.Replicateur?.CurrentLicence?.Magasins <= 1;
            var Nb = isMonoMag ? 10 : 16;

            // Same lock as the Browse1 rebuild in browse2_ApresConstructionListe, so the price
            // sums are not read while they are being added.
            lock (_DicPrix)
            {
                // Only the first line exists at the first callback of a build, which is when the
                // fixed rows are created; later callbacks skip this block.
                if (items.Count == 1)
                {
                    //Première itération, on créée les lignes de totaux
                    for (int i = 0; i < Nb; i++)
                    {
                        // Each new row gets as many cells as the first line and copies that line's
                        // value in the slot at index browse2.Columns.Count.
                        Listes.BListViewItem ligneTotal = new Listes.BListViewItem();
                        ligneTotal.data = new Listes.BListViewModule[items[0].data.Length];
                        ligneTotal.data[browse2.Columns.Count].Donnee = items[0].data[browse2.Columns.Count].Donnee;
                        items.Add(ligneTotal);
                    }
                    // After the loop there are Nb + 1 lines; labels go on the first Nb, and the
                    // last one is removed after the build. j follows the same row order as the
                    // quantity additions below and the reads in browse2_ApresConstructionListe, so
                    // a label added or moved here must be matched in both.
                    int j = 0;

                    this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.StockDepart);
                    items[j++].data[0].Text = LoadResources.LoadPack.Translate("Stock début");

                    this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.CommandesFournisseur);
                    items[j++].data[0].Text = LoadResources.LoadPack.Translate("Commandes fournisseur");

                    if (!isMonoMag)
                    {
                        this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.CommandesInternes_pos);
                        items[j++].data[0].Text = LoadResources.LoadPack.Translate("Commandes internes +");

                        this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.CommandesInternes_neg);
                        items[j++].data[0].Text = LoadResources.LoadPack.Translate("Commandes internes -");
                    }

                    this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.Receptions);
                    items[j++].data[0].Text = LoadResources.LoadPack.Translate("Réceptions");

                    if (!isMonoMag)
                    {
                        this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.TransfertEntree);
                        items[j++].data[0].Text = LoadResources.LoadPack.Translate("Transferts +");

                        this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.TransfertSortie);
                        items[j++].data[0].Text = LoadResources.LoadPack.Translate("Transferts -");

                        this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.TransitEntree);
                        items[j++].data[0].Text = LoadResources.LoadPack.Translate("Transit +");

                        this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.TransitSortie);
                        items[j++].data[0].Text = LoadResources.LoadPack.Translate("Transit -");
                    }

                    this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.Ventes);
                    items[j++].data[0].Text = LoadResources.LoadPack.Translate("Ventes");

                    this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.VentesSansStock);
                    items[j++].data[0].Text = LoadResources.LoadPack.Translate("Ventes au rabais");

                    this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.Stocks);
                    items[j++].data[0].Text = LoadResources.LoadPack.Translate("Stocks");

                    this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.StockRotation);
                    items[j++].data[0].Text = LoadResources.LoadPack.Translate("Performance des ventes sur le total du stock");

                    this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.VentesRotation);
                    items[j++].data[0].Text = LoadResources.LoadPack.Translate("Performance des ventes sur le total des ventes");

                    this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.StocksAlertes);
                    items[j++].data[0].Text = LoadResources.LoadPack.Translate("Stocks d'alerte");

                    this._CouleurAnalyse.AffectCouleur(items[j], Listes.CouleurAnalyse.InfoCouleur.StocksMin);
                    items[j++].data[0].Text = LoadResources.LoadPack.Translate("Commandes client en cours");

                    // A new build drops the price sums of the previous model.
                    this._DicPrix.Clear();

                    // Unit and unit sizes are taken from the first row only and used for the whole
                    // model.
                    this._systememetrique = (SystemeMetrique)Reader.GetValue(Reader.GetOrdinal("unite"));
                    this._tailleenvente = (int)Reader.GetValue(Reader.GetOrdinal("tailleenvente"));
                    this._tailleenachat = (int)Reader.GetValue(Reader.GetOrdinal("tailleenachat"));
                }

                //Mise a jour des prix
                var symbole = Reader.GetString(Reader.GetOrdinal("symbole"));

                // One DonneePrix per store currency symbol; rows from stores with different
                // currencies give separate Browse1 lines.
                if (!_DicPrix.ContainsKey(symbole))
                {
                    _DicPrix.Add(symbole, new DonneePrix());
                }

                this._Date1 = Reader.GetDateTime(Reader.GetOrdinal("premiere_date_liv"));
                this._Date2 = Reader.GetDateTime(Reader.GetOrdinal("derniere_date_liv"));
                this._DicPrix[symbole]._SumPahc += Reader.GetDecimal(Reader.GetOrdinal("pa_hc"));
                // pa can be NULL because the query turns zero prices into NULL before averaging;
                // such rows add 0 but still count in _SumTaille.
                this._DicPrix[symbole]._SumPa += Reader.IsDBNull(Reader.GetOrdinal("pa")) ? 0 : Reader.GetDecimal(Reader.GetOrdinal("pa"));
                this._DicPrix[symbole]._SumPamp += Reader.GetDecimal(Reader.GetOrdinal("pampm"));
                this._DicPrix[symbole]._SumPv += Reader.GetDecimal(Reader.GetOrdinal("pv"));
                this._DicPrix[symbole]._SumPvht += Reader.GetDecimal(Reader.GetOrdinal("pvht"));
                this._DicPrix[symbole]._SumPast += Reader.GetDecimal(Reader.GetOrdinal("past"));
                this._DicPrix[symbole]._SumPre_Pa2 += Reader.GetDecimal(Reader.GetOrdinal("pre_pa2"));
                this._DicPrix[symbole]._SumPa_HC2 += Reader.GetDecimal(Reader.GetOrdinal("pa_hc2"));
                this._DicPrix[symbole]._SumPamp2 += Reader.GetDecimal(Reader.GetOrdinal("pamp2"));
                this._DicPrix[symbole]._Sym = Reader.GetString(Reader.GetOrdinal("sym"));
                this._DicPrix[symbole]._Symbole = Reader.GetString(Reader.GetOrdinal("symbole"));

                // Number of rows added for this symbol, used as the divisor of the averaged
                // prices.
                this._DicPrix[symbole]._SumTaille++;

                // lt.ordre starts at 1: ordre 3 reads slot 2 of TmpTableColAdd. A null slot means
                // the size has no column, so only its prices are counted.
                var ordre = Reader.GetInt32(Reader.GetOrdinal("ordre")) - 1;


                if (TmpTableColAdd[ordre] != null)
                {
                    int col = TmpTableColAdd[ordre].Index;

                    //Initialisation des totaux (pour forcer double vide au départ)
                    if ((object[])items[0].data[col].Donnees == null)
                    {
                        for (int i = 0; i < Nb; i++)
                        {
                            for (int aux = 1; aux < browse2.Columns.Count; aux++)
                            {
                                items[i].data[aux].donnee = new object[] { 0, "" };
                            }
                        }
                    }

                    //Incrémentation des totaux
                    int numColone = 0;
                    // Each cell holds {running total, display text}; for example, 4 already stored
                    // plus std 3 gives {7, AfficheQte(unit, 7, tailleenvente)}. The rows are, in
                    // order: std, cde, qlv, qvt, qvs, stock, two ratio rows, qsm and qrev. The
                    // multi-store layout inserts qcip and qcim after cde, and qrc, qrd, qtrarep
                    // and qtraem after qlv.
                    long aux2 = Convert.ToInt64(((object[])items[numColone].data[col].Donnees)[0]) + Listes.BListView.ConvertEntier(Reader.GetValue(Reader.GetOrdinal("std")));
                    items[numColone++].data[col].donnee = new object[] { aux2, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, aux2, _tailleenvente) };

                    aux2 = Convert.ToInt64(((object[])items[numColone].data[col].Donnees)[0]) + Listes.BListView.ConvertEntier(Reader.GetValue(Reader.GetOrdinal("cde")));
                    items[numColone++].data[col].donnee = new object[] { aux2, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, aux2, _tailleenvente) };

                    if (!isMonoMag)
                    {
                        aux2 = Convert.ToInt64(((object[])items[numColone].data[col].Donnees)[0]) + Listes.BListView.ConvertEntier(Reader.GetValue(Reader.GetOrdinal("qcip")));
                        items[numColone++].data[col].donnee = new object[] { aux2, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, aux2, _tailleenvente) };

                        aux2 = Convert.ToInt64(((object[])items[numColone].data[col].Donnees)[0]) + Listes.BListView.ConvertEntier(Reader.GetValue(Reader.GetOrdinal("qcim")));
                        items[numColone++].data[col].donnee = new object[] { aux2, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, aux2, _tailleenvente) };
                    }

                    aux2 = Convert.ToInt64(((object[])items[numColone].data[col].Donnees)[0]) + Listes.BListView.ConvertEntier(Reader.GetValue(Reader.GetOrdinal("qlv")));
                    items[numColone++].data[col].donnee = new object[] { aux2, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, aux2, _tailleenvente) };

                    if (!isMonoMag)
                    {
                        aux2 = Convert.ToInt64(((object[])items[numColone].data[col].Donnees)[0]) + Listes.BListView.ConvertEntier(Reader.GetValue(Reader.GetOrdinal("qrc")));
                        items[numColone++].data[col].donnee = new object[] { aux2, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, aux2, _tailleenvente) };

                        aux2 = Convert.ToInt64(((object[])items[numColone].data[col].Donnees)[0]) + Listes.BListView.ConvertEntier(Reader.GetValue(Reader.GetOrdinal("qrd")));
                        items[numColone++].data[col].donnee = new object[] { aux2, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, aux2, _tailleenvente) };

                        aux2 = Convert.ToInt64(((object[])items[numColone].data[col].Donnees)[0]) + Listes.BListView.ConvertEntier(Reader.GetValue(Reader.GetOrdinal("qtrarep")));
                        items[numColone++].data[col].donnee = new object[] { aux2, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, aux2, _tailleenvente) };

                        aux2 = Convert.ToInt64(((object[])items[numColone].data[col].Donnees)[0]) + Listes.BListView.ConvertEntier(Reader.GetValue(Reader.GetOrdinal("qtraem")));
                        items[numColone++].data[col].donnee = new object[] { aux2, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, aux2, _tailleenvente) };
                    }

                    aux2 = Convert.ToInt64(((object[])items[numColone].data[col].Donnees)[0]) + Listes.BListView.ConvertEntier(Reader.GetValue(Reader.GetOrdinal("qvt")));
                    items[numColone++].data[col].donnee = new object[] { aux2, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, aux2, _tailleenvente) };

                    aux2 = Convert.ToInt64(((object[])items[numColone].data[col].Donnees)[0]) + Listes.BListView.ConvertEntier(Reader.GetValue(Reader.GetOrdinal("qvs")));
                    items[numColone++].data[col].donnee = new object[] { aux2, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, aux2, _tailleenvente) };

                    aux2 = Convert.ToInt64(((object[])items[numColone].data[col].Donnees)[0]) + Listes.BListView.ConvertEntier(Reader.GetValue(Reader.GetOrdinal("stock")));
                    items[numColone++].data[col].donnee = new object[] { aux2, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, aux2, _tailleenvente) };

                    //3 couleurs  % en jour stock / pourcetage stock total (épuisement vient apres)
                    numColone++;
                    // The two ratio rows are filled by browse2_ApresConstructionListe, not summed
                    // here.
                    numColone++;

                    aux2 = Convert.ToInt64(((object[])items[numColone].data[col].Donnees)[0]) + Listes.BListView.ConvertEntier(Reader.GetValue(Reader.GetOrdinal("qsm")));
                    items[numColone++].data[col].donnee = new object[] { aux2, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, aux2, _tailleenvente) };

                    aux2 = Convert.ToInt64(((object[])items[numColone].data[col].Donnees)[0]) + Listes.BListView.ConvertEntier(Reader.GetValue(Reader.GetOrdinal("qrev")));
                    items[numColone++].data[col].donnee = new object[] { aux2, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, aux2, _tailleenvente) };
                }
            }
        }

        //Mise a jour des Pourcentages et des totaux = somme
        private void browse2_ApresConstructionListe(Object sender, Listes.EventBrowseArgs e)
        {
            // No line read means no total rows to work on.
            if (e.Items.Count <= 0)
            {
                return;
            }

            // Must choose the same layout as FormatDetail, since both walk the rows by position;
            // the extra line left after the Nb labelled rows is then removed.
            var isMonoMag = LienSGBDM.SGBDM.Replicateur.CurrentLicence.Magasins <= 1;
            //On supprime la dernière ligne sur les grilles pour la couleure en jaune (pas d'utilite)
            browse2.Items.RemoveAt(browse2.Items.Count - 1);

            // One sum per quantity row across all size columns. St_cf takes the first row and St_d
            // the second, and they are written back in the same order, so each total lands on its
            // own row.
            long St_d = 0;
            long St_cf = 0;
            long St_pi = 0;
            long St_ci = 0;
            long St_r = 0;
            long St_tp = 0;
            long St_tm = 0;
            long St_te = 0;
            long St_ts = 0;
            long St_v = 0;
            long St_vs = 0;
            long St_s = 0;
            long St_msm = 0;
            long St_rev = 0;

            // Per size: s holds the sales row (qvt), v the stock row and rum the qrev row, indexed
            // from the first size column.
            long[] v = new long[Parametre.CurrentUser.Params.LocalComportement.NombreMaxTaille];
            long[] s = new long[Parametre.CurrentUser.Params.LocalComportement.NombreMaxTaille];
            long[] rum = new long[Parametre.CurrentUser.Params.LocalComportement.NombreMaxTaille];
            int numColone = 0;

            //Je lance pour mes totaux
            for (int i = 2; i < browse2.Columns.Count; i++)
            {
                // Size columns start at index 2, since 0 is the label and 1 is the Total being
                // computed.
                numColone = 0;
                St_cf += System.Convert.ToInt64(((object[])e.Items[numColone++].data[i].Donnees)[0]);
                St_d += System.Convert.ToInt64(((object[])e.Items[numColone++].data[i].Donnees)[0]);
                if (!isMonoMag)
                {
                    St_pi += System.Convert.ToInt64(((object[])e.Items[numColone++].data[i].Donnees)[0]);
                    St_ci += System.Convert.ToInt64(((object[])e.Items[numColone++].data[i].Donnees)[0]);
                }
                St_r += System.Convert.ToInt64(((object[])e.Items[numColone++].data[i].Donnees)[0]);
                if (!isMonoMag)
                {
                    St_tp += System.Convert.ToInt64(((object[])e.Items[numColone++].data[i].Donnees)[0]);
                    St_tm += System.Convert.ToInt64(((object[])e.Items[numColone++].data[i].Donnees)[0]);
                    St_te += System.Convert.ToInt64(((object[])e.Items[numColone++].data[i].Donnees)[0]);
                    St_ts += System.Convert.ToInt64(((object[])e.Items[numColone++].data[i].Donnees)[0]);
                }

                // s is read before the index moves, so it takes the same cell that St_v adds.
                s[i - 2] = System.Convert.ToInt64(((object[])e.Items[numColone].data[i].Donnees)[0]);
                St_v += System.Convert.ToInt64(((object[])e.Items[numColone++].data[i].Donnees)[0]);

                St_vs += System.Convert.ToInt64(((object[])e.Items[numColone++].data[i].Donnees)[0]);

                v[i - 2] = System.Convert.ToInt64(((object[])e.Items[numColone].data[i].Donnees)[0]);
                St_s += System.Convert.ToInt64(((object[])e.Items[numColone++].data[i].Donnees)[0]);

                //On ne somme pas le nbjours
                numColone++;
                //Ni Le pourcentage au sein d'un modele
                numColone++;

                St_msm += System.Convert.ToInt64(((object[])e.Items[numColone++].data[i].Donnees)[0]);

                //REV
                rum[i - 2] = System.Convert.ToInt64(((object[])e.Items[numColone].data[i].Donnees)[0]);
                St_rev += System.Convert.ToInt64(((object[])e.Items[numColone++].data[i].Donnees)[0]);
            }


            //J'affecte mes totaux
            numColone = 0;
            // Totals go into column 1 of each row, in the order they were summed.
            e.Items[numColone++].data[1].Donnee = new object[] { St_cf, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, St_cf, _tailleenvente) };
            e.Items[numColone++].data[1].Donnee = new object[] { St_d, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, St_d, _tailleenvente) };
            if (!isMonoMag)
            {
                e.Items[numColone++].data[1].Donnee = new object[] { St_pi, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, St_pi, _tailleenvente) };
                e.Items[numColone++].data[1].Donnee = new object[] { St_ci, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, St_ci, _tailleenvente) };
            }
            e.Items[numColone++].data[1].Donnee = new object[] { St_r, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, St_r, _tailleenvente) };
            if (!isMonoMag)
            {
                e.Items[numColone++].data[1].Donnee = new object[] { St_tp, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, St_tp, _tailleenvente) };
                e.Items[numColone++].data[1].Donnee = new object[] { St_tm, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, St_tm, _tailleenvente) };
                e.Items[numColone++].data[1].Donnee = new object[] { St_te, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, St_te, _tailleenvente) };
                e.Items[numColone++].data[1].Donnee = new object[] { St_ts, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, St_ts, _tailleenvente) };
            }
            e.Items[numColone++].data[1].Donnee = new object[] { St_v, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, St_v, _tailleenvente) };
            e.Items[numColone++].data[1].Donnee = new object[] { St_vs, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, St_vs, _tailleenvente) };


            //Je lance pour les affectations pour pourcentage, sum, qte, qrc, qrd, qcip, qim, qdf, qtraep, qtraem, qvt, qvs, stock, qsm, qrev
            for (int i = 0; i < Parametre.CurrentUser.Params.LocalComportement.NombreMaxTaille; i++)
            {
                // Stops at the last size column present when the model has fewer sizes than
                // NombreMaxTaille.
                if (i + 2 >= browse2.Columns.Count)
                {
                    break;
                }
                // numColone now points at the stock row; each size keeps its own stock value
                // there.
                e.Items[numColone].data[i + 2].Donnee = new object[] { v[i], RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, v[i], _tailleenvente) };

                // The next row gets the sales share of sales plus stock for this size: 3 sold and
                // 7 in stock give 3 / 10 = 0.3, shown through TPourcent. The cell stays {0, ""}
                // when both are 0.
                if (v[i] + s[i] != 0)
                {
                    e.Items[(numColone + 1)].data[i + 2].Donnee = new object[] { (1.0 * s[i]) / (1.0 * (v[i] + s[i])), (new Listes.TPourcent((1.0 * s[i]) / (1.0 * (v[i] + s[i])))).ToString() };
                }
                // The row after that gets this size's share of all sales: 3 out of St_v = 12 gives
                // 0.25. It stays blank when nothing was sold.
                if (St_v != 0)
                {
                    e.Items[(numColone + 2)].data[i + 2].Donnee = new object[] { (1.0 * s[i]) / (1.0 * St_v), (new Listes.TPourcent((1.0 * s[i]) / (1.0 * St_v))).ToString() };
                }
            }
            // Total stock in the stock row.
            e.Items[numColone++].data[1].Donnee = new object[] { St_s, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, St_s, _tailleenvente) };

            //Pourecnatge de l'épuisement
            //POur le sum
            if (St_s + St_v != 0)
            {
                // Total of the first ratio row, taken over all sizes: 12 sold and 28 in stock give
                // 12 / 40 = 0.3.
                e.Items[numColone++].data[1].Donnee = new object[] { (1.0 * St_v) / (1.0 * (St_s + St_v)), (new Listes.TPourcent((1.0 * St_v) / (1.0 * (St_s + St_v)))).ToString() };
            }
            else
            {
                numColone++;
            }

            //Nombre de jours
            numColone++;
            // The Total cell of the second ratio row is skipped by the increment above; qsm and
            // qrev totals follow.
            e.Items[numColone++].data[1].Donnee = new object[] { St_msm, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, St_msm, _tailleenvente) };
            e.Items[numColone++].data[1].Donnee = new object[] { St_rev, RepCommon.ConvertionMetrique.AfficheQte(_systememetrique, St_rev, _tailleenvente) };

            //Et pour les prix
            //On envoi ça dans le grille de détail
            lock (_DicPrix)
            {
                // Browse1 is rebuilt from the price sums, one line per currency symbol.
                Browse1.BeginUpdate();
                try
                {
                    Browse1.Items.Clear();
                    foreach (var prix in _DicPrix.Values)
                    {
                        Listes.BListViewItem ligne = new Listes.BListViewItem();
                        ligne.data = new Listes.BListViewModule[Browse1.Columns.Count];

                        // The same dates go on every line: those of the last row read.
                        ligne.data[bDate1.Index].donnee = _Date1;
                        ligne.data[bDate2.Index].donnee = _Date2;
                        // Averages divide by the row count for the symbol. Cell indexes follow the
                        // Browse1 column order: 0 bPa_HC, 1 bPa, 3 bPva, 4 bPvaht, 8 bPre_Pa2, 9
                        // bPa2, 10 bPamp2.
                        if (prix._SumTaille != 0)
                        {
                            // remise en monnaie d'achat  
                            ligne.data[0].Donnee = new object[] {
                            ConvertionMetrique.Convert(prix._SumPahc / prix._SumTaille, _tailleenachat, _tailleenvente), prix._Symbole
                        };
                            ligne.data[1].Donnee = new object[] {
                            ConvertionMetrique.Convert(prix._SumPa / prix._SumTaille, _tailleenachat, _tailleenvente), prix._Symbole
                        };
                            // Sale prices are converted with BasePv of the unit instead of the
                            // purchase unit size.
                            ligne.data[3].Donnee = new object[] {
                            ConvertionMetrique.Convert(prix._SumPv / prix._SumTaille, ConvertionMetrique.BasePv(_systememetrique, 1), _tailleenvente), prix._Symbole
                        };
                            ligne.data[4].Donnee = new object[] {
                            ConvertionMetrique.Convert(prix._SumPvht / prix._SumTaille, ConvertionMetrique.BasePv(_systememetrique, 1), _tailleenvente), prix._Symbole
                        };
                            ligne.data[8].Donnee = new object[] {
                            ConvertionMetrique.Convert(prix._SumPre_Pa2 / prix._SumTaille, _tailleenachat, _tailleenvente), prix._Symbole
                        };
                            ligne.data[9].Donnee = new object[] {
                            ConvertionMetrique.Convert(prix._SumPa_HC2 / prix._SumTaille, _tailleenachat, _tailleenvente), prix._Symbole
                        };
                            ligne.data[10].Donnee = new object[] {
                            ConvertionMetrique.Convert(prix._SumPamp2 / prix._SumTaille, _tailleenachat, _tailleenvente), prix._Symbole
                        };
                        }

                        // PAMP is weighted by stock: pampm sums stock × PAMP, so stock 2 at 10 and
                        // stock 3 at 20 give 80 / 5 = 16. St_s is the total stock over all
                        // symbols; with zero stock the cell shows 0.
                        if (St_s != 0)
                        {
                            ligne.data[2].Donnee = new object[] {
                            ConvertionMetrique.Convert(prix._SumPamp / St_s, _tailleenachat, _tailleenvente), prix._Symbole
                        };
                        }
                        else
                        {
                            ligne.data[2].Donnee = new object[] {
                            0, prix._Symbole
                        };
                        }

                        // Total stock value, shown as summed without division.
                        ligne.data[5].Donnee = new object[] {
                        prix._SumPast, prix._Symbole
                    };

                        this.Browse1.Items.Add(ligne);

                    }
                }
                finally
                {
                    Browse1.EndUpdate();
                }
            }

            // The scrollbar may have appeared or gone with the new lines, so the panel height is
            // recomputed.
            Resize_Browse();
            Browse1.Invalidate();
        }

        /// <summary>
        /// Force que le browse se fasse re-requêter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void avMagasin1_ChangerCodeMag(object sender, EventArgs e)
        {
            // Reloads only while visible; UpdateData still skips the read when the clause has not
            // changed.
            if (this.IsVisible)
            {
                UpdateData();
            }
        }

        private void Resize_Browse()
        {
            if (Browse1.IsHScrollVisible())
            {
                //Détection des problemes d'affichages
                vPanel2.Height = Browse1.TailleHeader + Browse1.Tailleligne + Browse1.DistanceAvecleBord * 2 + Browse1.HauteurScrollBarH + 2;
            }
            else
            {
                vPanel2.Height = Browse1.TailleHeader + Browse1.Tailleligne + Browse1.DistanceAvecleBord * 2 + 2;
            }
            Browse1.Height = vPanel2.Height;
            Browse1.Invalidate();
        }

        public override void UpdateIU(TemplateObjet.UserConfort UserConfort)
        {

            // Design mode skips theme updates and resizing.
            if (Parametre.Params.DesignMode)
            {
                return;
            }

            base.UpdateIU(UserConfort);

            //On change les couleurs des grilles en courant
            //il faut changer les couleurs des 4 styles (sel SansSel Total et Ligne)
            //total Normal
            bStyle5.ForeColor = Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsCouleurTextTotal;
            //total selectionné
            bStyle4.BackColor = utilitaires.Drawsplus.HLSSelect(Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsCouleurFondTotal);
            bStyle4.ForeColor = Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsCouleurTextTotal;
            bStyle5.BackColor = Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsCouleurFondTotal;
            //item selectionné
            bStyle3.ForeColor = Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsCouleurTextTotal;
            bStyle3.BackColor = utilitaires.Drawsplus.HLSSelect(Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsCouleurFondTotal);
            bStyle2.ForeColor = Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsCouleurEcriture;
            bStyle2.BackColor = utilitaires.Drawsplus.HLSSelect(Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsCouleurFondTotal);


            bStyle5.Font = Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsFontLigne;
            bStyle4.Font = Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsFontLigne;
            bStyle3.Font = Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsFontLigne;
            bStyle2.Font = Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsFontLigne;

            // Fonts can change the line height, so the price panel is resized.
            Resize_Browse();

        }


        private void CurrentMagasin_DataChanged(object sender, EventArgs e)
        {
            // A store picker change updates the filter. When all stores are checked, _No_Magasin
            // keeps its previous value, which UpdateData ignores in that case.
            _AllMag = (sender as AvTextBox.AvMagasin).Checked;
            if (!_AllMag)
            {
                _No_Magasin = (sender as AvTextBox.AvMagasin).Choix;
            }

            if (base.Visible)
            {
                UpdateData();
            }
        }

        private void Detail_EventEncrage(object sender, EventArgs e)
        {
            // Docked: the model info panel is hidden.
            this.vPanel1.Visible = false;
            Resize_Browse();

        }

        private void Detail_EventFlottant(object sender, EventArgs e)
        {
            // Floating: the model info panel is shown.
            this.vPanel1.Visible = true;
            Resize_Browse();
        }

        private void browse1_ChangeVisibleHScrollbar(object sender, EventArgs e)
        {
            // Scrollbar visibility changes the needed height.
            Resize_Browse();
        }
        private void browse1_ApresRestaureColonnes(object sender, EventArgs e)
        {
            // Restored column widths can make the scrollbar appear or disappear.
            Resize_Browse();
        }


        /// <summary>
        /// Running price sums for one store currency symbol. _SumTaille counts the rows added and
        /// divides every average except the PAMP, which is divided by total stock; _Sym keeps the
        /// purchase currency symbol of the last row.
        /// </summary>
        class DonneePrix
        {
            public decimal _SumPamp = 0;
            public decimal _SumPa = 0;
            public decimal _SumPv = 0;
            public decimal _SumPvht = 0;

            public decimal _SumPast = 0;
            public decimal _SumPahc = 0;

            public decimal _SumPre_Pa2 = 0;
            public decimal _SumPa_HC2 = 0;
            public decimal _SumPamp2 = 0;
            public int _SumTaille = 0;

            public string _Sym = "";
            public string _Symbole = "";
        }

        private void browse2_AvantAddColonneTaille(object sender, Listes.BrowseEventColonnneTaille e)
        {
            // Each size column added gets the same alignment, style and format as the Total
            // column.
            e.ColonneTaille.ColAlign = ContentAlignment.MiddleRight;
            e.ColonneTaille.procStyle = RepCommon.ProcedureFormatage.PSaisieMetrique;
            e.ColonneTaille.FormatChamp = ColumnCasing.NumQtePrixHT;
        }

        private void monnaiesAchat1_EvChangement(object sender, EventArgs e)
        {
            Browse1.BeginUpdate();
            try
            {
                // Checked: shows the purchase-currency columns, puts the escaped currency id into
                // the FROM clause and reloads if a first load was asked for. Unchecked: goes back
                // to currency 0 and hides the columns without reloading.
                if (monnaiesAchat1.Check)
                {
                    bPa2.NonVisible = false;
                    bPamp2.NonVisible = false;
                    bPre_Pa2.NonVisible = false;

                    browse2.SqlAddTable = string.Format(_SQL, EchapperSql(monnaiesAchat1.Choix));
                    if (_PreLec) browse2.GeneListe();
                }
                else
                {
                    browse2.SqlAddTable = string.Format(_SQL, 0);
                    bPa2.NonVisible = true;
                    bPamp2.NonVisible = true;
                    bPre_Pa2.NonVisible = true;
                }
            }
            finally
            {
                // Resizing runs even when the reload throws.
                Resize_Browse();
                Browse1.EndUpdate();
            }
        }

        private void Detail_Close(object sender, EventArgs e)
        {
            // Saved on close and read back by the constructor under the same keys.
            Parametre.CurrentUser.ConfortParams.SetParam("Detail SF", "monnaiesAchat1.Check", monnaiesAchat1.Check);
            Parametre.CurrentUser.ConfortParams.SetParam("Detail SF", "monnaiesAchat1.Choix", monnaiesAchat1.Choix);
        }

        private void TabFicheStock_EvEventInfo(object sender, TabFicheStock.EventInfo e)
        {
            // Same work as the handler attached in ContextControlChanged: updates the model info
            // and puts the model name in browse2.
            infoModele1.ModifInfo(e.InfoCurrentModele);
            this.browse2.Text = infoModele1.NomDuModele();
        }
    }
}
