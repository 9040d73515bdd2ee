/*
 * Opens the stock sheet through the main window's menu and checks its detail grid, one row per
 * figure and one column per size plus Total, and its price grid, one row per currency. Each test
 * reseeds shops, currencies, stock movements and sales, then changes the shop, tracking mode,
 * purchase currency or user rights, and waits for the grids to show the expected figures. Ouvrir
 * must run before any helper, since the helpers read the grids of the opened sheet. Cell text is
 * normalised so that formatted numbers can be compared with plain-space strings.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FicheStock;
using Xunit;

namespace Polaris.Tests
{
    /// <summary>
    /// Shares the "Poste" collection so these tests never run alongside the model sheet tests that
    /// also drive forms and the database.
    /// </summary>
    [Collection("Poste")]
    public class FicheStockTests : IClassFixture<BaseDeTest>, IDisposable
    {
        readonly BaseDeTest Base;
        FenetrePrincipale Principale;
        TabFicheStock Fiche;

        public FicheStockTests(BaseDeTest Base)
        {
            this.Base = Base;
            Base.Executer(@"DELETE FROM droitutilisateur; DELETE FROM confortutilisateur; DELETE FROM magasin; DELETE FROM monnaies;
                INSERT INTO monnaies VALUES ('EUR', '€', 1), ('CHF', 'CHF', 2), ('USD', '$', 1.1);
                INSERT INTO magasin (no_magasin, libelle, no_monnaies, mdefault) VALUES ('001', 'Paris', 'EUR', 'EUR'), ('002', 'Lyon', 'CHF', 'EUR');
                INSERT INTO collection (no_collection, date_debut) VALUES (1, '2024-01-01') ON CONFLICT DO NOTHING;
                INSERT INTO modele (no_modele, libelle, no_grille_taille) VALUES (1, 'Chemise', 10) ON CONFLICT DO NOTHING;
                INSERT INTO libtaille VALUES (101, 10, 1, 'S'), (102, 10, 2, 'M'), (103, 10, 3, 'L') ON CONFLICT DO NOTHING;
                INSERT INTO critmod (no_critmod, no_modele, libelle, no_collection, premiere_date_liv, derniere_date_liv) VALUES
                    (11, 1, 'Bleu', 1, '2024-02-01', '2024-03-15'), (12, 1, 'Blanc', 1, '2024-02-10', '2024-02-10') ON CONFLICT DO NOTHING;
                INSERT INTO article (no_article, no_critmod, no_libtaille, no_magasin, std, cde, qcip, qcim, qlv, qvt, qvs, stock, qsm, qrev, pa, pa_hc, pamp, pva, pvaht) VALUES
                    (1, 11, 101, '001', 10, 5, 1, 0, 20, 8, 2, 23, 3, 1, 10, 12, 10, 30, 25), (2, 11, 102, '001', 12, 6, 0, 1, 30, 15, 3, 24, 4, 0, 10, 12, 10, 30, 25),
                    (3, 11, 101, '002', 5, 2, 0, 0, 10, 4, 0, 11, 1, 0, 14, 12, 14, 30, 25), (4, 12, 101, '001', 1, 0, 0, 0, 1, 1, 0, 1, 0, 0, 9, 9, 9, 20, 16) ON CONFLICT DO NOTHING;
                INSERT INTO pamonnaies VALUES (1, 'USD', 11, 13, 11), (2, 'USD', 11, 13, 11) ON CONFLICT DO NOTHING;
                INSERT INTO entmvt (no_entmvt, no_collection, no_magasin, date_ent) VALUES (1, 1, '001', '2024-02-01'), (2, 1, '002', '2024-02-03'), (3, NULL, '001', '2023-06-01') ON CONFLICT DO NOTHING;
                INSERT INTO ligmvt (no_ligmvt, no_entmvt) VALUES (1, 1), (2, 2), (3, 3) ON CONFLICT DO NOTHING;
                DELETE FROM detmvt; INSERT INTO detmvt (no_ligmvt, no_article, qt_liv, t_flag_type) VALUES (1, 1, 7, 1), (1, 2, 9, 1), (2, 3, 5, 1), (3, 1, 100, 1);
                INSERT INTO entvte VALUES (1, '001', '2024-03-01'), (2, '002', '2024-03-02'), (3, '001', '2023-12-01'), (4, '001', '2024-01-15') ON CONFLICT DO NOTHING;
                INSERT INTO ligvte VALUES (1, 1), (2, 2), (3, 3), (4, 4) ON CONFLICT DO NOTHING;
                DELETE FROM detvte; INSERT INTO detvte (no_ligvte, no_article, qt_vte, statutvte) VALUES (1, 1, 3, 0), (1, 2, 2, 2), (2, 3, 1, 0), (3, 1, 50, 0), (4, 1, 4, 0)");
        }

        public void Dispose()
        {
            Principale?.Close();
            Principale?.Dispose();
        }

        /// <summary>
        /// Ouvre la fiche stock par le menu, sur le critère Bleu
        /// </summary>
        void Ouvrir(params string[] droits)
        {
            // Rights are inserted for user U before Demarrer, so the sheet is built with them.
            // Each test starts with droitutilisateur emptied by the constructor.
            foreach (string droit in droits)
                Base.Executer("INSERT INTO droitutilisateur VALUES ('U', '" + droit + "')");
            Program.Demarrer(Base.ChaineDeConnexion, "U", "001");
            Principale = new FenetrePrincipale("U", "001");
            Principale.Show();
            // The second top menu holds the sheet entries; the item is found by its exact text.
            ToolStripMenuItem ecrans = (ToolStripMenuItem)Principale.MainMenuStrip.Items[1];
            ecrans.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "Fiche stock").PerformClick();
            // The sheet opens as an owned form titled "Fiche stock" whose first control is the tab
            // sheet itself.
            Fiche = (TabFicheStock)Principale.OwnedForms.Single(f => f.Text == "Fiche stock").Controls[0];
            Poste.Attendre(() => Fiche.BrowseCritmod.Items.Count == 2 && Liste("browse2").Items.Count > 0);
            Fiche.BrowseCritmod.Selected = 1;
            // 23 is article 1's stock in shop 001, so this wait confirms the Bleu figures for the
            // default shop have loaded.
            Poste.Attendre(() => Texte("Stocks", "S") == "23");
        }

        Browse.Browse Liste(string nom) => (Browse.Browse)Fiche.Controls.Find(nom, true)[0];

        static string Texte(Browse.Browse liste, int ligne, int colonne)
        {
            string texte = liste.Columns[colonne].Afficher(liste.Items[ligne].data[colonne].donnee);
            // Whitespace such as the non-breaking spaces in formatted numbers is turned into plain
            // spaces, so expected strings like "26,1 %" can be written with ordinary spaces.
            return new string(texte.Select(c => char.IsWhiteSpace(c) ? ' ' : c).ToArray());
        }

        /// <summary>
        /// Le texte d'une cellule de la grille de détail : la ligne de ce libellé, la colonne de cette taille (ou Total)
        /// </summary>
        string Texte(string ligne, string taille)
        {
            Browse.Browse grille = Liste("browse2");
            // Row and column are found by their label and header. An unknown label gives index -1,
            // and reading that row throws.
            return Texte(grille, grille.Items.FindIndex(i => (string)i.data[0].donnee == ligne), grille.Columns.FindIndex(c => c.Text == taille));
        }

        /// <summary>
        /// Le texte d'une colonne de prix, sur la ligne de la monnaie donnée
        /// </summary>
        string Prix(string colonne, string symbole)
        {
            Browse.Browse prix = Liste("Browse1");
            int c = prix.Columns.FindIndex(col => col.Text == colonne);
            // Exactly one price row must end with the currency symbol, otherwise Single throws.
            return prix.Items.Select((item, ligne) => Texte(prix, ligne, c)).Single(t => t.EndsWith(symbole));
        }

        [Fact]
        public void TousLesMagasinsDonnentChaqueChiffreParTailleSesTotauxSesPourcentagesEtUnePrixParMonnaie()
        {
            Ouvrir(IOLicence.CSTRights.RECUP_STOCKARRIERE_PA);
            Fiche.CurrentMagasin.Checked = true;
            // Checking the box switches to all shops: stock total 58 = 23 + 24 + 11 over articles
            // 1 to 3.
            Poste.Attendre(() => Texte("Stocks", "Total") == "58");
            Assert.Equal(new[] { "Taille", "Total", "S", "M", "L" }, Liste("browse2").Columns.Select(c => c.Text));
            Assert.Equal(16, Liste("browse2").Items.Count);
            Assert.Equal(new[] { "15", "12", "", "27" }, new[] { "S", "M", "L", "Total" }.Select(t => Texte("Stock début", t)));
            Assert.Equal(new[] { "7", "6", "13" }, new[] { "S", "M", "Total" }.Select(t => Texte("Commandes fournisseur", t)));
            Assert.Equal(new[] { "30", "30", "60" }, new[] { "S", "M", "Total" }.Select(t => Texte("Réceptions", t)));
            Assert.Equal(new[] { "12", "15", "27" }, new[] { "S", "M", "Total" }.Select(t => Texte("Ventes", t)));
            Assert.Equal(new[] { "34", "24", "0", "58" }, new[] { "S", "M", "L", "Total" }.Select(t => Texte("Stocks", t)));
            // The expected values match sales over sales plus stock: S gives 12 / (12 + 34) = 26,1
            // %, M 15 / (15 + 24) = 38,5 %, Total 27 / (27 + 58) = 31,8 %.
            Assert.Equal(new[] { "26,1 %", "38,5 %", "31,8 %" }, new[] { "S", "M", "Total" }.Select(t => Texte("Performance des ventes sur le total du stock", t)));
            // Sales over all sales: S 12 / 27 = 44,4 %, M 15 / 27 = 55,6 %; L has no sales and
            // shows 0,0 %.
            Assert.Equal(new[] { "44,4 %", "55,6 %", "0,0 %" }, new[] { "S", "M", "L" }.Select(t => Texte("Performance des ventes sur le total des ventes", t)));
            // Alert stock total is the sum of qsm: 3 + 4 + 1 = 8.
            Assert.Equal("8", Texte("Stocks d'alerte", "Total"));

            Assert.Equal(2, Liste("Browse1").Items.Count);
            Assert.False(Liste("Browse1").Columns[1].NonVisible);
            // P.A. du Stock in € is shop 001's stock times pa: (23 + 24) × 10 = 470.
            Assert.Equal(new[] { "12,00 €", "10,00 €", "30,00 €", "470,00 €", "8,10 €" }, new[] { "P.C.F.H.T.", "P.A.H.T.", "PV TTC", "P.A. du Stock", "P.A.M.P." }.Select(c => Prix(c, "€")));
            // CHF rows come from shop 002 at rate 2, e.g. P.A. du Stock 11 × 14 × 2 = 308.
            Assert.Equal(new[] { "24,00 CHF", "28,00 CHF", "60,00 CHF", "308,00 CHF" }, new[] { "P.C.F.H.T.", "P.A.H.T.", "PV TTC", "P.A. du Stock" }.Select(c => Prix(c, "CHF")));
            // Column 7 shows Bleu's last delivery date.
            Assert.Equal("15/03/2024", Texte(Liste("Browse1"), 0, 7));
        }

        [Fact]
        public void ChangerDeModeDeSuiviDeMagasinOuPrendreTousLesMagasinsRelitLaGrille()
        {
            Ouvrir();
            // The default mode shows qvt for shop 001: 8 + 15 = 23.
            Assert.Equal("23", Texte("Ventes", "Total"));
            Fiche.vModeleSuivie.SelectedIndex = 1;
            // Mode 1 counts detvte and detmvt rows instead. Sales are 3 + 2 + 4 = 9 without the
            // 50-unit row, and receipts are 7 + 9 = 16 without the 100-unit movement that has no
            // collection.
            Poste.Attendre(() => Texte("Ventes", "Total") == "9");
            Assert.Equal(new[] { "7", "9", "16" }, new[] { "S", "M", "Total" }.Select(t => Texte("Réceptions", t)));
            Assert.Equal(new[] { "7", "0", "7" }, new[] { "S", "M", "Total" }.Select(t => Texte("Ventes au rabais", t)));
            // Picking the second shop (Lyon) leaves one sale and five received units.
            Fiche.CurrentMagasin.Controls.OfType<ComboBox>().Single().SelectedIndex = 1;
            Poste.Attendre(() => Texte("Ventes", "Total") == "1");
            Assert.Equal("5", Texte("Réceptions", "Total"));
            Fiche.CurrentMagasin.Checked = true;
            // All shops add both: sales 9 + 1 = 10, receipts 16 + 5 = 21.
            Poste.Attendre(() => Texte("Ventes", "Total") == "10");
            Assert.Equal("21", Texte("Réceptions", "Total"));
            Fiche.vModeleSuivie.SelectedIndex = 2;
            // Mode 2 gives sales 3 + 2 + 1 = 6, dropping the 4-unit sale too, while receipts stay
            // 21.
            Poste.Attendre(() => Texte("Ventes", "Total") == "6");
            Assert.Equal("21", Texte("Réceptions", "Total"));
        }

        [Fact]
        public void LaMonnaieDAchatAjouteSesPrixEtResteChoisieALaReouverture()
        {
            Ouvrir();
            Browse.Browse prix = Liste("Browse1");
            Assert.True(prix.Columns[8].NonVisible);
            Control monnaie = Fiche.Controls.Find("monnaiesAchat1", true)[0];
            monnaie.Controls.OfType<CheckBox>().Single().Checked = true;
            monnaie.Controls.OfType<ComboBox>().Single().SelectedIndex = 2;
            Poste.Attendre(() => Texte(prix, 0, 9) == "13,00");
            Assert.Equal(new[] { "11,00", "13,00", "11,00" }, new[] { 8, 9, 10 }.Select(c => Texte(prix, 0, c)));
            Assert.False(prix.Columns[8].NonVisible);

            Principale.Close();
            // Closing stores the choice under a key built from the user, tab and control name, and
            // reopening restores it without any new click.
            Assert.Equal("USD", Base.Lire("SELECT valeur FROM confortutilisateur WHERE no_confortutilisateur = 'U/Detail SF/monnaiesAchat1.Choix'"));
            Ouvrir();
            Poste.Attendre(() => Texte(Liste("Browse1"), 0, 8) == "11,00");
            Assert.False(Liste("Browse1").Columns[10].NonVisible);
        }

        [Fact]
        public void SansLeDroitLesPrixDAchatSontCaches()
        {
            Ouvrir();
            // Without RECUP_STOCKARRIERE_PA, price columns 0, 1, 2 and 5 are hidden while the
            // selling price in column 3 stays visible.
            Assert.Equal(new[] { true, true, true, false, true }, new[] { 0, 1, 2, 3, 5 }.Select(c => Liste("Browse1").Columns[c].NonVisible));
            Assert.Equal("30,00 €", Texte(Liste("Browse1"), 0, 3));
        }

        [Fact]
        public void DetacheLOngletMontreLeModeleEtSaFenetreFermeeLeRamene()
        {
            Ouvrir();
            AvForm.FormFlottante.TabForm detail = (AvForm.FormFlottante.TabForm)Fiche.Controls.Find("Detail", true)[0];
            Control info = detail.Controls.Find("vPanel1", true)[0];
            // Flotter moves the tab into its own form titled "Détail". The info panel shows the
            // model and criterion labels only while floating.
            detail.Flotter();
            Form fenetre = detail.FindForm();
            Assert.Equal("Détail", fenetre.Text);
            Assert.True(info.Visible);
            Assert.Equal("Chemise - Bleu", info.Controls[0].Controls[0].Text);
            // Closing the floating form returns the tab to a TabPage and hides the panel again.
            fenetre.Close();
            Assert.IsType<TabPage>(detail.Parent);
            Assert.False(info.Visible);
        }

        [Fact]
        public void UnCritereSansPrixDAchatSAfficheAvecUnPrixNul()
        {
            Base.Executer("UPDATE article SET pa = 0 WHERE no_article = 4");
            try
            {
                // Called before the sheet opens, ahead of any question the zero price might raise.
                Poste.RepondreOK();
                Ouvrir(IOLicence.CSTRights.RECUP_STOCKARRIERE_PA);
                // Row 0 is criterion Blanc, whose only article is article 4 with stock 1.
                Fiche.BrowseCritmod.Selected = 0;
                Poste.Attendre(() => Texte("Stocks", "Total") == "1");
                Assert.Equal("0,00 €", Prix("P.A.H.T.", "€"));
            }
            finally
            {
                // Restored in finally because the seed's ON CONFLICT DO NOTHING would not reset
                // it, and later tests would see pa = 0.
                Base.Executer("UPDATE article SET pa = 9 WHERE no_article = 4");
            }
        }

        [Fact]
        public void UneLicenceDUnMagasinMontreLaListeCourte()
        {
            // The constructor reinserts shop 002, so this deletion lasts only for this test.
            Base.Executer("DELETE FROM magasin WHERE no_magasin = '002'");
            Ouvrir();
            // With one shop the detail grid shows these 10 rows instead of 16.
            Assert.Equal(new[] { "Stock début", "Commandes fournisseur", "Réceptions", "Ventes", "Ventes au rabais", "Stocks",
                "Performance des ventes sur le total du stock", "Performance des ventes sur le total des ventes", "Stocks d'alerte", "Commandes client en cours" },
                Liste("browse2").Items.Select(i => (string)i.data[0].donnee));
            // Receipts are qlv for shop 001 only: 20 + 30 = 50.
            Assert.Equal(new[] { "20", "30", "50" }, new[] { "S", "M", "Total" }.Select(t => Texte("Réceptions", t)));
        }
    }
}
