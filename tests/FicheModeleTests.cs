/*
 * Runs the model sheet form against a test database. Each test reseeds the model, level,
 * collection, season and criterion tables, opens a model by its code and edits cells of the
 * criteria grid through their editors. It then checks what the grid shows, which message windows
 * appear and which rows reach critmod. Cell values are pushed by opening the cell's editor and
 * then moving to another cell, and that move is what validates the value. The constructor deletes
 * before it inserts, so each test starts from the same rows even though the class shares one
 * database fixture.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Browse;
using FicheStock.Modele;
using Listes;
using Xunit;

namespace Polaris.Tests
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel, so these tests never compete for open
    /// forms or for the shared database.
    /// </summary>
    [Collection("Poste")]
    public class FicheModeleTests : IClassFixture<BaseDeTest>, IDisposable
    {
        readonly BaseDeTest Base;
        FicheModele Ecran;

        public FicheModeleTests(BaseDeTest Base)
        {
            this.Base = Base;
            // Column 4 of the grid is expected to be hidden, which goes with ParamsUNiveau4 =
            // '-1'. Of the two seeded criteria, 1001 is the one in quarantaine; 1000 is the one
            // with propriete6 'Lin'. Only level 301 (Bleu) has type 1 among the seeded levels, so
            // no 'Violet' level exists at start.
            Base.Executer(@"DELETE FROM paramutilisateur; DELETE FROM niveau; DELETE FROM collection; DELETE FROM saison; DELETE FROM modele; DELETE FROM critmod;
                INSERT INTO paramutilisateur VALUES ('U', 'ParamsULibCritere', '1'), ('U', 'ParamsUNiveau1', '1'), ('U', 'ParamsUNiveau4', '-1');
                INSERT INTO paramutilisateur SELECT 'U', 'ParamsCritUsePropriete' || i, '0' FROM generate_series(1, 7) AS i;
                INSERT INTO paramutilisateur VALUES ('U', 'ParamsCritTypePropriete2', '1'), ('U', 'ParamsCritTypePropriete3', '3'), ('U', 'ParamsCritTypePropriete4', '4'),
                    ('U', 'ParamsCritTypePropriete5', '5'), ('U', 'ParamsCritTypePropriete6', '7'), ('U', 'ParamsCritTypePropriete7', '2');
                INSERT INTO niveau VALUES (300, 1, 'Rouge'), (301, 1, 'Bleu'), (302, 1, 'Vert'), (400, 2, 'Coton');
                INSERT INTO collection (no_collection, libelle) VALUES (24, 'Printemps'), (25, 'Automne'); INSERT INTO saison VALUES (1, 'Été'), (2, 'Hiver');
                INSERT INTO modele (no_modele, code_modele) VALUES (1, 'M1'), (2, 'M2');
                INSERT INTO critmod (no_critmod, no_modele, libelle, no_niveau1, no_niveau2, no_niveau3, no_niveau4, no_collection, no_saison, quarantaine, propriete6) VALUES
                    (1000, 1, 'A', 300, 16384, 16384, 16384, 24, 1, 0, 'Lin'), (1001, 1, 'B', 301, 16384, 16384, 16384, 24, 1, 1, NULL)");
        }

        public void Dispose()
        {
            Ecran?.Dispose();
        }

        /// <summary>
        /// Searches child controls recursively and takes the first match. A missing name throws on
        /// [0] rather than returning null, and a wrong type throws on the cast.
        /// </summary>
        T C<T>(string nom) where T : Control => (T)Ecran.Controls.Find(nom, true)[0];
        BrowseCritMod Grille => C<BrowseCritMod>("browseCriteres");
        /// <summary>
        /// Message windows are detected as any visible open form whose title matches exactly, so a
        /// change in the wording breaks the assertion.
        /// </summary>
        static bool Bulle(string texte) => Application.OpenForms.Cast<Form>().Any(f => f.Text == texte && f.Visible);
        string Lire(string sql) => Convert.ToString(Base.Lire(sql));

        void Ouvrir(string code, int lignes)
        {
            // Demarrer runs before the form is built, with user U and shop 001, the same user the
            // paramutilisateur rows are seeded for.
            Program.Demarrer(Base.ChaineDeConnexion, "U", "001");
            Ecran = new FicheModele();
            Ecran.Show();
            C<TextBox>("code").Text = code;
            C<Button>("ouvrir").PerformClick();
            // A count of 0 skips the wait, for an unknown code or a model without criteria where
            // the grid would never fill.
            if (lignes > 0)
                Poste.Attendre(() => Grille.Items.Count == lignes);
        }

        /// <summary>
        /// Ouvre l'éditeur de la cellule, y met la valeur, puis le valide en passant à une autre cellule
        /// </summary>
        void Saisir(int ligne, int colonne, Action<ControlSaisie> valeur)
        {
            // Selecting the row and column first makes EditPremiereCase open the editor of that
            // exact cell.
            Grille.Selected = ligne;
            Grille.ColSelect = colonne;
            Grille.EditPremiereCase();
            // The editor is the one the grid keeps for the column's TypeSaisie. A null action
            // changes nothing, which still toggles boolean cells on: columns 7 and 12 end as
            // prixdif 't' and propriete4 '1'.
            valeur?.Invoke(Grille.ControlSaisies[Grille.Columns[colonne].TypeSaisie]);
            // Moving to column 0 and opening its editor validates the previous cell. AnnuleSaisie
            // then closes column 0's editor without touching it.
            Grille.ColSelect = 0;
            Grille.EditPremiereCase();
            Grille.AnnuleSaisie();
        }

        void Texte(int ligne, int colonne, string texte) => Saisir(ligne, colonne, s => s.Text = texte);

        void Enregistrer() => C<Button>("enregistrer").PerformClick();

        [Fact]
        public void LesCriteresDuModeleSontListesEtUnCodeInconnuEstSignale()
        {
            // An unknown code fills no rows and raises the 'not in list' message instead.
            Ouvrir("M9", 0);
            Assert.True(Bulle("Cette valeur n'existe pas : choisissez-la dans la liste"));
            C<TextBox>("code").Text = "M1";
            C<Button>("ouvrir").PerformClick();
            Poste.Attendre(() => Grille.Items.Count == 2);
            // Row 0 is criterion A. Columns 2 to 4 hold the seeded 16384 and display as empty.
            Assert.Equal(new[] { "A", "Rouge", "", "", "", "Printemps", "Été" }, Enumerable.Range(0, 7).Select(i => Grille.Columns[i].Afficher(Grille.Items[0].data[i].donnee)));
            Assert.True(Grille.Columns[4].NonVisible);
            // Data index 14 carries propriete6, here the seeded 'Lin' of criterion 1000.
            Assert.Equal("Lin", Grille.Items[0].data[14].donnee);
        }

        [Fact]
        public void UneNouvelleLignePrendCollectionSaisonEtNiveauxParDefautEtSEnregistre()
        {
            Ouvrir("M1", 2);
            // The collection and season picked on the form become the defaults of the row created
            // next; they show up as 25 and 2 in the saved row.
            C<Control>("collection").Text = "Automne";
            C<Control>("saison").Text = "2";
            C<Button>("vButtonCreer").PerformClick();
            Assert.Equal(3, Grille.Items.Count);
            // Creating a row opens the label editor at once.
            Assert.Contains(Grille.Controls.OfType<ControlSaisie>(), s => s == Grille.ControlSaisies[0]);
            // Leaving an empty label for column 1 must raise the 'required' message.
            Grille.ControlSaisies[0].Text = "";
            Grille.ColSelect = 1;
            Grille.EditPremiereCase();
            Assert.True(Bulle("Cette information est obligatoire"));
            Grille.ControlSaisies[0].Text = "Nouveau";
            Grille.EditPremiereCase();
            // Lower-case 'vert' is matched to level 302 (Vert), as the saved no_niveau1 shows.
            Grille.ControlSaisies[1].Text = "vert";
            Grille.ColSelect = 0;
            Grille.EditPremiereCase();
            Grille.AnnuleSaisie();
            Enregistrer();
            Poste.Attendre(() => Lire("SELECT count(*) FROM critmod") == "3");
            // The levels left unset come back as 16384 like the seeded rows. A new criterion is
            // saved with quarantaine 0 and prixdif false.
            Assert.Equal("1|Nouveau|302|16384|16384|16384|25|2|0|f", Lire(@"SELECT concat_ws('|', no_modele, libelle, no_niveau1, no_niveau2, no_niveau3, no_niveau4,
                no_collection, no_saison, quarantaine, prixdif) FROM critmod WHERE no_critmod NOT IN (1000, 1001)"));
        }

        [Fact]
        public void ChaqueCelluleModifieSonCritereEnregistreDansCritmod()
        {
            Ouvrir("M1", 2);
            Texte(0, 0, "Alpha");
            Texte(0, 1, "Violet");
            Texte(0, 2, "coton");
            Texte(0, 5, "automne");
            Texte(0, 6, "Hiver");
            Saisir(0, 7, null);
            Texte(0, 8, "z9");
            Texte(0, 9, "abc");
            // Columns 9 to 15 map to propriete1 to propriete7. Each editor is cast to the type the
            // test expects for that column: numeric, date, text or combo.
            Saisir(0, 10, s => ((AvRControlNumerique)s).AvNumerique.Value = 12.5m);
            Saisir(0, 11, s => ((AvRControlDate)s).Value = new DateTime(2024, 3, 5));
            Saisir(0, 12, null);
            Texte(0, 13, "Mon libellé");
            // The combo text is its first item plus "2", saved as 'Lin2'. This shows a typed value
            // is kept even if it is not in the list.
            Saisir(0, 14, s => ((AvRComboBox)s).ComboBox.Text = ((AvRComboBox)s).ComboBox.Items[0] + "2");
            Saisir(0, 15, s => ((AvRControlNumerique)s).AvNumerique.Value = 7);
            Assert.Equal("Coton", Grille.Columns[2].Afficher(Grille.Items[0].data[2].donnee));
            Enregistrer();
            // The wait is on the label because saving completes asynchronously; the other columns
            // are read only once it has changed.
            Poste.Attendre(() => Lire("SELECT libelle FROM critmod WHERE no_critmod = 1000") == "Alpha");
            Assert.Equal("t|400|25|2|t|z9|abc|12.5|2024-03-05|1|Mon libellé|Lin2|7", Lire(@"SELECT concat_ws('|', no_niveau1 = (SELECT no_niveau FROM niveau WHERE libelle = 'Violet' AND type = 1), no_niveau2, no_collection, no_saison, prixdif, zonage,
                propriete1, propriete2, propriete3, propriete4, propriete5, propriete6, propriete7) FROM critmod WHERE no_critmod = 1000"));
        }

        [Fact]
        public void UnCritereEnQuarantaineNeSeModifieNiNeSeSupprimeEtSupprimerRetireUneLigne()
        {
            Ouvrir("M1", 2);
            VegaControl.Templates.VButtonTemplate supprimer = C<VegaControl.Templates.VButtonTemplate>("vButtonSupprimer");
            Grille.Selected = 1;
            Grille.ColSelect = 0;
            // Row 1 is criterion B, in quarantaine: no editor opens and delete stays disabled.
            Grille.EditPremiereCase();
            Assert.Empty(Grille.Controls.OfType<ControlSaisie>());
            Assert.False(supprimer.Enabled);
            // Clicking the disabled button must leave both rows in place.
            supprimer.PerformClick();
            Assert.Equal(2, Grille.Items.Count);

            C<Button>("vButtonCreer").PerformClick();
            Grille.AnnuleSaisie();
            // A row that has just been created and never saved is removed outright.
            supprimer.PerformClick();
            Grille.Selected = 0;
            // Deleting saved criterion A removes it from the grid only. After saving, row 1000
            // still exists with quarantaine = 1, so the count stays at 2.
            supprimer.PerformClick();
            Assert.Single(Grille.Items);
            C<Control>("collection").Text = "Automne";
            Enregistrer();
            Poste.Attendre(() => Lire("SELECT quarantaine FROM critmod WHERE no_critmod = 1000") == "1");
            Assert.Equal("2", Lire("SELECT count(*) FROM critmod"));
        }

        [Fact]
        public void LesControlesRefusentListeVideManquesEtDoublons()
        {
            Ouvrir("M2", 0);
            Poste.Attendre(() => Ecran.Text == "Modèle M2");
            // A model with no criteria cannot be saved: the 'required' message appears.
            Enregistrer();
            Assert.True(Bulle("Cette information est obligatoire"));

            Ecran.Dispose();
            Ouvrir("M1", 2);
            C<Button>("vButtonCreer").PerformClick();
            Grille.AnnuleSaisie();
            Enregistrer();
            Application.DoEvents();
            // Pending messages are pumped first so that the row colours set by the failed save can
            // be read.
            ListView vue = Grille.Controls.OfType<ListView>().First();
            // The blank new row (index 2) is marked in Crimson; the valid row 0 is not.
            Assert.Equal(Color.Crimson, vue.Items[2].ForeColor);
            Assert.NotEqual(Color.Crimson, vue.Items[0].ForeColor);

            // Label C differs from A, but levels, collection and season equal A's. The duplicate
            // check therefore ignores the label, and nothing is written.
            Texte(2, 0, "C");
            Texte(2, 1, "Rouge");
            Texte(2, 5, "Printemps");
            Texte(2, 6, "Été");
            Enregistrer();
            Assert.True(Bulle("Deux critères du modèle ont les mêmes niveaux"));
            Application.DoEvents();
            Assert.Equal("2", Lire("SELECT count(*) FROM critmod"));
        }

        [Fact]
        public void UneSequenceDePhotosVaAuCritereOuATousLesCriteres()
        {
            Ouvrir("M1", 2);
            AvListeCriteres liste = C<AvListeCriteres>("criteres");
            Grille.Selected = 0;
            // With row 0 of the grid selected, the sequence lands on criterion 1001 only and
            // criterion 1000 stays NULL.
            liste.BindWithDiaporama("7", true);
            Poste.Attendre(() => Lire("SELECT no_sequencephoto FROM critmod WHERE no_critmod = 1001") == "7");
            Assert.Equal(7L, liste.CritmodSelected.No_SequencePhoto);
            Assert.Equal("", Lire("SELECT no_sequencephoto FROM critmod WHERE no_critmod = 1000"));
        }
    }
}
