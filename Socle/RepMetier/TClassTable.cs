using System;
using System.Collections.Generic;
using RepGestionBase.Replication;

namespace RepMetier
{
    /// <summary>
    /// Lecture et écriture d'une colonne par les classes métier
    /// </summary>
    public enum TypeRW
    {
        /// <summary>chargée, jamais écrite</summary>
        READ,
        /// <summary>chargée et écrite</summary>
        READWRITE,
        /// <summary>écrite, jamais chargée</summary>
        WRITEONLY
    }

    /// <summary>
    /// Le comportement des colonnes d'une table : READWRITE sauf ce qui est forcé
    /// </summary>
    public class Comportement
    {
        private TypeRW _Defaut = TypeRW.READWRITE;
        private readonly Dictionary<string, TypeRW> _Forces = new Dictionary<string, TypeRW>(StringComparer.OrdinalIgnoreCase);

        public void ForceAll(TypeRW TypeRW)
        {
            _Defaut = TypeRW;
            _Forces.Clear();
        }

        public void Force(TypeRW TypeRW, params string[] Colonnes)
        {
            foreach (string colonne in Colonnes)
                _Forces[colonne] = TypeRW;
        }

        public TypeRW Mode(string Colonne)
        {
            return _Forces.TryGetValue(Colonne, out TypeRW mode) ? mode : _Defaut;
        }

        public bool Lisible(string Colonne)
        {
            return Mode(Colonne) != TypeRW.WRITEONLY;
        }

        public bool Ecrivable(string Colonne)
        {
            return Mode(Colonne) != TypeRW.READ;
        }
    }

    /// <summary>
    /// Une ligne d'une table : ses colonnes (sans casse), celles modifiées, et si elle
    /// reste à créer en base
    /// </summary>
    public class TClassTable
    {
        internal readonly Dictionary<string, object> Valeurs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal readonly HashSet<string> Modifiees = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal bool Creation;
        private readonly Comportement _Comportement;

        public MagicNumber MagicNumber { get; } = new MagicNumber();

        public Comportement Comportement { get { return _Comportement; } }

        /// <summary>
        /// Vrai tant que la ligne reste à créer en base
        /// </summary>
        public bool IsCreation { get { return Creation; } }

        internal TClassTable(Comportement Comportement)
        {
            _Comportement = Comportement ?? new Comportement();
        }

        /// <summary>
        /// La valeur d'une colonne, null pour NULL
        /// </summary>
        public virtual object this[string Colonne]
        {
            get { return Valeurs.TryGetValue(Colonne, out object valeur) ? valeur : null; }
            set
            {
                Valeurs[Colonne] = value;
                Modifiees.Add(Colonne);
            }
        }
    }

    /// <summary>
    /// Les lignes d'une table dans l'arbre d'une classe métier. Son indexeur lit et
    /// écrit la première ligne ; écrire sans ligne en crée une.
    /// </summary>
    public class TClassTables : TClassTable
    {
        public TRefTable RefTable { get; }
        public TClassTable Parent { get; }
        public List<TClassTable> Lignes { get; } = new List<TClassTable>();

        public TClassTables(TClassTable Parent, TRefTable RefTable, CMetier.ContexteCMetier ContexteCMetier)
            : base(null)
        {
            this.Parent = Parent;
            this.RefTable = RefTable;
            ContexteCMetier.Tables.Add(this);
            RefTable.Construction(this);
        }

        public string Cle { get { return "no_" + RefTable.Table; } }

        public TClassTable NouvelleLigne()
        {
            TClassTable ligne = new TClassTable(Comportement) { Creation = true };
            Lignes.Add(ligne);
            return ligne;
        }

        public override object this[string Colonne]
        {
            get { return Lignes.Count == 0 ? null : Lignes[0][Colonne]; }
            set { (Lignes.Count == 0 ? NouvelleLigne() : Lignes[0])[Colonne] = value; }
        }
    }
}
