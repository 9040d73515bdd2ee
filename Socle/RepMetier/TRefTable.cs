using System;

namespace RepMetier
{
    /// <summary>
    /// Décrit une table de la base pour les classes métier
    /// </summary>
    public class TRefTable
    {
        public string Table { get; }

        /// <summary>
        /// Levé quand une TClassTables de cette table est construite (e.Parent) :
        /// la table y règle le comportement de ses colonnes
        /// </summary>
        public event EventHandler<ConstructionEventArgs> EvConstruction;

        /// <summary>
        /// Levé quand une ligne est ajoutée avec ses valeurs (e.ClassTable, e.Champs)
        /// </summary>
        public event EventHandler<AddNewClassTableEventArgs> EvAddNewClassTable;

        public TRefTable(string Table)
        {
            this.Table = Table;
        }

        internal void Construction(TClassTable Parent)
        {
            EvConstruction?.Invoke(this, new ConstructionEventArgs(Parent));
        }

        internal void AddNewClassTable(TClassTable ClassTable, object Champs)
        {
            EvAddNewClassTable?.Invoke(this, new AddNewClassTableEventArgs(ClassTable, Champs));
        }
    }

    public class ConstructionEventArgs : EventArgs
    {
        public TClassTable Parent { get; }

        public ConstructionEventArgs(TClassTable Parent)
        {
            this.Parent = Parent;
        }
    }

    public class AddNewClassTableEventArgs : EventArgs
    {
        public TClassTable ClassTable { get; }
        public object Champs { get; }

        public AddNewClassTableEventArgs(TClassTable ClassTable, object Champs)
        {
            this.ClassTable = ClassTable;
            this.Champs = Champs;
        }
    }

    /// <summary>
    /// La condition de chargement d'une table
    /// </summary>
    public class ChampWhere
    {
        public string Table { get; }
        public string Where { get; }

        public ChampWhere(string Table, string Where)
        {
            this.Table = Table;
            this.Where = Where;
        }
    }

    /// <summary>
    /// Les données métier d'une ligne
    /// </summary>
    public class MetierData
    {
        protected TClassTable ParentClassTable { get; }

        public MetierData(TClassTable ParentClassTable)
        {
            this.ParentClassTable = ParentClassTable;
        }
    }
}
