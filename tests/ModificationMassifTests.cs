/*
 * Drives the mass-modification screen through its controls against a freshly seeded database. The
 * constructor empties and refills the lookup, model, criterion and article tables before every
 * test, because xUnit builds a new instance each time. The "Poste" collection keeps these tests
 * from running in parallel with the others in it. Each test starts the program, opens
 * ModificationMassif, sets an SQL filter, ticks changes and validates. It then reads the models,
 * criteria and articles back as joined strings, where concat_ws drops NULL columns, so an
 * untouched row shows fewer fields.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ExtractionWindow;
using FicheStock.Masse;
using Listes;
using Xunit;

namespace Polaris.Tests
{
    [Collection("Poste")]
    public class ModificationMassifTests : IClassFixture<BaseDeTest>, IDisposable
    {
        readonly BaseDeTest Base;
        /// <summary>
        /// Set by Ouvrir or by the list test, and disposed after each test.
        /// </summary>
        ModificationMassif Ecran;

        public ModificationMassifTests(BaseDeTest Base)
        {
            this.Base = Base;
            // Brand 1 owns models 1 and 2 on size grid 1 (S, M, L). Brand 2 owns model 3 on grid 2
            // (T1–T3). Each article points to one size label of its model's grid.
            Base.Executer(@"DELETE FROM paramutilisateur; DELETE FROM marque; DELETE FROM sous_famille; DELETE FROM saison; DELETE FROM collection;
                DELETE FROM categorie; DELETE FROM grille_taille; DELETE FROM libtaille; DELETE FROM modele; DELETE FROM critmod; DELETE FROM article;
                INSERT INTO paramutilisateur VALUES ('U', 'ParamsModUsePropriete1', '0'), ('U', 'ParamsCritUsePropriete2', '0'), ('U', 'ParamsCritTypePropriete2', '4');
                INSERT INTO marque VALUES (1, 'Nike'), (2, 'Adidas'); INSERT INTO sous_famille VALUES (10, 'Chaussures'), (11, 'Vestes');
                INSERT INTO saison VALUES (1, 'Été'), (2, 'Hiver'); INSERT INTO collection (no_collection, libelle) VALUES (25, 'Automne');
                INSERT INTO categorie VALUES (100, 1, 'Homme');
                INSERT INTO grille_taille VALUES (1, 'S-L'), (2, 'T1-T3');
                INSERT INTO libtaille VALUES (11, 1, 1, 'S'), (12, 1, 2, 'M'), (13, 1, 3, 'L'), (21, 2, 1, 'T1'), (22, 2, 2, 'T2'), (23, 2, 3, 'T3');
                INSERT INTO modele (no_modele, no_marque, no_sous_famille, no_categorie1, no_categorie2, no_categorie3, no_categorie4, no_grille_taille) VALUES
                    (1, 1, 10, 100, 0, 0, 0, 1), (2, 1, 11, 100, 0, 0, 0, 1), (3, 2, 10, NULL, NULL, NULL, NULL, 2);
                INSERT INTO critmod (no_critmod, no_modele) VALUES (10, 1), (11, 1), (20, 2), (30, 3);
                INSERT INTO article (no_article, no_critmod, no_libtaille) VALUES (101, 10, 11), (102, 10, 12), (103, 11, 13), (201, 20, 12), (301, 30, 21)");
        }

        public void Dispose()
        {
            Ecran?.Dispose();
        }

        void Ouvrir(string filtre)
        {
            // Starts the program with this database, user "U" and store "001", which the screen
            // needs before it is built.
            Program.Demarrer(Base.ChaineDeConnexion, "U", "001");
            Ecran = new ModificationMassif();
            Ecran.Show();
            // A null filter leaves the filter button empty, so the filter window can be tested.
            if (filtre != null)
                Bouton.FilterComponent.SQLFilter = filtre;
        }

        /// <summary>
        /// Looks a control up by name in the whole screen and takes the first match; a missing name
        /// throws when indexing the empty result.
        /// </summary>
        T C<T>(string nom) where T : Control => (T)Ecran.Controls.Find(nom, true)[0];
        FiltreBouton Bouton => C<FiltreBouton>("filtreBouton1");
        void Cocher(string nom) => C<CheckBox>(nom).Checked = true;
        /// <summary>
        /// True when any visible open form has exactly this title, which is how the screen's
        /// message bubbles are detected.
        /// </summary>
        static bool Bulle(string texte) => Application.OpenForms.Cast<Form>().Any(f => f.Text == texte && f.Visible);

        /// <summary>
        /// Queues an OK answer with Poste, clicks OK, and waits until the screen has closed itself
        /// after writing.
        /// </summary>
        void Valider()
        {
            Poste.RepondreOK();
            C<Button>("vOk").PerformClick();
            Poste.Attendre(() => Ecran.IsDisposed);
        }

        string Lire(string sql) => Convert.ToString(Base.Lire(sql));

        [Fact]
        public void LeFiltreSeConstruitDansSaFenetreEtSaConditionEstVerifiee()
        {
            Ouvrir(null);
            Assert.False(Bouton.IsFiltre);
            ((Button)Bouton.Controls["bouton"]).PerformClick();
            Form fenetre = Application.OpenForms["FenetreFiltre"];
            ((ComboBox)fenetre.Controls.Find("champ", true)[0]).SelectedItem = "m.no_marque";
            TextBox valeur = (TextBox)fenetre.Controls.Find("valeur", true)[0];
            // A brand name is not a valid value for a numeric brand field, so this first attempt
            // must leave the window open with no filter set.
            valeur.Text = "Nike";
            ((Button)fenetre.Controls.Find("valider", true)[0]).PerformClick();
            Assert.False(Bouton.IsFiltre);
            Assert.False(fenetre.IsDisposed);
            valeur.Text = "1";
            ((Button)fenetre.Controls.Find("valider", true)[0]).PerformClick();
            Assert.True(fenetre.IsDisposed);
            Assert.True(Bouton.IsFiltre);
            // The accepted value is quoted in the SQL condition.
            Assert.Equal("m.no_marque = '1'", Bouton.FilterComponent.SQLFilter);
            Assert.Equal("Filtre posé", Bouton.Controls["bouton"].Text);
        }

        [Fact]
        public void LesChangementsCochesSontEcritsSurLesModelesEtCriteresDuFiltreSeulement()
        {
            // The filter selects models 1 and 2 and their criteria 10, 11 and 20. Model 3 and
            // criterion 30 must stay untouched.
            Ouvrir("m.no_marque = '1'");
            Cocher("vCheckMarques");
            // The brand is typed in lowercase and resolved to brand 2. The season is given by
            // code, and the collection by its name, which resolves to number 25.
            C<Control>("avRechMarque").Text = "adidas";
            Cocher("vCheckSaison");
            C<Control>("avRechSaison").Text = "2";
            Cocher("vCheckCollection");
            C<Control>("avRechCollection").Text = "Automne";
            Cocher("vCheckZoneC");
            C<TextBox>("vTextZoneC").Text = "ZC";
            Cocher("vCheckPoid");
            C<NumericUpDown>("vPoids").Value = 250;
            Control proprieteModele = C<Control>("proprieteModele1"), proprieteCritere = C<Control>("proprieteCritere2");
            ((CheckBox)proprieteModele.Controls["coche"]).Checked = ((CheckBox)proprieteCritere.Controls["coche"]).Checked = true;
            proprieteModele.Controls["saisie"].Text = "rouge";
            ((CheckBox)proprieteCritere.Controls["saisie"]).Checked = true;
            Valider();
            // Model 3 shows only its number and brand because its other fields stay NULL.
            Assert.Equal("1:2:250:rouge|2:2:250:rouge|3:2", Lire("SELECT string_agg(concat_ws(':', no_modele, no_marque, poids, propriete1), '|' ORDER BY no_modele) FROM modele"));
            Assert.Equal("10:25:2:ZC:1|11:25:2:ZC:1|20:25:2:ZC:1|30", Lire("SELECT string_agg(concat_ws(':', no_critmod, no_collection, no_saison, zonage, propriete2), '|' ORDER BY no_critmod) FROM critmod"));
        }

        [Fact]
        public void LesCasesValeurParDefautEcrivent16384()
        {
            // The filter keeps only criterion 10, so only model 1 and that criterion are changed.
            Ouvrir("c.no_critmod = '10'");
            Cocher("vCheckCat1");
            Cocher("vCheckCat12");
            Cocher("vCheckN2");
            Cocher("vCheckN22");
            Poste.RepondreOK();
            C<Button>("vOk").PerformClick();
            // A second OK is queued after the click and before the wait for the screen to close.
            Poste.RepondreOK();
            Poste.Attendre(() => Ecran.IsDisposed);
            Assert.Equal("16384", Lire("SELECT no_categorie1 FROM modele WHERE no_modele = 1"));
            Assert.Equal("16384", Lire("SELECT no_niveau2 FROM critmod WHERE no_critmod = 10"));
            // Model 2 is outside the filter and keeps category 100.
            Assert.Equal("100", Lire("SELECT no_categorie1 FROM modele WHERE no_modele = 2"));
        }

        [Fact]
        public void SansCocheAvecUnCodeInconnuOuSansFiltreRienNEstEcrit()
        {
            Ouvrir("m.no_marque = '1'");
            // With nothing ticked, this click must write nothing and leave the screen open.
            C<Button>("vOk").PerformClick();
            Cocher("vCheckMarques");
            // The brand is not in the lookup table, so validation stops on the "value does not
            // exist" bubble.
            C<Control>("avRechMarque").Text = "Puma";
            C<Button>("vOk").PerformClick();
            Assert.True(Bulle("Cette valeur n'existe pas : choisissez-la dans la liste"));
            ((CheckBox)C<Control>("proprieteCritere2").Controls["coche"]).Checked = true;
            Poste.RepondreOK();
            C<Button>("vOk").PerformClick();
            // Ticking only the criterion property and clicking again must not open an owned form
            // titled "Polaris".
            Assert.DoesNotContain(Ecran.OwnedForms, f => f.Text == "Polaris");
            C<Control>("avRechMarque").Text = "Adidas";
            // An empty filter is refused with the "required" bubble, so a change never applies to
            // every model at once.
            Bouton.FilterComponent.SQLFilter = "";
            C<Button>("vOk").PerformClick();
            Assert.True(Bulle("Cette information est obligatoire"));
            Application.DoEvents();
            Assert.False(Ecran.IsDisposed);
            // The brands are unchanged after every refused attempt.
            Assert.Equal("1,1,2", Lire("SELECT string_agg(no_marque::text, ',' ORDER BY no_modele) FROM modele"));
        }

        [Fact]
        public void LaGrilleDeTaillesChangeAvecLesTaillesDesArticlesDuFiltre()
        {
            // No model number is above 5, so the grid change reports an empty selection.
            Ouvrir("m.no_modele > '5'");
            Cocher("vCheckGrilletaille");
            C<Button>("vBChangeGT").PerformClick();
            Poste.Attendre(() => Bulle("Le filtre ne sélectionne aucun modèle"));
            // All three models are selected, but they are on grids 1, 1 and 2, so the change is
            // refused.
            Bouton.FilterComponent.SQLFilter = "m.no_modele > '0'";
            C<Button>("vBChangeGT").PerformClick();
            Poste.Attendre(() => Bulle("Les modèles du filtre n'ont pas tous la même grille de tailles"));

            Bouton.FilterComponent.SQLFilter = "m.no_marque = '1'";
            C<Button>("vBChangeGT").PerformClick();
            Poste.Attendre(() => Application.OpenForms.Cast<Form>().Any(f => f.Text == "Changement de grille de tailles"));
            Form changement = Application.OpenForms.Cast<Form>().First(f => f.Text == "Changement de grille de tailles");
            ((ComboBox)changement.Controls["grilles"]).SelectedItem = "T1-T3";
            ((ComboBox)changement.Controls.Find("taille2", true)[0]).SelectedIndex = 1;
            ((Button)changement.Controls["valider"]).PerformClick();
            Poste.Attendre(() => C<Control>("avRechGrilleTaille").Text == "T1-T3");
            Valider();
            // Models 1 and 2 move to grid 2, and model 3 was already on it.
            Assert.Equal("1:2|2:2|3:2", Lire("SELECT string_agg(no_modele || ':' || no_grille_taille, '|' ORDER BY no_modele) FROM modele"));
            // Articles 101 (S) to 21, 102 and 201 (M) to 22, and 103 (L) to 22; 301 keeps its 21.
            Assert.Equal("101:21|102:22|103:22|201:22|301:21", Lire("SELECT string_agg(no_article || ':' || no_libtaille, '|' ORDER BY no_article) FROM article"));
        }

        [Fact]
        public void UneGrilleChoisieMaisDecocheeNEstPasAppliquee()
        {
            Ouvrir("m.no_marque = '1'");
            Cocher("vCheckGrilletaille");
            C<Button>("vBChangeGT").PerformClick();
            Poste.Attendre(() => Application.OpenForms.Cast<Form>().Any(f => f.Text == "Changement de grille de tailles"));
            Form changement = Application.OpenForms.Cast<Form>().First(f => f.Text == "Changement de grille de tailles");
            ((ComboBox)changement.Controls["grilles"]).SelectedItem = "T1-T3";
            ((Button)changement.Controls["valider"]).PerformClick();
            Poste.Attendre(() => C<Control>("avRechGrilleTaille").Text == "T1-T3");
            // Unticking after choosing a grid must discard the chosen grid, while the zone change
            // ticked next is still written.
            C<CheckBox>("vCheckGrilletaille").Checked = false;
            Cocher("vCheckZoneM");
            C<TextBox>("vTextZoneM").Text = "Z";
            Valider();
            Assert.Equal("1:1:Z|2:1:Z|3:2", Lire("SELECT string_agg(concat_ws(':', no_modele, no_grille_taille, zonage), '|' ORDER BY no_modele) FROM modele"));
            // Every article keeps its original size label.
            Assert.Equal("101:11|102:12|103:13|201:12|301:21", Lire("SELECT string_agg(no_article || ':' || no_libtaille, '|' ORDER BY no_article) FROM article"));
        }

        [Fact]
        public void UnChangementContraireAUneContrainteEstSeulAbandonne()
        {
            // Model 2 is on sub-family 11 and model 3 already on 10. The zone change is ticked
            // along with the sub-family change.
            Ouvrir("m.no_modele IN ('2', '3')");
            Cocher("vCheckRFS");
            C<Control>("avRechRFS").Text = "Chaussures";
            Cocher("vCheckZoneM");
            C<TextBox>("vTextZoneM").Text = "Z";
            Valider();
            // Model 2 receives neither change, while model 3 gets its zone, so only the refused
            // model is skipped.
            Assert.Equal("1:10|2:11|3:10:Z", Lire("SELECT string_agg(concat_ws(':', no_modele, no_sous_famille, zonage), '|' ORDER BY no_modele) FROM modele"));
        }

        [Fact]
        public void UneListeDonneSonFiltreALaFenetreQuiLaRelitEnsuite()
        {
            Program.Demarrer(Base.ChaineDeConnexion, "U", "001");
            // A list of the criteria of model 2, with the model's zone as an extra selected
            // column.
            ListeAvecBouton liste = new ListeAvecBouton { SqlAddTable = "critmod AS c LEFT JOIN modele AS m ON (m.no_modele = c.no_modele)", SqlAddWhere = "m.no_modele = 2", SqlAddColSelect = "m.zonage" };
            liste.Columns.AddRange(new[] { new Browse.BrowseColumnHeader { ChampSQL = "c.no_critmod" } });
            Form hote = new Form();
            hote.Controls.Add(liste);
            hote.Show();
            // Waits for the list to load its single row before opening the screen from it.
            Poste.Attendre(() => liste.Items.Count == 1);
            Ecran = new ModificationMassif();
            // Opening as a plug-in of the list passes the list's filter to the filter button.
            liste.OuvrirPlugIn(Ecran);
            Assert.True(Bouton.IsFiltre);
            Cocher("vCheckZoneM");
            C<TextBox>("vTextZoneM").Text = "Z2";
            Valider();
            // The list reloads after validation. Its third data cell, the added zonage column,
            // must show the new value.
            Poste.Attendre(() => "Z2".Equals(liste.Items[0].data[2].donnee));
            // Only model 2, the one filtered by the list, receives the zone.
            Assert.Equal("|Z2|", Lire("SELECT string_agg(coalesce(zonage, ''), '|' ORDER BY no_modele) FROM modele"));
            hote.Dispose();
        }
    }
}
