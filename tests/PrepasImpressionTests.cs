/*
 * Checks the print-preparations screen against a seeded database. Each test inserts rights for
 * user U, starts the station for store 001 and opens the screen. The tests then check which
 * references the list shows, which buttons are enabled, and what the database holds after a button
 * is clicked. The shared Poste helpers pump UI messages until a condition holds and answer the
 * next message box, and the Poste collection runs these tests one at a time.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ElneVel.PreparationImpression;
using Xunit;

namespace Polaris.Tests
{
    [Collection("Poste")]
    public class PrepasImpressionTests : IClassFixture<BaseDeTest>, IDisposable
    {
        readonly BaseDeTest Base;
        PrepasImpression Ecran;

        public PrepasImpressionTests(BaseDeTest Base)
        {
            this.Base = Base;
            // xUnit builds a new instance for each test while BaseDeTest is shared by the class,
            // so the tables are emptied every time. ON CONFLICT keeps store rows left by an
            // earlier test from failing the insert. P1 is pending, P2 was printed 2 days ago, P3
            // 40 days ago, P4 belongs to store 002 and P5 is in quarantine.
            Base.Executer(@"DELETE FROM prepaimpression; DELETE FROM logprepaimpression; DELETE FROM droitutilisateur;
                INSERT INTO magasin VALUES ('001', 'Paris'), ('002', 'Lyon') ON CONFLICT DO NOTHING;
                INSERT INTO prepaimpression (no_prepaimpression, statut, libelle, nbpages, no_magasin, dateimpression, quarantaine) VALUES
                    ('P1', 1, 'à imprimer', 2, '001', NULL, 0), ('P2', 0, 'imprimée', 1, '001', now() - interval '2 days', 0),
                    ('P3', 0, 'trop ancienne', 1, '001', now() - interval '40 days', 0), ('P4', 1, 'Lyon', 3, '002', NULL, 0),
                    ('P5', 1, 'en quarantaine', 1, '001', NULL, 1)");
        }

        public void Dispose()
        {
            Ecran?.Dispose();
        }

        Browse.Browse Ouvrir(params string[] droits)
        {
            // The rights must exist before Program.Demarrer starts the station for U.
            foreach (string droit in droits)
                Base.Executer("INSERT INTO droitutilisateur VALUES ('U', '" + droit + "')");
            Program.Demarrer(Base.ChaineDeConnexion, "U", "001");
            Ecran = new PrepasImpression();
            Ecran.Show();
            Browse.Browse liste = (Browse.Browse)Ecran.Controls["listeAvecBouton1"];
            // Attendre pumps messages until the list has rows, and fails after 200 tries of 50 ms,
            // about 10 seconds.
            Poste.Attendre(() => liste.Items.Count > 0);
            return liste;
        }

        Button Bouton(string nom) => (Button)Ecran.Controls[nom];

        static string[] References(Browse.Browse liste) => liste.Items.Select(i => (string)liste.GetChampDeReference(i)).ToArray();

        [Fact]
        public void SansDroitLaListeMontreLesPrepasDuMagasinDeMoinsDe30Jours()
        {
            Browse.Browse liste = Ouvrir();
            // With no right, P4 (another store) and P3 (40 days old) are left out, while P5 stays
            // visible although quarantined.
            Assert.Equal(new[] { "P1", "P2", "P5" }, References(liste));
            Assert.False(Bouton("vButtonReImpression").Enabled);
            Assert.False(Bouton("vButtonDelete").Enabled);
            Assert.False(Bouton("vButtonImprimer").Enabled);
            // la liste réaffichée garde la ligne courante d'une sélection multiple
            ListView vue = liste.Controls.OfType<ListView>().First();
            // Rows 0 and 2 are selected with focus on row 2, so after Redessiner the current row
            // must be the focused one, 2.
            vue.Items[0].Selected = vue.Items[2].Selected = vue.Items[2].Focused = true;
            liste.Redessiner();
            Assert.Equal(2, liste.Selected);
        }

        [Fact]
        public void LeDroitReseauMontreTousLesMagasinsEtPermetLaReimpression()
        {
            Browse.Browse liste = Ouvrir(IOLicence.CSTRights.ApplicationsSpecifique.Gestion_Des_SGBD.Edition_Impressions_Preparees.VisualisationLesImpressionsDuReseau);
            Assert.Equal(new[] { "P1", "P2", "P4", "P5" }, References(liste));
            // With the network right the order is P1, P2, P4, P5, so index 1 is P2, which was
            // already printed.
            liste.Selected = 1;
            Bouton("vButtonReImpression").PerformClick();
            // The is-int pattern keeps returning false while the log row is still missing.
            Poste.Attendre(() => Base.Lire("SELECT action FROM logprepaimpression WHERE no_prepaimpression = 'P2' AND code_utilisateur = 'U'") is int action
                && action == (int)TypeAction.ReImpression);
            // Reprinting puts P2's status back from 0 to 1.
            Assert.Equal(1, Base.Lire("SELECT statut FROM prepaimpression WHERE no_prepaimpression = 'P2'"));
        }

        [Fact]
        public void SupprimerMetEnQuarantaineEtRestaurerEnSort()
        {
            Browse.Browse liste = Ouvrir(IOLicence.CSTRights.ApplicationsSpecifique.Gestion_Des_SGBD.Edition_Impressions_Preparees.EditionImpressionsPreparee);
            VegaControl.Templates.VButtonTemplate supprimer = (VegaControl.Templates.VButtonTemplate)Bouton("vButtonDelete");
            liste.Selected = 0;
            // The button's template follows the selected row, which here is P1 and not
            // quarantined.
            Assert.Equal(VegaControl.Templates.VButtonTemplateType.Delete, supprimer.ButtonTemplate);
            // The answer is armed before the click because the confirmation box blocks
            // PerformClick until its timer closes it.
            Poste.RepondreOK();
            supprimer.PerformClick();
            Poste.Attendre(() => (int)Base.Lire("SELECT quarantaine FROM prepaimpression WHERE no_prepaimpression = 'P1'") == 1);

            // Without the network right the list is P1, P2, P5, so index 2 is the quarantined P5.
            liste.Selected = 2;
            Assert.Equal(VegaControl.Templates.VButtonTemplateType.Restore_History, supprimer.ButtonTemplate);
            supprimer.PerformClick();
            Poste.Attendre(() => (int)Base.Lire("SELECT quarantaine FROM prepaimpression WHERE no_prepaimpression = 'P5'") == 0);
        }

        [Fact]
        public void ImprimerUnPdfSansLecteurProposeDeLInstaller()
        {
            // Cancel is armed first, and DernierMessage then holds the text of the box ImprimePDF
            // shows.
            Poste.RepondreOK(DialogResult.Cancel);
            PrepasImpression.ImprimePDF(null, null, "prepa.pdf");
            Assert.StartsWith("Vous devez installer Foxit Reader", Poste.DernierMessage);
        }
    }
}
