namespace FicheStock.Modele
{
    partial class AvListeCriteres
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

        #region Code généré par le Concepteur de composants

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur.
        /// </summary>
        private void InitializeComponent()
        {
            this.vButtonSupprimer = new VegaControl.Templates.VButtonTemplate();
            this.browseCriteres = new BrowseCritMod();
            this.bColLibelleCrit = new Listes.BColumnHeader();
            this.bColNiveau1 = new Listes.BColumnHeader();
            this.bColNiveau2 = new Listes.BColumnHeader();
            this.bColNiveau3 = new Listes.BColumnHeader();
            this.bColNiveau4 = new Listes.BColumnHeader();
            this.bColCollection = new Listes.BColumnHeader();
            this.bColSaison = new Listes.BColumnHeader();
            this.bColPrixMultiples = new Listes.BColumnHeader();
            this.bZone = new Listes.BColumnHeader();
            this.bStyleErrorOnCollSaison = new Listes.BStyle();
            this.vButtonCreer = new VegaControl.Templates.VButtonTemplate();
            this.SuspendLayout();
            // 
            // vButtonSupprimer
            // 
            this.vButtonSupprimer.ButtonTemplate = VegaControl.Templates.VButtonTemplateType.Supprimer;
            this.vButtonSupprimer.Location = new System.Drawing.Point(81, 193);
            this.vButtonSupprimer.Name = "vButtonSupprimer";
            this.vButtonSupprimer.TabIndex = 6;
            this.vButtonSupprimer.UseVisualStyleBackColor = true;
            this.vButtonSupprimer.Click += new System.EventHandler(this.vButtonSupprimer_Click);
            // 
            // browseCriteres
            // 
            this.browseCriteres.ActiveLecture = false;
            this.browseCriteres.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browseCriteres.BackColor_ligne1 = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(232)))), ((int)(((byte)(255)))));
            this.browseCriteres.BackColor_ligne2 = System.Drawing.SystemColors.Window;
            this.browseCriteres.BClone = null;
            this.browseCriteres.BCreer = null;
            this.browseCriteres.BModifier = null;
            this.browseCriteres.BSelect = null;
            this.browseCriteres.BSupprimer = null;
            this.browseCriteres.ColorDisable = System.Drawing.SystemColors.GrayText;
            this.browseCriteres.ColorFondTotal = System.Drawing.SystemColors.Window;
            this.browseCriteres.ColorGrille = System.Drawing.Color.LightGray;
            this.browseCriteres.ColorPreSelectFond = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(238)))), ((int)(((byte)(249)))));
            this.browseCriteres.ColorSelectContour = System.Drawing.SystemColors.Highlight;
            this.browseCriteres.ColorSelectFond = System.Drawing.Color.FromArgb(((int)(((byte)(160)))), ((int)(((byte)(208)))), ((int)(((byte)(246)))));
            this.browseCriteres.ColorTotal = System.Drawing.SystemColors.WindowText;
            this.browseCriteres.Columns.AddRange(new Listes.BColumnHeader[] {
            this.bColLibelleCrit,
            this.bColNiveau1,
            this.bColNiveau2,
            this.bColNiveau3,
            this.bColNiveau4,
            this.bColCollection,
            this.bColSaison,
            this.bColPrixMultiples,
            this.bZone});
            this.browseCriteres.FenetrePop = false;
            this.browseCriteres.ForeColor_ligne1 = System.Drawing.SystemColors.WindowText;
            this.browseCriteres.ForeColor_ligne2 = System.Drawing.SystemColors.WindowText;
            this.browseCriteres.Location = new System.Drawing.Point(0, 0);
            this.browseCriteres.Metro = false;
            this.browseCriteres.Name = "browseCriteres";
            this.browseCriteres.NBColonne = 13;
            this.browseCriteres.SaisieBox = true;
            this.browseCriteres.SelectNiveauTree = 0;
            this.browseCriteres.Size = new System.Drawing.Size(439, 187);
            this.browseCriteres.StyleCase.AddRange(new Listes.BStyle[] {
            this.bStyleErrorOnCollSaison});
            this.browseCriteres.TabIndex = 7;
            this.browseCriteres.TailleHeader = 20;
            this.browseCriteres.Tailleligne = 18;
            this.browseCriteres.TailleSupHeader = 20;
            this.browseCriteres.Text = "browse1";
            this.browseCriteres.TreeColumn = null;
            this.browseCriteres.TypeFormSaisie = "";
            this.browseCriteres.ApresConstructionListe += new Listes.EventBrowse(this.browseCriteres_ApresConstructionListe);
            this.browseCriteres.EvCheckBoxChange += new System.EventHandler<Listes.EventArgsCheckBox>(this.browseCriteres_EvCheckBoxChange);
            this.browseCriteres.SelectedIndexChanged += new Listes.BListView.PSelectedIndexChanged(this.browseCriteres_SelectedIndexChanged);
            this.browseCriteres.ValideChampSaisie += new Listes.BListView.PEdit(this.browseCriteres_ValideChampSaisie);
            this.browseCriteres.CanEditLine += new Listes.BListView.PEdit(this.browseCriteres_CanEditLine);
            // 
            // bColLibelleCrit
            // 
            this.bColLibelleCrit.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColLibelleCrit.ColForeColor = System.Drawing.Color.Black;
            this.bColLibelleCrit.ColonneEdit = true;
            this.bColLibelleCrit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColLibelleCrit.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColLibelleCrit.IconPackImg = null;
            this.bColLibelleCrit.InfoToolTip = "Libellé du critère";
            this.bColLibelleCrit.ListView = this.browseCriteres;
            this.bColLibelleCrit.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColLibelleCrit.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColLibelleCrit.Text = "Libellé critère";
            this.bColLibelleCrit.Width = 90;
            // 
            // bColNiveau1
            // 
            this.bColNiveau1.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNiveau1.ColForeColor = System.Drawing.Color.Black;
            this.bColNiveau1.ColonneEdit = true;
            this.bColNiveau1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNiveau1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColNiveau1.FormatChamp = RepCommon.ColumnCasing.Recherche;
            this.bColNiveau1.IconPackImg = null;
            this.bColNiveau1.ImageIndex = 0;
            this.bColNiveau1.ListView = this.browseCriteres;
            this.bColNiveau1.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColNiveau1.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNiveau1.Text = "Niveau 1";
            this.bColNiveau1.TypeSaisie = 1;
            this.bColNiveau1.Width = 75;
            // 
            // bColNiveau2
            // 
            this.bColNiveau2.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNiveau2.ColForeColor = System.Drawing.Color.Black;
            this.bColNiveau2.ColonneEdit = true;
            this.bColNiveau2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNiveau2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColNiveau2.FormatChamp = RepCommon.ColumnCasing.Recherche;
            this.bColNiveau2.IconPackImg = null;
            this.bColNiveau2.ImageIndex = 0;
            this.bColNiveau2.ListView = this.browseCriteres;
            this.bColNiveau2.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColNiveau2.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNiveau2.Text = "Niveau 2";
            this.bColNiveau2.TypeSaisie = 2;
            this.bColNiveau2.Width = 75;
            // 
            // bColNiveau3
            // 
            this.bColNiveau3.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNiveau3.ColForeColor = System.Drawing.Color.Black;
            this.bColNiveau3.ColonneEdit = true;
            this.bColNiveau3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNiveau3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColNiveau3.FormatChamp = RepCommon.ColumnCasing.Recherche;
            this.bColNiveau3.IconPackImg = null;
            this.bColNiveau3.ImageIndex = 0;
            this.bColNiveau3.ListView = this.browseCriteres;
            this.bColNiveau3.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColNiveau3.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNiveau3.Text = "Niveau 3";
            this.bColNiveau3.TypeSaisie = 3;
            this.bColNiveau3.Width = 75;
            // 
            // bColNiveau4
            // 
            this.bColNiveau4.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNiveau4.ColForeColor = System.Drawing.Color.Black;
            this.bColNiveau4.ColonneEdit = true;
            this.bColNiveau4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNiveau4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColNiveau4.FormatChamp = RepCommon.ColumnCasing.Recherche;
            this.bColNiveau4.IconPackImg = null;
            this.bColNiveau4.ImageIndex = 0;
            this.bColNiveau4.ListView = this.browseCriteres;
            this.bColNiveau4.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColNiveau4.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColNiveau4.Text = "Niveau 4";
            this.bColNiveau4.TypeSaisie = 4;
            this.bColNiveau4.Width = 75;
            // 
            // bColCollection
            // 
            this.bColCollection.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColCollection.ColForeColor = System.Drawing.Color.Black;
            this.bColCollection.ColonneEdit = true;
            this.bColCollection.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColCollection.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColCollection.FormatChamp = RepCommon.ColumnCasing.Recherche;
            this.bColCollection.IconPackImg = null;
            this.bColCollection.ListView = this.browseCriteres;
            this.bColCollection.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColCollection.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColCollection.Text = "Collection";
            this.bColCollection.TypeSaisie = 5;
            this.bColCollection.Width = 75;
            // 
            // bColSaison
            // 
            this.bColSaison.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColSaison.ColForeColor = System.Drawing.Color.Black;
            this.bColSaison.ColonneEdit = true;
            this.bColSaison.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColSaison.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColSaison.FormatChamp = RepCommon.ColumnCasing.Recherche;
            this.bColSaison.IconPackImg = null;
            this.bColSaison.ListView = this.browseCriteres;
            this.bColSaison.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColSaison.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColSaison.Text = "Saison";
            this.bColSaison.TypeSaisie = 6;
            this.bColSaison.Width = 75;
            // 
            // bColPrixMultiples
            // 
            this.bColPrixMultiples.AutoTrie = false;
            this.bColPrixMultiples.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.bColPrixMultiples.CheckBox = true;
            this.bColPrixMultiples.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColPrixMultiples.ColForeColor = System.Drawing.Color.Black;
            this.bColPrixMultiples.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColPrixMultiples.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bColPrixMultiples.FormatChamp = RepCommon.ColumnCasing.Booleen;
            this.bColPrixMultiples.IconPackImg = null;
            this.bColPrixMultiples.ListView = this.browseCriteres;
            this.bColPrixMultiples.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bColPrixMultiples.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bColPrixMultiples.Text = "Prix différents par taille";
            this.bColPrixMultiples.Width = 40;
            // 
            // bZone
            // 
            this.bZone.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bZone.ColForeColor = System.Drawing.Color.Black;
            this.bZone.ColonneEdit = true;
            this.bZone.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bZone.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bZone.FormatChamp = RepCommon.ColumnCasing.Upper;
            this.bZone.IconPackImg = null;
            this.bZone.ListView = this.browseCriteres;
            this.bZone.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bZone.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bZone.Text = "Zonage";
            this.bZone.Width = 120;
            // 
            // bStyleErrorOnCollSaison
            // 
            this.bStyleErrorOnCollSaison.BackColor = System.Drawing.Color.LightSalmon;
            this.bStyleErrorOnCollSaison.CadreColor = System.Drawing.Color.Black;
            this.bStyleErrorOnCollSaison.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bStyleErrorOnCollSaison.ForeColor = System.Drawing.Color.Crimson;
            this.bStyleErrorOnCollSaison.IconPackImg = null;
            this.bStyleErrorOnCollSaison.IconSize = 32;
            this.bStyleErrorOnCollSaison.SelectBackColor = System.Drawing.SystemColors.Highlight;
            this.bStyleErrorOnCollSaison.SelectFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bStyleErrorOnCollSaison.SelectForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // vButtonCreer
            // 
            this.vButtonCreer.ButtonTemplate = VegaControl.Templates.VButtonTemplateType.Creer;
            this.vButtonCreer.Location = new System.Drawing.Point(0, 193);
            this.vButtonCreer.Name = "vButtonCreer";
            this.vButtonCreer.TabIndex = 5;
            this.vButtonCreer.UseVisualStyleBackColor = true;
            this.vButtonCreer.Click += new System.EventHandler(this.vButtonCreer_Click);
            // 
            // AvListeCriteres
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.vButtonSupprimer);
            this.Controls.Add(this.browseCriteres);
            this.Controls.Add(this.vButtonCreer);
            this.Name = "AvListeCriteres";
            this.Size = new System.Drawing.Size(439, 216);
            this.ResumeLayout(false);

        }

        #endregion

        private VegaControl.Templates.VButtonTemplate vButtonSupprimer;
        private BrowseCritMod browseCriteres;
        private Listes.BColumnHeader bColLibelleCrit;
        private Listes.BColumnHeader bColNiveau1;
        private Listes.BColumnHeader bColNiveau2;
        private Listes.BColumnHeader bColNiveau3;
        private Listes.BColumnHeader bColNiveau4;
        private Listes.BColumnHeader bColCollection;
        private Listes.BColumnHeader bColSaison;
        private Listes.BColumnHeader bColPrixMultiples;
        private VegaControl.Templates.VButtonTemplate vButtonCreer;
        private Listes.BStyle bStyleErrorOnCollSaison;
        private Listes.BColumnHeader bZone;
    }
}
