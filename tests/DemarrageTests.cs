/*
 * Checks that Program.Demarrer adds plugin settings with their default value, keeps a value
 * already stored, and loads both into CurrentUser.Params.
 */
using Parametre;
using Xunit;

namespace Polaris.Tests
{
    /// <summary>
    /// xUnit runs classes of the "Poste" collection one at a time, and Demarrer changes the static
    /// CurrentUser.
    /// </summary>
    [Collection("Poste")]
    public class DemarrageTests : IClassFixture<BaseDeTest>
    {
        readonly BaseDeTest Base;

        public DemarrageTests(BaseDeTest Base)
        {
            this.Base = Base;
        }

        [Fact]
        public void LesReglagesDesPluginsExistentAvecLeurDefautApresLeDemarrage()
        {
            Base.Executer("INSERT INTO paramutilisateur VALUES ('ADMIN', 'optionsprintcodemodele', '1')");
            Program.Demarrer(Base.ChaineDeConnexion, "ADMIN", "001");
            // The row did not exist before start-up.
            Assert.Equal("0", Base.Lire("SELECT valeur FROM paramutilisateur WHERE code_utilisateur = 'ADMIN' AND cle = 'optionsprintdeclinaisonmodele'"));
            Assert.Equal(0, CurrentUser.Params.GetInt32("optionsprintdeclinaisonmodele"));
            Assert.True(CurrentUser.Params.GetBool("optionsprintcodemodele"));
            Assert.Equal("001", CurrentUser.Params.No_Magasin);
        }
    }
}
