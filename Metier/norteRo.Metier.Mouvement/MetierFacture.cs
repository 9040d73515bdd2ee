/*
 * Declares the nested types that a facture business object works with. These are the table
 * references for invoice lines, sale-line links and store-movement links; the enums for who
 * receives an invoice and how billing is done; the argument holders for building invoices from
 * sale lines or from store movements; and typed wrappers that read columns of one row. The row
 * wrappers take their TClassTable through internal constructors, so only code in the same assembly
 * creates them. The action class opens the "facture" table read-only, except for the invoice
 * number and a write-only action column, which it fills from a two-element object array.
 */
using System;
using System.ComponentModel;

using RepMetier;
using RepCommon;

using RepGestionSQL;
using RepGestionBase;

using RepGestionBase.Replication;

namespace norteRo.Metier.Mouvement
{
    public partial class MetierFacture : CMetier
    {
        /// <summary>
        /// Binds to the "facturelig" table and registers an empty construction handler, so no
        /// column behaviour is changed here; the two classes below follow the same pattern for
        /// their own tables.
        /// </summary>
        private class Ref_FactureLig : TRefTable
        {
            public Ref_FactureLig() : base("facturelig")
            {
                EvConstruction += (sender, e) =>
                {
                };
            }
        }
        private class Ref_LigVteFacture : TRefTable
        {
            public Ref_LigVteFacture() : base("ligvtefacture")
            {
                EvConstruction += (sender, e) =>
                {
                };
            }
        }
        private class Ref_MvtMagasinFacture : TRefTable
        {
            public Ref_MvtMagasinFacture() : base("mvtmagasinfacture")
            {
                EvConstruction += (sender, e) =>
                {
                };
            }
        }

        /// <summary>
        /// Each receiver kind carries a FieldAttribute naming the column that holds the receiver's
        /// number, for example Famille maps to no_familleclient, and a Description giving its
        /// display text.
        /// </summary>
        public enum TypeRecepteurFacture
        {
            [FieldAttribute("no_membre")]
            [Description("Factures clients")]
            Client = 0,

            [FieldAttribute("no_familleclient")]
            [Description("Factures clubs / familles")]
            Famille = 1,

            [FieldAttribute("no_societe")]
            [Description("Factures société")]
            Societe = 2,

            [FieldAttribute("no_magasin")]
            [Description("Factures magasins")]
            Magasin = 3
        }

        public enum ModeFacturationMembre
        {
            [Description("Facturation depuis les sociétés")]
            Societe = 0,
            [Description("Facturation depuis les magasins")]
            Magasin = 1
        }

        public enum ModeFacturationTra
        {
            [Description("Facturation inter-sociétés")]
            Societe = 0,
            [Description("Facturation inter-magasins")]
            Magasin = 1
        }

        public enum IntervaleFacturation
        {
            [Description("Journalière")]
            Journaliere = 0,
            [Description("Hebdomadaire")]
            Hebdomadaire = 1,
            [Description("Mensuelle")]
            Mensuelle = 2
        }

        /// <summary>
        /// Holds the figures about one invoice that are needed to decide whether it is a
        /// transversal sale and whether it crosses a country border.
        /// </summary>
        public class InfosFacture
        {
            public long NoFacture = 0;

            public TypeRecepteurFacture Type = TypeRecepteurFacture.Client;

            public long NoPaysMag = 0;
            public long NoPaysSoc = 0;
            public long NoEntity = 0;
            public long NoPaysCli = 0;

            public string MailCli = "";
            public int NbMvtMagasin = 0;

            // Si le document à une ligne de mouvement magasin, il est réputé == vente trasnversale
            public bool IsVteTra()
            {
                // Any positive count of store-movement lines marks the document as transversal; a
                // count of zero or below gives false.
                return (this.NbMvtMagasin > 0);
            }
            public bool International()
            {
                // The store's country takes precedence when it is set (above 0); otherwise the
                // company's country is compared. Example: NoPaysMag=0, NoPaysSoc=5, NoPaysCli=7
                // gives true, while NoPaysMag=3 and NoPaysCli=3 gives false whatever NoPaysSoc
                // holds.
                if (NoPaysMag > 0)
                    return (NoPaysMag != NoPaysCli);
                else
                    return (NoPaysSoc != NoPaysCli);
            }
        }

