/*
 * Checks MetierTmpModele, which stores a model as JSON in tmpmodele.modele next to a criterion
 * number, an insert group and insert and modification dates. LoadFromTmpModele reads a row by
 * number: when the row is absent it returns an object in creation state, and when the JSON is
 * empty or unreadable it returns an empty model. Sauvegarde writes back the changed model and
 * fields. On a creation it assigns a positive number and fills the insert date.
 */
using System;
using norteRo.Metier.Mouvement;
using RepGestionBase;
using Xunit;

namespace Polaris.Tests
{
    public class MetierTmpModeleTests : IClassFixture<BaseDeTest>
    {
        readonly BaseDeTest Base;
        readonly ContexteMetier Contexte;

        public MetierTmpModeleTests(BaseDeTest Base)
        {
            this.Base = Base;
            Contexte = new ContexteMetier(Base.ChaineDeConnexion);
        }

        [Fact]
        public void LeModeleEstChargeChangeEtSauvegarde()
        {
            // The doubled quotes of the verbatim string produce plain JSON quotes, and the row has
            // no insert date.
            Base.Executer(@"INSERT INTO tmpmodele (no_tmpmodele, modele, groupinsert)
                VALUES (-1, '{""CodeModele"":""M01"",""NoCollection"":5,""ModPropriete"":[""a""]}', 'G1')");
            MetierTmpModele tmp = MetierTmpModele.LoadFromTmpModele(Contexte, -1);
            Assert.False(tmp.IsCreation());
            Assert.Equal("M01", tmp.modele.CodeModele);
            Assert.Equal(5L, tmp.modele.NoCollection);

            tmp.modele.Modlibelle = "Robe";
            tmp.NoCritMod = 1000;
            tmp.Sauvegarde(Contexte);

            MetierTmpModele relu = MetierTmpModele.LoadFromTmpModele(Contexte, -1);
            Assert.Equal("Robe", relu.modele.Modlibelle);
            // Unchanged JSON fields such as the property list survive the save and reload.
            Assert.Equal(new[] { "a" }, relu.modele.ModPropriete);
            Assert.Equal(1000L, relu.NoCritMod);
            Assert.Equal("G1", relu.GroupInsert);
            Assert.NotNull(relu.DateModification);
            // A save on an existing row sets the modification date but leaves the missing insert
            // date empty.
            Assert.Null(relu.DateInsert);
        }

        [Theory]
        [InlineData("-2", "''")]
        [InlineData("-3", "'{illisible'")]
        public void UnModeleVideOuIllisibleDonneUnModeleVide(string no, string json)
        {
            // The json argument is pasted into the SQL as a literal, so it already carries its
            // quotes.
            Base.Executer("INSERT INTO tmpmodele (no_tmpmodele, modele) VALUES (" + no + ", " + json + ")");
            MetierTmpModele tmp = MetierTmpModele.LoadFromTmpModele(Contexte, long.Parse(no));
            Assert.Null(tmp.modele.CodeModele);
            Assert.Null(tmp.modele.NoCollection);
        }

        [Fact]
        public void UnTmpModeleAbsentEstCreeAvecSaDateDInsertion()
        {
            MetierTmpModele tmp = MetierTmpModele.LoadFromTmpModele(Contexte, -99);
            Assert.True(tmp.IsCreation());
            tmp.modele.CodeModele = "NOUVEAU";
            // The second argument, true, makes this save fill the insert date as well as the
            // modification date.
            tmp.Sauvegarde(Contexte, true);

            Assert.False(tmp.IsCreation());
            // The -99 asked for is not kept: the saved row gets a positive number.
            Assert.True(tmp.NoTmpModele > 0);
            Assert.NotNull(tmp.DateInsert);
            Assert.Equal(1L, Base.Lire("SELECT count(*) FROM tmpmodele WHERE no_tmpmodele = " + tmp.NoTmpModele
                + " AND modele LIKE '%NOUVEAU%' AND dateinsert IS NOT NULL AND datemodification IS NOT NULL"));
        }
    }
}
