/*
 * Drives the label screens of the running poste and the label generator, then checks the jobs that
 * reach the local test printer and the preparation rows in the database. Most tests start the
 * program as user U of store 001. They open a screen from the second main menu through Ecran, find
 * controls by name with C and click them. Label runs appear in the static edition window, where
 * Attendre waits until every job shows the expected state. Labels go either to a PDF sheet or,
 * with the Eltron setting, as raw EPL2 text to a configured port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EditionsSpec.TravailPrepare;
using ElneVel.LocalControls;
using ElneVel.PreparationImpression;
using ImpressionDirect;
using ImpressionDirect.PlanchesEtiquettes;
using ImprimanteTest;
using norteRo.Metier.Mouvement;
using Port;
using RepGestionBase;
using Xunit;

namespace Polaris.Tests
{
    /// <summary>
    /// Tests in the Poste collection run one after another, never in parallel with each other
    /// </summary>
    [Collection("Poste")]
    public sealed class EtiquettesTests : IClassFixture<BaseDeTest>, IDisposable
    {
        /// <summary>
        /// Deux formats ; une robe (format E1) en S, M, L et une ceinture (format E2) ; la réception 1
        /// de la robe (2 S, 2 M, 1 L), la réception 2 de la ceinture (2)
        /// </summary>
        const string Donnees = @"
            INSERT INTO magasin (no_magasin, libelle) VALUES ('001', 'Paris');
            INSERT INTO etiquette (no_etiquette, libelle, largeur, hauteur, colonnes, lignes) VALUES ('E1', 'Étiquette prix', 70, 36, 3, 8), ('E2', 'Grande', 100, 50, 2, 5), ('E3', 'Inutilisée', 50, 30, 4, 9);
            INSERT INTO modele (no_modele, code_modele, libelle, no_etiquette) VALUES (1, 'ROB01', 'Robe fleurie', 'E1'), (2, 'CEI02', 'Ceinture cuir', 'E2');
            INSERT INTO critmod (no_critmod, no_modele, libelle) VALUES (10, 1, 'Rouge'), (20, 2, 'Noir');
            INSERT INTO libtaille VALUES (1, 1, 1, 'S'), (2, 1, 2, 'M'), (3, 1, 3, 'L');
            INSERT INTO article (no_article, no_critmod, no_magasin, no_libtaille, pva) VALUES (100, 10, '001', 1, 49.90), (101, 10, '001', 2, 49.90), (102, 10, '001', 3, 52), (200, 20, '001', NULL, 19.50);
            INSERT INTO entmvt (no_entmvt, libelle, no_magasin, date_ent, flag_type, maj) VALUES (1, 'Réception printemps', '001', '2026-12-01', 1, 2), (2, 'Réception ceintures', '001', '2026-12-02', 1, 2);
            INSERT INTO ligmvt (no_ligmvt, no_entmvt, no_critmod, qt_liv) VALUES (11, 1, 10, 5), (21, 2, 20, 2);
            INSERT INTO detmvt (no_ligmvt, no_article, qt_liv) VALUES (11, 100, 2), (11, 101, 2), (11, 102, 1), (21, 200, 2);";

        readonly BaseDeTest Base;
        readonly Imprimante Imprimante = new Imprimante(Path.Combine(Path.GetTempPath(), "polaris_etq_" + Guid.NewGuid().ToString("N")), 0, 0);
        /// <summary>
        /// Main window of the current test, closed and disposed in Dispose
        /// </summary>
        FenetrePrincipale Principale;

        public EtiquettesTests(BaseDeTest Base)
        {
            this.Base = Base;
            // Seeded once per shared database, checked on the label formats table
            if ((long)Base.Lire("SELECT count(*) FROM etiquette") == 0)
                Base.Executer(Donnees);
            Imprimante.Demarrer();
            // Every test starts with no preparations, logs, user settings or rights: U gets back
            // its three label rights and its label printer key on this instance's raw port, and
            // settings a test adds are wiped by the next one
            Base.Executer(@"DELETE FROM prepaimpression; DELETE FROM logprepaimpression; DELETE FROM paramutilisateur; DELETE FROM droitutilisateur;
                INSERT INTO droitutilisateur VALUES ('U', 'TraitementEtiquettes'), ('U', 'AutoriserPreparationEtiquettes'), ('U', 'EditionImpressionsPreparee');
                INSERT INTO paramutilisateur (code_utilisateur, cle, valeur) VALUES ('U', 'Imprimante.Etiquettes', '127.0.0.1:" + Imprimante.PortRaw + "')");
        }

        public void Dispose()
        {
            // The edition window is held in a static field, so it is closed here explicitly,
            // before the main window
            ListEdition.FormEdition?.Close();
            Principale?.Close();
            Principale?.Dispose();
            Imprimante.Dispose();
            Directory.Delete(Imprimante.Dossier, true);
        }

        /// <summary>
        /// Searches all descendants by name and casts the first match; a missing name throws at the
        /// [0] index and a wrong type throws at the cast
        /// </summary>
        static T C<T>(Control Racine, string Nom) where T : Control => (T)Racine.Controls.Find(Nom, true)[0];

        Form Ecran(string Menu, string Titre)
        {
            ((ToolStripMenuItem)Principale.MainMenuStrip.Items[1]).DropDownItems.Cast<ToolStripItem>().First(i => i.Text == Menu).PerformClick();
            // The screen opens as a form owned by the main window; the last one with this title is
            // the one just opened
            return Principale.OwnedForms.Last(f => f.Text == Titre);
        }

        /// <summary>
        /// Démarre le poste avec ces réglages, ouvre la liste des mouvements et la boîte à outils
        /// des étiquettes de la réception 1
        /// </summary>
        EtiquettesEditControl Etiquettes(params string[] Reglages)
        {
            // Reglages are key, value pairs, so their count must be even; only the value has its
            // quotes doubled for the SQL literal
            for (int i = 0; i < Reglages.Length; i += 2)
                Base.Executer("INSERT INTO paramutilisateur (code_utilisateur, cle, valeur) VALUES ('U', '" + Reglages[i] + "', '" + Reglages[i + 1].Replace("'", "''") + "')");
            Program.Demarrer(Base.ChaineDeConnexion, "U", "001");
            Principale = new FenetrePrincipale("U", "001");
            Principale.Show();
            Form mouvements = Ecran("Mouvements de stock", "Mouvements de stock");
            Browse.Browse liste = C<Browse.Browse>(mouvements, "mouvements");
            // Both receptions of the seed must be listed before the first, reception 1, is
            // selected
            Poste.Attendre(() => liste.Items.Count == 2);
            liste.Selected = 0;
            // The labels button opens the toolbox inside the movements form, where it is found
            // under the name etiquettes
            C<Button>(mouvements, "boutonetiquettes").PerformClick();
            return C<EtiquettesEditControl>(mouvements, "etiquettes");
        }

        void Attendre(string Etat)
        {
            // The condition also holds while the job list is empty, once the edition window
            // exists; column 1 holds the state text
            Poste.Attendre(() => ListEdition.FormEdition != null && C<ListView>(ListEdition.FormEdition, "travaux").Items.Cast<ListViewItem>().All(i => i.SubItems[1].Text == Etat));
        }

        string Travail(int Rang)
        {
            Assert.True(Imprimante.AttendreTravaux(Rang + 1, TimeSpan.FromSeconds(10)));
            return File.ReadAllText(Imprimante.Travaux[Rang]);
        }

        [Fact]
        public void EditerMontreLApercuEtImpressionDirecteEnvoieLaPlanche()
        {
            EtiquettesEditControl etiquettes = Etiquettes();
            // vButton1 edits: by default the result is a preview window and nothing is sent to the
            // printer
            C<Button>(etiquettes, "vButton1").PerformClick();
            Attendre("Terminé");
            Assert.Single(Application.OpenForms.Cast<Form>(), f => f.Text == "Aperçu des étiquettes - Étiquette prix");
            Assert.False(Imprimante.AttendreTravaux(1, TimeSpan.FromMilliseconds(300)));

            // The labels button is clicked again before switching to direct printing with
            // quantities; this second run sends a PDF sheet
            C<Button>(etiquettes.Parent, "boutonetiquettes").PerformClick();
            C<RadioButton>(etiquettes, "vRadioDirecte").Checked = true;
            C<CheckBox>(etiquettes, "vCheckBoxQty").Checked = true;
            C<Button>(etiquettes, "vButton1").PerformClick();
            Attendre("Terminé");
            Assert.StartsWith("%PDF", Travail(0));
        }

        [Fact]
        public void PreparerCreeLeTravailQueImprimerDesPreparationsImprimeEtMarque()
        {
            EtiquettesEditControl etiquettes = Etiquettes();
            // vButton2 prepares: one row with status 1, 5 labels (2 S + 2 M + 1 L of reception 1),
            // one page of format E1, for store 001, identified by IMP and six digits
            C<Button>(etiquettes, "vButton2").PerformClick();
            Attendre("Terminé");
            Assert.Matches(@"^IMP\d{6}\|1\|5\|1\|E1\|001$", (string)Base.Lire("SELECT string_agg(concat_ws('|', no_prepaimpression, statut, nbetiquettes, nbpages, no_etiquette, no_magasin), ';') FROM prepaimpression"));
            Assert.Equal((int)TypeAction.Creation, Base.Lire("SELECT action FROM logprepaimpression"));
            TravailImpressionPreparee travail = TravailImpressionPreparee.LoadFromXML((string)Base.Lire("SELECT paramsxml FROM prepaimpression"));
            Assert.Equal(new[] { "11" }, travail.NoLigBons);
            Assert.Equal("Robe fleurie", Base.Lire("SELECT (xpath('/TravailImpressionPreparee/EltronData/InfoEtiquetteEltron/Libelle/text()', paramsxml::xml))[1]::text FROM prepaimpression"));

            Form prepas = Ecran("Préparations d'impression", "Impressions préparées");
            Browse.Browse liste = C<Browse.Browse>(prepas, "listeAvecBouton1");
            Poste.Attendre(() => liste.Items.Count == 1);
            liste.Selected = 0;
            C<Button>(prepas, "vButtonImprimer").PerformClick();
            // Printing the preparation sets its status to 0 and fills the print date
            Poste.Attendre(() => (int)Base.Lire("SELECT statut FROM prepaimpression") == 0);
            Assert.NotNull(Base.Lire("SELECT dateimpression FROM prepaimpression"));
            Assert.StartsWith("%PDF", Travail(0));
        }

        [Fact]
        public void ImprimerUnePreparationSurLEltronSansPortLeDit()
        {
            // With the Eltron setting but no Eltron port, printing the preparation shows a message
            // and leaves its status at 1
            EtiquettesEditControl etiquettes = Etiquettes("ParamsEltronBon", "1");
            C<Button>(etiquettes, "vButton2").PerformClick();
            Attendre("Terminé");
            Form prepas = Ecran("Préparations d'impression", "Impressions préparées");
            Browse.Browse liste = C<Browse.Browse>(prepas, "listeAvecBouton1");
            Poste.Attendre(() => liste.Items.Count == 1);
            liste.Selected = 0;
            // The OK answer is set up before the click, because the message box appears during it
            Poste.RepondreOK();
            C<Button>(prepas, "vButtonImprimer").PerformClick();
            Poste.Attendre(() => Poste.DernierMessage == "Aucun port d'imprimante paramétré");
            Assert.Equal(1, Base.Lire("SELECT statut FROM prepaimpression"));
        }

        [Fact]
        public void LesAutresOptionsEtLeurReglageParDefautAjoutentLesIntercalaires()
        {
            EtiquettesEditControl etiquettes = Etiquettes();
            // Checking the separator in the settings dialog saves ParamsEtqIntercalaire as 1 for U
            C<Button>(etiquettes, "vButtonRegl").PerformClick();
            Form reglages = Application.OpenForms.Cast<Form>().Last();
            C<CheckBox>(reglages, "intercalaire").Checked = true;
            C<Button>(reglages, "ok").PerformClick();
            Assert.Equal("1", Base.Lire("SELECT valeur FROM paramutilisateur WHERE code_utilisateur = 'U' AND cle = 'ParamsEtqIntercalaire'"));

            // vButton4 opens the other options, whose separator box starts checked from that
            // setting; confirming prepares a job whose first Eltron entry is the separator,
            // followed by the three sizes of reception 1
            C<Button>(etiquettes, "vButton4").PerformClick();
            Form options = Application.OpenForms.Cast<Form>().Last();
            Assert.True(C<CheckBox>(options, "intercalaire").Checked);
            C<Button>(options, "ok").PerformClick();
            Attendre("Terminé");
            TravailImpressionPreparee travail = TravailImpressionPreparee.LoadFromXML((string)Base.Lire("SELECT paramsxml FROM prepaimpression"));
            Assert.Equal(new[] { true, false, false, false }, travail.EltronData.Select(e => e.Intercalaire));
        }

        [Fact]
        public void AvecLEltronLesEtiquettesPartentEnEpl2SurSonPort()
        {
            // The Eltron port setting is the option serialized to XML, aimed at the test printer
            string port = new SerialiseurOption(new TOptionIP { PortName = "http://127.0.0.1:" + Imprimante.PortRaw }).ToXML();
            EtiquettesEditControl etiquettes = Etiquettes("ParamsEltronBon", "1", "ParamsPortEltron", port);
            C<CheckBox>(etiquettes, "vCheckBoxQty").Checked = true;
            C<NumericUpDown>(etiquettes, "vNumericUpDownQty").Value = 3;
            C<Button>(etiquettes, "vButton1").PerformClick();
            Attendre("Terminé");
            // EPL2: N clears the image buffer, the A lines print texts (model code and label,
            // colour and size, price), B prints the barcode of article 100, and P3 prints three
            // copies, the forced quantity
            Assert.Equal("N\nA20,10,0,3,1,1,N,\"ROB01 Robe fleurie\"\nA20,45,0,2,1,1,N,\"Rouge S\"\nA20,75,0,4,1,1,N,\"49,90\"\nB20,115,0,1,2,4,60,B,\"100\"\nP3\n",
                Travail(0).Substring(0, Travail(0).IndexOf("P3\n") + 3));
            // One P3 per article of reception 1, so three in all
            Assert.Equal(3, Travail(0).Split('\n').Count(l => l == "P3"));
        }

        [Fact]
        public void SansPortEltronRienNeSImprime()
        {
            EtiquettesEditControl etiquettes = Etiquettes("ParamsEltronBon", "1");
            Poste.RepondreOK();
            C<Button>(etiquettes, "vButton1").PerformClick();
            // Without the port, no edition window is created
            Assert.Null(ListEdition.FormEdition);
            Assert.False(Imprimante.AttendreTravaux(1, TimeSpan.FromMilliseconds(300)));
        }

        [Fact]
        public void NEditerQueNeProposeQueLesFormatsDesMouvements()
        {
            EtiquettesEditControl etiquettes = Etiquettes();
            // Restricting to the movements' formats lets only E1 pass: E3 belongs to no model, and
            // reception 1 holds only E1 labels
            C<CheckBox>(etiquettes, "vCheckBoxRestrictToEtq").Checked = true;
            AvTextBox.AvRechFile format = C<AvTextBox.AvRechFile>(etiquettes, "avRechFileTypeEtiToPrint");
            Poste.Attendre(() => Application.OpenForms.Cast<Form>().All(f => f.Text != "Polaris"));
            format.Text = "E3";
            Assert.False(format.CheckMustExist());
            format.Text = "E1";
            Assert.True(format.CheckMustExist());
        }

        /// <summary>
        /// La fiche stock ouverte du poste, sur son onglet des étiquettes, ses articles chargés
        /// </summary>
        Form FicheStockEtiquettes()
        {
            Program.Demarrer(Base.ChaineDeConnexion, "U", "001");
            Principale = new FenetrePrincipale("U", "001");
            Principale.Show();
            Form fiche = Ecran("Fiche stock", "Fiche stock");
            // Tab 1 holds the labels; the wait covers the loading of its article list
            C<TabControl>(fiche, "onglets").SelectedIndex = 1;
            Poste.Attendre(() => C<ComboBox>(fiche, "articles").Items.Count == 1);
            return fiche;
        }

        [Fact]
        public void LaFicheStockImprimeLesEtiquettesDeLArticleSurLEltronSaufSiUneEditionEstEnCours()
        {
            string port = new SerialiseurOption(new TOptionIP { PortName = "http://127.0.0.1:" + Imprimante.PortRaw }).ToXML();
            // Quotes in the port XML are doubled for the SQL literal
            Base.Executer("INSERT INTO paramutilisateur (code_utilisateur, cle, valeur) VALUES ('U', 'ParamsEltronBon', '1'), ('U', 'ParamsPortEltron', '" + port.Replace("'", "''") + "')");
            Form fiche = FicheStockEtiquettes();
            C<ComboBox>(fiche, "articles").SelectedIndex = 0;
            Control etiquette = C<Control>(fiche, "EditEtiquette");
            C<NumericUpDown>(etiquette, "vNumericUpDown1").Value = 2;
            C<Button>(etiquette, "vButtonPrint").PerformClick();
            // Quantity 2 gives P2; the belt has no size, so only its colour follows the model line
            Assert.Equal("N\nA20,10,0,3,1,1,N,\"CEI02 Ceinture cuir\"\nA20,45,0,2,1,1,N,\"Noir\"\nA20,75,0,4,1,1,N,\"19,50\"\nB20,115,0,1,2,4,60,B,\"200\"\nP2\n", Travail(0));

            // While an edition window is open, printing from the stock card is refused: the OK
            // answer covers the message and no second job arrives
            ListEdition.FormEdition = new ListEdition();
            ListEdition.FormEdition.Show();
            Poste.RepondreOK();
            C<Button>(etiquette, "vButtonPrint").PerformClick();
            Assert.False(Imprimante.AttendreTravaux(2, TimeSpan.FromMilliseconds(500)));
        }

        [Fact]
        public void LaFicheStockChargeLArticleDUnModeleSansFormat()
        {
            // The belt's model loses its format for this test and gets E2 back in finally, since
            // the database is shared by the class
            Base.Executer("UPDATE modele SET no_etiquette = NULL WHERE no_modele = 2");
            try
            {
                Form fiche = FicheStockEtiquettes();
                Poste.RepondreOK();
                C<ComboBox>(fiche, "articles").SelectedIndex = 0;
                Poste.Attendre(() => fiche.OwnedForms.All(f => !f.Visible || f.Text != "Polaris"));
                // Loading the article must raise no message at all
                Assert.Null(Poste.DernierMessage);
            }
            finally
            {
                Base.Executer("UPDATE modele SET no_etiquette = 'E2' WHERE no_modele = 2");
            }
        }

        [Fact]
        public void LesOptionsDeLEditionReglentLesEtiquettes()
        {
            ContexteMetier contexte = new ContexteMetier(Base.ChaineDeConnexion);
            Func<ParamsEtiqEdit, string[], string> etiquettes = (args, bons) => string.Join(" ", PlancheGenerator.ObtainEtiquettes(contexte, MetierMvt.TypeRealMvt.ReceptionFournisseur, bons, null, args)
                .Select(e => e.NoArticle + e.Taille + "x" + e.Quantite + e.No_Etiquette));
            // By default, each article comes with its received quantity and its model's format,
            // across both receptions
            Assert.Equal("100Sx2E1 101Mx2E1 102Lx1E1 200x2E2", etiquettes(new ParamsEtiqEdit(), new[] { "1", "2" }));
            // ForcedQty replaces every quantity with 4
            Assert.Equal("100Sx4E1 101Mx4E1 102Lx4E1", etiquettes(new ParamsEtiqEdit { ForcedQty = "4" }, new[] { "1" }));
            // Vitrine gives a single label, for article 100 without its size
            Assert.Equal("100x1E1", etiquettes(new ParamsEtiqEdit { Vitrine = true }, new[] { "1" }));
            // Only models in format E2 are kept, and their labels are printed on format E3 instead
            Assert.Equal("200x2E3", etiquettes(new ParamsEtiqEdit { RestrictToEtqNo = "E2", PrintToEtqNo = "E3" }, new[] { "1", "2" }));
            // The separator is an article 0 label placed first, in the format of the labels that
            // follow
            Assert.Equal("0x1E1 100Sx2E1 101Mx2E1 102Lx1E1", etiquettes(new ParamsEtiqEdit { Intercalaire = true }, new[] { "1" }));
            Base.Executer("UPDATE modele SET no_etiquette = NULL WHERE no_modele = 2");
            try
            {
                LienSGBDM.SGBDM.Connecter(Base.ChaineDeConnexion, "U");
                // Creating sheets for a model without a format throws, and the message names the
                // model code
                Assert.Contains("CEI02", Assert.Throws<InvalidOperationException>(() => PlancheGenerator.CreatePlanchesForMvt(new LienSGBDM.ContexteFrontEnd(null),
                    MetierMvt.TypeRealMvt.ReceptionFournisseur, new[] { "2" }, null, null, new ParamsEtiqEdit())).Message);
            }
            finally
            {
                Base.Executer("UPDATE modele SET no_etiquette = 'E2' WHERE no_modele = 2");
            }
            // Supplier orders are not a movement type that ObtainLignes supports
            Assert.Throws<NotSupportedException>(() => PlancheGenerator.ObtainLignes(contexte, MetierMvt.TypeRealMvt.CommandeFournisseur, new[] { "1" }, null));
        }
    }
}