        /// <summary>
        /// Attribute that stores one column name; in this file it is placed on the
        /// TypeRecepteurFacture members to link each receiver kind to its key column.
        /// </summary>
        public class FieldAttribute : Attribute
        {
            private string _Field;
            public string Field { get { return _Field; } }

            public FieldAttribute(string Field)
            {
                this._Field = Field;
            }
        }

        public class MetierActionFacture : MetierAction<MetierActionFacture.Ref_Action_Fact>
        {
            // A surcharger pour saisie des types inferieurs si nécessaire (comme banque pour la compta)
            protected override TClassTable[] NewClass(TClassTable Parent, CMetier.ContexteCMetier ContexteCMetier)
            {
                // Returns exactly one table object, built on the "facture" reference below, so the
                // action works on that single table.
                return new TClassTable[]{
                    new TClassTables(Parent, new Ref_Action_Fact(), ContexteCMetier)
                };
            }
            public class Ref_Action_Fact : TRefTable
            {
                public Ref_Action_Fact() : base("facture")
                {
                    EvConstruction += (sender, e) =>
                        {

                            // The order matters: every column is first forced to read-only and
                            // then the two exceptions are applied; reversing the calls would reset
                            // no_facture and action back to read-only.
                            e.Parent.Comportement.ForceAll(TypeRW.READ);
                            e.Parent.Comportement.Force(TypeRW.READWRITE, "no_facture");
                            e.Parent.Comportement.Force(TypeRW.WRITEONLY, "action");
                        };
                    EvAddNewClassTable += (sender, e) => 
                    {
                        // e.Champs must be an object[] with at least two items, [0] the invoice
                        // number and [1] the action; if it is not an array the "as" cast yields
                        // null and indexing throws NullReferenceException, and with fewer items it
                        // throws IndexOutOfRangeException.
                        e.ClassTable["no_facture"] = (e.Champs as object[])[0];
                        e.ClassTable["action"] = (e.Champs as object[])[1];
                    };
                }
            }
        }

        /// <summary>
        /// Carries the parameters for building an invoice from sale lines: receiver kind, billing
        /// mode, issuer and receiver numbers, and the sale-line numbers as strings. The defaults
        /// are Client, Societe, 0, 0 and an empty array.
        /// </summary>
        public class SaisieFactureArgsDet
        {
            public TypeRecepteurFacture Type = TypeRecepteurFacture.Client;
            public ModeFacturationMembre ModeMembre = ModeFacturationMembre.Societe;
            public long NoEmet = 0;
            public long NoRecept = 0;
            public string[] Nos = new string[0];

            public SaisieFactureArgsDet() { }
            public SaisieFactureArgsDet(TypeRecepteurFacture TypeFact, ModeFacturationMembre ModeMembre, long NoEmet, long NoRecept, params string[] NosLigVte)
            {
                this.Type = TypeFact;
                this.ModeMembre = ModeMembre;
                this.NoEmet = NoEmet;
                this.NoRecept = NoRecept;
                // Nos takes the params array as given; a call with no trailing arguments stores an
                // empty array.
                this.Nos = NosLigVte;
            }
        }

        /// <summary>
        /// Same shape as SaisieFactureArgsDet, but the billing mode is the inter-company or
        /// inter-store one and Nos holds store-movement numbers.
        /// </summary>
        public class SaisieFactureArgsTra
        {
            public TypeRecepteurFacture Type = TypeRecepteurFacture.Client;
            public ModeFacturationTra ModeTra = ModeFacturationTra.Societe;
            public long NoEmet = 0;
            public long NoRecept = 0;
            public string[] Nos = new string[0];

            public SaisieFactureArgsTra() { }
            public SaisieFactureArgsTra(TypeRecepteurFacture TypeFact, ModeFacturationTra ModeTra, long NoEmet, long NoRecept, params string[] NosMvtMag)
            {
                this.Type = TypeFact;
                this.ModeTra = ModeTra;
                this.NoEmet = NoEmet;
                this.NoRecept = NoRecept;
                this.Nos = NosMvtMag;
            }
        }

