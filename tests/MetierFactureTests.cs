/*
 * Checks invoice actions and the invoice info helpers. MetierActionFacture queues an action per
 * invoice number and writes it on Sauvegarde, and it refuses an unknown invoice with a replication
 * error without creating the row. InfosFacture decides on cross-store sale and international
 * invoicing from its counts and country numbers.
 */
using norteRo.Metier.Mouvement;
using RepClient;
using RepGestionBase;
using Xunit;

namespace Polaris.Tests
{
    public class MetierFactureTests : IClassFixture<BaseDeTest>
    {
        readonly BaseDeTest Base;
        readonly ContexteMetier Contexte;

        public MetierFactureTests(BaseDeTest Base)
        {
            this.Base = Base;
            Contexte = new ContexteMetier(Base.ChaineDeConnexion);
        }

        [Fact]
        public void UneActionEstEcriteSurLaFacture()
        {
            Base.Executer("INSERT INTO facture VALUES (77, NULL)");
            MetierFacture.MetierActionFacture action = new MetierFacture.MetierActionFacture();
            // Queues action 3 for invoice 77; nothing is written until Sauvegarde.
            action.AddNewClassTable(77L, 3);
            action.Sauvegarde(Contexte);
            Assert.Equal(3, Base.Lire("SELECT action FROM facture WHERE no_facture = 77"));
        }

        [Fact]
        public void UneActionSurUneFactureInconnueEstRefusee()
        {
            MetierFacture.MetierActionFacture action = new MetierFacture.MetierActionFacture();
            action.AddNewClassTable(78L, 3);
            RepException refus = Assert.Throws<RepException>(() => action.Sauvegarde(Contexte));
            Assert.Equal(Answers.ReplicationError, refus.RepMessage.AnswerCode);
            // After the refusal, no invoice 78 is created.
            Assert.Equal(0L, Base.Lire("SELECT count(*) FROM facture WHERE no_facture = 78"));
        }

        [Fact]
        public void InfosFactureVenteTransversaleEtInternationale()
        {
            Assert.False(new MetierFacture.InfosFacture().IsVteTra());
            Assert.True(new MetierFacture.InfosFacture { NbMvtMagasin = 1 }.IsVteTra());
            // le pays du magasin, s'il est connu, l'emporte sur celui de la société
            Assert.False(new MetierFacture.InfosFacture { NoPaysMag = 1, NoPaysSoc = 2, NoPaysCli = 1 }.International());
            Assert.True(new MetierFacture.InfosFacture { NoPaysMag = 1, NoPaysSoc = 1, NoPaysCli = 2 }.International());
            Assert.False(new MetierFacture.InfosFacture { NoPaysSoc = 2, NoPaysCli = 2 }.International());
            // Without a store country, the company country 1 is compared with client 2, which
            // makes it international.
            Assert.True(new MetierFacture.InfosFacture { NoPaysSoc = 1, NoPaysCli = 2 }.International());
        }
    }
}
