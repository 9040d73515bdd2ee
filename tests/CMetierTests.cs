/*
 * Checks two CMetier rules on the tmpmodele table through a small subclass, MetierEssai, in a
 * database prepared by BaseDeTest. A column forced read-only is loaded but never saved, and a
 * write-only column is saved but never loaded. Error codes returned by ListCheckData stop
 * Sauvegarde. Each test inserts its own row with a negative key, -10 or -11, because both tests
 * share one database.
 */
using System.Collections.Generic;
using logger;
using RepGestionBase;
using RepMetier;
using Xunit;

namespace Polaris.Tests
{
    public class CMetierTests : IClassFixture<BaseDeTest>
    {
        /// <summary>
        /// Une classe métier sur tmpmodele : groupinsert en lecture seule, no_critmod en écriture seule
        /// </summary>
        class MetierEssai : CMetier
        {
            class Ref : TRefTable
            {
                public Ref() : base("tmpmodele")
                {
                    EvConstruction += (sender, e) =>
                    {
                        // These two forced modes are what the first test observes.
                        e.Parent.Comportement.Force(TypeRW.READ, "groupinsert");
                        e.Parent.Comportement.Force(TypeRW.WRITEONLY, "no_critmod");
                    };
                }
            }

            TClassTable _Table;
            /// <summary>
            /// ListCheckData hands this list back unchanged, so a test adds a code here to make the
            /// control step report an error.
            /// </summary>
            public List<int> Erreurs = new List<int>();

            protected override TClassTable[] NewClass(TClassTable Parent, ContexteCMetier ContexteCMetier)
            {
                _Table = new TClassTables(Parent, new Ref(), ContexteCMetier);
                return new[] { _Table };
            }

            public override List<int> ListCheckData(ContexteMetier ContexteMetier)
            {
                return Erreurs;
            }

            public object this[string colonne]
            {
                get { return _Table[colonne]; }
                set { _Table[colonne] = value; }
            }

            public static MetierEssai Charger(ContexteMetier Contexte, long no)
            {
                MetierEssai metier = new MetierEssai();
                // For no = -10 the filter reads "no_tmpmodele = -10".
                metier.Load(Contexte, new ChampWhere("tmpmodele", "no_tmpmodele = " + no));
                return metier;
            }
        }

        readonly BaseDeTest Base;
        readonly ContexteMetier Contexte;

        public CMetierTests(BaseDeTest Base)
        {
            this.Base = Base;
            Contexte = new ContexteMetier(Base.ChaineDeConnexion);
        }

        [Fact]
        public void LectureSeuleJamaisEcriteEcritureSeuleJamaisLue()
        {
            Base.Executer("INSERT INTO tmpmodele (no_tmpmodele, modele, groupinsert, no_critmod) VALUES (-10, 'm', 'G', 5)");
            MetierEssai metier = MetierEssai.Charger(Contexte, -10);
            // The column is named in upper case here and in lower case below, and the test expects
            // both spellings to reach the same value.
            Assert.Equal("G", metier["GROUPINSERT"]);
            // Null although the row holds 5, because the column is write-only.
            Assert.Null(metier["no_critmod"]);

            metier["groupinsert"] = "X";
            metier["no_critmod"] = 6L;
            metier["modele"] = "n";
            metier.Sauvegarde(Contexte);
            // After saving, groupinsert keeps G despite X, no_critmod becomes 6 although it was
            // never read, and modele becomes n.
            Assert.Equal("G|6|n", Base.Lire("SELECT groupinsert || '|' || no_critmod || '|' || modele FROM tmpmodele WHERE no_tmpmodele = -10"));
        }

        [Fact]
        public void DesErreursDeControleEmpechentLaSauvegarde()
        {
            Base.Executer("INSERT INTO tmpmodele (no_tmpmodele, modele) VALUES (-11, 'm')");
            MetierEssai metier = MetierEssai.Charger(Contexte, -11);
            metier.Erreurs.Add(42);
            metier["modele"] = "n";
            // The exception carries the injected code 42, and the row still holds m, so nothing
            // was written.
            Assert.Equal(42, Assert.Throws<UEG_Exception>(() => metier.Sauvegarde(Contexte)).Code);
            Assert.Equal("m", Base.Lire("SELECT modele FROM tmpmodele WHERE no_tmpmodele = -11"));
        }
    }
}