        /// <summary>
        /// Typed view over one "ligvtefacture" row; reads and writes go straight to the wrapped
        /// TClassTable.
        /// </summary>
        public class LigVteFacture : MetierData
        {
            private TClassTable _LigVteFacture;

            public long No_LigVte
            {
                // The direct (long) cast requires the column to hold a boxed long, otherwise the
                // cast throws.
                get { return (long)_LigVteFacture["no_ligvte"]; }
                set { _LigVteFacture["no_ligvte"] = value; }
            }

            /// <summary>
            /// Exposes the row's replication MagicNumber as it stands.
            /// </summary>
            public RepGestionBase.Replication.MagicNumber InfoMagicNumberMagasin
            {
                get { return this._LigVteFacture.MagicNumber; }
            }
            internal LigVteFacture(TClassTable LigVteFacture) : base(LigVteFacture)
            {
                this._LigVteFacture = LigVteFacture;
            }
        }

        /// <summary>
        /// Same wrapper pattern as LigVteFacture, over a "mvtmagasinfacture" row and its
        /// no_mvtmagasin column.
        /// </summary>
        public class MvtMagasinFacture : MetierData
        {
            private TClassTable _MvtMagasinFacture;

            public long No_MvtMagasin
            {
                get { return (long)_MvtMagasinFacture["no_mvtmagasin"]; }
                set { _MvtMagasinFacture["no_mvtmagasin"] = value; }
            }

            public RepGestionBase.Replication.MagicNumber InfoMagicNumberMagasin
            {
                get { return this._MvtMagasinFacture.MagicNumber; }
            }
            internal MvtMagasinFacture(TClassTable MvtMagasinFacture)
                : base(MvtMagasinFacture)
            {
                this._MvtMagasinFacture = MvtMagasinFacture;
            }
        }

        /// <summary>
        /// Read-only view of one VAT breakdown row; each property casts a column of
        /// ParentClassTable, inherited from MetierData, so each column must hold a value of exactly
        /// the cast type.
        /// </summary>
        public class TVAFacture : MetierData
        {
            internal TVAFacture(MetierFacture MetierFacture, TClassTable TVAFacture)
                : base(TVAFacture)
            { }

            public int Code_Ligne
            {
                get
                {
                    return (int)ParentClassTable["code_ligne"];
                }
            }

            public int CodeTVA
            {
                get
                {
                    return (int)ParentClassTable["code_tva"];
                }
            }

            public decimal Taxe
            {
                get
                {
                    return (decimal)ParentClassTable["taxe1"];
                }
            }

            public decimal PvtHT
            {
                get
                {
                    return (decimal)ParentClassTable["pvtht"];
                }
            }

            public decimal PvtTTC
            {
                get
                {
                    return (decimal)ParentClassTable["pvtttc"];
                }
            }

            public decimal TVA
            {
                get
                {
                    return (decimal)ParentClassTable["tva"];
                }
            }

            public decimal RemiseTTC
            {
                get
                {
                    return (decimal)ParentClassTable["remisettc"];
                }
            }
            /// <summary>
            /// Invoice-level discount excluding tax, as opposed to the article-level discount
            /// columns read below.
            /// </summary>
            public decimal RemiseHT
            {
                get
                {
                    return (decimal)ParentClassTable["remiseht"];
                }
            }

            public decimal RemiseArtTTC
            {
                get
                {
                    return (decimal)ParentClassTable["remiseartttc"];
                }
            }
            public decimal RemiseArtHT
            {
                get
                {
                    return (decimal)ParentClassTable["remiseartht"];
                }
            }
        }

        /// <summary>
        /// Kinds of sale an invoice can cover, each with a display Description.
        /// </summary>
        public enum TypeFacture
        {
            [Description("Ventes au détail")]
            VteDetail = 0,
            [Description("Ventes en gros")]
            VteEnGros = 1,
            [Description("Ventes internes")]
            VteInterne = 2
        }
    }
}
