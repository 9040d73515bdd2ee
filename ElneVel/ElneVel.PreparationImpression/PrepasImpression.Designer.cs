namespace ElneVel.PreparationImpression
{
    partial class PrepasImpression
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();           
            this.bLibelles = new Browse.BrowseColumnHeader();
            this.listeAvecBouton1 = new Browse.Browse();
            this.bColNoPrepa = new Browse.BrowseColumnHeader();
            this.bColStatut = new Browse.BrowseColumnHeader();
            this.bColMagDest = new Browse.BrowseColumnHeader();
            this.bColDatePrepa = new Browse.BrowseColumnHeader();
            this.bColLibelle = new Browse.BrowseColumnHeader();
            this.bColTypeImpression = new Browse.BrowseColumnHeader();
            this.browseColTypeEti = new Browse.BrowseColumnHeader();
            this.bColDateLastImpr = new Browse.BrowseColumnHeader();
            this.bColNbPages = new Browse.BrowseColumnHeader();
            this.bColNbEti = new Browse.BrowseColumnHeader();
            this.vButtonImprimer = new VegaControl.VButton();
            this.vButtonReImpression = new VegaControl.VButton();
            this.vButtonClose = new VegaControl.Templates.VButtonTemplate();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.vButtonDelete = new VegaControl.Templates.VButtonTemplate();
            this.SuspendLayout();

            // 
            // bLibelles
            // 
            this.bLibelles.AutoGt = true;
            this.bLibelles.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bLibelles.ColForeColor = System.Drawing.Color.Black;
            this.bLibelles.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bLibelles.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bLibelles.FormatChamp = RepCommon.ColumnCasing.Normal;
            this.bLibelles.IconPackImg = null;
            this.bLibelles.ListView = this.listeAvecBouton1;
            this.bLibelles.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bLibelles.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bLibelles.Text = "Libellés des bons liés à la préparation";
            this.bLibelles.Width = 350;
            // 
            // listeAvecBouton1
            // 
            this.listeAvecBouton1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.listeAvecBouton1.BackColor_ligne1 = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(232)))), ((int)(((byte)(255)))));
            this.listeAvecBouton1.BackColor_ligne2 = System.Drawing.SystemColors.Window;
            this.listeAvecBouton1.BClone = null;
            this.listeAvecBouton1.BCreer = null;
            this.listeAvecBouton1.BLien = null;
            this.listeAvecBouton1.BModifier = null;
            this.listeAvecBouton1.BSelect = null;
            this.listeAvecBouton1.BSupprimer = null;
            this.listeAvecBouton1.ColorDisable = System.Drawing.SystemColors.GrayText;
            this.listeAvecBouton1.ColorFondTotal = System.Drawing.SystemColors.Window;
            this.listeAvecBouton1.ColorGrille = System.Drawing.Color.LightGray;
            this.listeAvecBouton1.ColorPreSelectFond = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(238)))), ((int)(((byte)(249)))));
            this.listeAvecBouton1.ColorSelectContour = System.Drawing.SystemColors.Highlight;
            this.listeAvecBouton1.ColorSelectFond = System.Drawing.Color.FromArgb(((int)(((byte)(160)))), ((int)(((byte)(208)))), ((int)(((byte)(246)))));
            this.listeAvecBouton1.ColorTotal = System.Drawing.SystemColors.WindowText;
            this.listeAvecBouton1.Columns.AddRange(new Listes.BColumnHeader[] {
            this.bColNoPrepa,
            this.bColStatut,
            this.bColMagDest,
            this.bColDatePrepa,
            this.bColLibelle,
            this.bColTypeImpression,
            this.browseColTypeEti,
            this.bColDateLastImpr,
            this.bColNbPages,
            this.bColNbEti,            
            this.bLibelles});
            this.listeAvecBouton1.ForeColor_ligne1 = System.Drawing.SystemColors.WindowText;
            this.listeAvecBouton1.ForeColor_ligne2 = System.Drawing.SystemColors.WindowText;
            this.listeAvecBouton1.GuidBrowse = "{DE462B4C-D277-4E3C-9A4C-B71FF698E5D5}";
            this.listeAvecBouton1.LinkedTabForms = null;
            this.listeAvecBouton1.Location = new System.Drawing.Point(12, 12);
            this.listeAvecBouton1.Metro = false;
            this.listeAvecBouton1.MultiSelect = true;
            this.listeAvecBouton1.Name = "listeAvecBouton1";
            this.listeAvecBouton1.SelectNiveauTree = 0;
            this.listeAvecBouton1.Size = new System.Drawing.Size(1076, 326);
            this.listeAvecBouton1.SqlAddColSelect = "p.quarantaine";
            this.listeAvecBouton1.SqlAddTable = "prepaimpression AS p LEFT JOIN magasin AS m ON (p.no_magasin = m.no_magasin) LEFT JOIN etiquette AS eti ON (p.no_etiquette=eti.no_etiquette)";
            this.listeAvecBouton1.SqlChampDeReference = "no_prepaimpression";
            this.listeAvecBouton1.SQLLien = "";
            this.listeAvecBouton1.SupportLocalization = false;
            this.listeAvecBouton1.TabIndex = 0;
            this.listeAvecBouton1.TailleHeader = 20;
            this.listeAvecBouton1.Tailleligne = 18;
            this.listeAvecBouton1.TailleSupHeader = 20;
            this.listeAvecBouton1.Text = "listeAvecBouton1";
            this.vToolTip.SetToolTip(this.listeAvecBouton1, "");
            this.listeAvecBouton1.TreeColumn = null;
            this.listeAvecBouton1.TypeFormSaisie = "";
            this.listeAvecBouton1.SelectedIndexChanged += new Listes.BListView.PSelectedIndexChanged(this.listeAvecBouton1_SelectedIndexChanged);
            this.listeAvecBouton1.EvMultiSelectChange += new System.EventHandler(this.listeAvecBouton1_EvMultiSelectChange);
            this.listeAvecBouton1.EvMultiSelectCheckChange += new System.EventHandler(this.listeAvecBouton1_EvMultiSelectCheckChange);
            // 
            // bColNoPrepa
            // 
            this.bColNoPrepa.AutoGt = true;
            this.bColNoPrepa.ChampSQL = "no_prepaimpression";
            this.bColNoPrepa.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNoPrepa.ColForeColor = System.Drawing.Color.Black;
            this.bColNoPrepa.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNoPrepa.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColNoPrepa.FormatChamp = RepCommon.ColumnCasing.Default;
            this.bColNoPrepa.IconPackImg = null;
            this.bColNoPrepa.ListView = this.listeAvecBouton1;
            this.bColNoPrepa.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColNoPrepa.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNoPrepa.Text = "N° préparation impression";
            this.bColNoPrepa.Width = 75;
            // 
            // bColStatut
            // 
            this.bColStatut.AutoGt = true;
            this.bColStatut.ChampSQL = "statut";
            this.bColStatut.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColStatut.ColForeColor = System.Drawing.Color.Black;
            this.bColStatut.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColStatut.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColStatut.FormatChamp = RepCommon.ColumnCasing.Default;
            this.bColStatut.IconPackImg = null;
            this.bColStatut.ListView = this.listeAvecBouton1;
            this.bColStatut.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColStatut.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColStatut.Text = "Statut";
            this.bColStatut.Width = 75;
            // 
            // bColMagDest
            // 
            this.bColMagDest.AutoGt = true;
            this.bColMagDest.ChampSQL = "no_magasin";
            this.bColMagDest.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColMagDest.ColForeColor = System.Drawing.Color.Black;
            this.bColMagDest.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColMagDest.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColMagDest.IconPackImg = null;
            this.bColMagDest.ListView = this.listeAvecBouton1;
            this.bColMagDest.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColMagDest.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColMagDest.Text = "Magasin destinataire";
            this.bColMagDest.Width = 75;
            // 
            // bColDatePrepa
            // 
            this.bColDatePrepa.AutoGt = true;
            this.bColDatePrepa.ChampSQL = "datepreparation";
            this.bColDatePrepa.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColDatePrepa.ColForeColor = System.Drawing.Color.Black;
            this.bColDatePrepa.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColDatePrepa.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColDatePrepa.FormatChamp = RepCommon.ColumnCasing.Date;
            this.bColDatePrepa.IconPackImg = null;
            this.bColDatePrepa.ListView = this.listeAvecBouton1;
            this.bColDatePrepa.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColDatePrepa.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColDatePrepa.Text = "Date de préparation";
            this.bColDatePrepa.Width = 75;
            // 
            // bColLibelle
            // 
            this.bColLibelle.AutoGt = true;
            this.bColLibelle.ChampSQL = "p.libelle";
            this.bColLibelle.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColLibelle.ColForeColor = System.Drawing.Color.Black;
            this.bColLibelle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColLibelle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColLibelle.IconPackImg = null;
            this.bColLibelle.ListView = this.listeAvecBouton1;
            this.bColLibelle.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColLibelle.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColLibelle.Text = "Libellé";
            this.bColLibelle.Width = 75;
            // 
            // bColTypeImpression
            // 
            this.bColTypeImpression.AutoGt = true;
            this.bColTypeImpression.ChampSQL = "typeimpression";
            this.bColTypeImpression.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColTypeImpression.ColForeColor = System.Drawing.Color.Black;
            this.bColTypeImpression.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColTypeImpression.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColTypeImpression.FormatChamp = RepCommon.ColumnCasing.Default;
            this.bColTypeImpression.IconPackImg = null;
            this.bColTypeImpression.ListView = this.listeAvecBouton1;
            this.bColTypeImpression.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColTypeImpression.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColTypeImpression.Text = "Type d\'impression";
            this.bColTypeImpression.Width = 75;
            //
            // browseColTypeEti
            //            
            this.browseColTypeEti.AutoGt = true;
            this.browseColTypeEti.ChampSQL = "eti.libelle";
            this.browseColTypeEti.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColTypeEti.ColForeColor = System.Drawing.Color.Black;
            this.browseColTypeEti.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColTypeEti.ForeColor = System.Drawing.SystemColors.ControlText;
            this.browseColTypeEti.IconPackImg = null;
            this.browseColTypeEti.ListView = this.listeAvecBouton1;
            this.browseColTypeEti.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.browseColTypeEti.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColTypeEti.Text = "Type d'étiquettes";
            // 
            // bColDateLastImpr
            // 
            this.bColDateLastImpr.AutoGt = true;
            this.bColDateLastImpr.ChampSQL = "dateimpression";
            this.bColDateLastImpr.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColDateLastImpr.ColForeColor = System.Drawing.Color.Black;
            this.bColDateLastImpr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColDateLastImpr.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColDateLastImpr.FormatChamp = RepCommon.ColumnCasing.Date;
            this.bColDateLastImpr.IconPackImg = null;
            this.bColDateLastImpr.InfoToolTip = "Date de la dernière impression";
            this.bColDateLastImpr.ListView = this.listeAvecBouton1;
            this.bColDateLastImpr.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColDateLastImpr.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColDateLastImpr.Text = "Date d\'impression";
            this.bColDateLastImpr.Width = 75;
            // 
            // bColNbPages
            // 
            this.bColNbPages.AutoGt = true;
            this.bColNbPages.ChampSQL = "nbpages";
            this.bColNbPages.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNbPages.ColForeColor = System.Drawing.Color.Black;
            this.bColNbPages.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNbPages.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColNbPages.FormatChamp = RepCommon.ColumnCasing.Number;
            this.bColNbPages.IconPackImg = null;
            this.bColNbPages.ListView = this.listeAvecBouton1;
            this.bColNbPages.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColNbPages.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNbPages.Text = "Nombre de pages";
            this.bColNbPages.Width = 75;
            // 
            // bColNbEti
            // 
            this.bColNbEti.AutoGt = true;
            this.bColNbEti.ChampSQL = "nbetiquettes";
            this.bColNbEti.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNbEti.ColForeColor = System.Drawing.Color.Black;
            this.bColNbEti.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNbEti.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColNbEti.FormatChamp = RepCommon.ColumnCasing.Number;
            this.bColNbEti.IconPackImg = null;
            this.bColNbEti.ListView = this.listeAvecBouton1;
            this.bColNbEti.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);            
            this.bColNbEti.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNbEti.Text = "Nombre d\'étiquettes";
            this.bColNbEti.Width = 75;           
            // 
            // vButtonImprimer
            // 
            this.vButtonImprimer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.vButtonImprimer.IconSize = 32;
            this.vButtonImprimer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.vButtonImprimer.ImageFromIconPack = "imprimer";
            this.vButtonImprimer.Location = new System.Drawing.Point(932, 344);
            this.vButtonImprimer.MultiLineLabel = true;
            this.vButtonImprimer.Name = "vButtonImprimer";
            this.vButtonImprimer.Size = new System.Drawing.Size(75, 23);
            this.vButtonImprimer.TabIndex = 1;
            this.vButtonImprimer.Text = "Imprimer";
            this.vToolTip.SetToolTip(this.vButtonImprimer, "");
            this.vButtonImprimer.UseVisualStyleBackColor = true;
            this.vButtonImprimer.Click += new System.EventHandler(this.vButtonImprimer_Click);
            // 
            // vButtonReImpression
            // 
            this.vButtonReImpression.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.vButtonReImpression.IconSize = 32;
            this.vButtonReImpression.ImageFromIconPack = null;
            this.vButtonReImpression.Location = new System.Drawing.Point(748, 344);
            this.vButtonReImpression.MultiLineLabel = true;
            this.vButtonReImpression.Name = "vButtonReImpression";
            this.vButtonReImpression.Size = new System.Drawing.Size(178, 23);
            this.vButtonReImpression.TabIndex = 2;
            this.vButtonReImpression.Text = "Permettre la réimpression";
            this.vToolTip.SetToolTip(this.vButtonReImpression, "");
            this.vButtonReImpression.UseVisualStyleBackColor = true;
            this.vButtonReImpression.Click += new System.EventHandler(this.vButtonReImpression_Click);
            // 
            // vButtonClose
            // 
            this.vButtonClose.ButtonTemplate = VegaControl.Templates.VButtonTemplateType.Close;
            this.vButtonClose.Location = new System.Drawing.Point(1013, 344);
            this.vButtonClose.Name = "vButtonClose";
            this.vButtonClose.TabIndex = 3;
            this.vToolTip.SetToolTip(this.vButtonClose, "Ferme la fenêtre");
            this.vButtonClose.UseVisualStyleBackColor = true;
            this.vButtonClose.Click += new System.EventHandler(this.vButtonClose_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 30000;
            this.timer1.Tick += new System.EventHandler(this.refresh_Tick);
            // 
            // vButtonDelete
            //
            this.vButtonDelete.ButtonTemplate = VegaControl.Templates.VButtonTemplateType.Delete;
            this.vButtonDelete.Location = new System.Drawing.Point(12, 344);
            this.vButtonDelete.Name = "vButtonDelete";
            this.vButtonDelete.TabIndex = 4;
            this.vToolTip.SetToolTip(this.vButtonDelete, "Supprime l'enregistrement actuellement sélectionné");
            this.vButtonDelete.UseVisualStyleBackColor = true;
            this.vButtonDelete.Click += new System.EventHandler(this.vButtonDelete_Click);
            // 
            // PrepasImpression
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1100, 379);
            this.Controls.Add(this.vButtonDelete);
            this.Controls.Add(this.vButtonClose);
            this.Controls.Add(this.vButtonReImpression);
            this.Controls.Add(this.vButtonImprimer);
            this.Controls.Add(this.listeAvecBouton1);
            this.Name = "PrepasImpression";
            this.Text = "Impressions préparées";            
            this.vToolTip.SetToolTip(this, "");
            this.ResumeLayout(false);

        }

        #endregion

        private VegaControl.VButton vButtonImprimer;
        private VegaControl.VButton vButtonReImpression;
        private Browse.Browse listeAvecBouton1;
        private Browse.BrowseColumnHeader bColNoPrepa;
        private Browse.BrowseColumnHeader bColStatut;
        private Browse.BrowseColumnHeader bColMagDest;

        private Browse.BrowseColumnHeader bColDatePrepa;
        private Browse.BrowseColumnHeader bColLibelle;
        private Browse.BrowseColumnHeader bColTypeImpression;
        private Browse.BrowseColumnHeader bColDateLastImpr;
        private Browse.BrowseColumnHeader bColNbPages;
        private Browse.BrowseColumnHeader bColNbEti;
        private VegaControl.Templates.VButtonTemplate vButtonClose;
        private System.Windows.Forms.Timer timer1;
        private VegaControl.Templates.VButtonTemplate vButtonDelete;
        private Browse.BrowseColumnHeader browseColTypeEti;
        private Browse.BrowseColumnHeader bLibelles;
    }
}
