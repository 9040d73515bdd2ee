using System.Collections.Generic;
using System.Threading;

namespace RepGestionBase.Replication
{
    /// <summary>
    /// Identité d'une ligne en mémoire, avant comme après son écriture en base
    /// </summary>
    public class MagicNumber
    {
        private static long _Dernier;
        public long Valeur { get; } = Interlocked.Increment(ref _Dernier);

        public override string ToString()
        {
            return Valeur.ToString();
        }
    }

    /// <summary>
    /// Une colonne et sa valeur
    /// </summary>
    public class Field
    {
        public string Column { get; }
        public object Value { get; }

        public Field(string Column, object Value)
        {
            this.Column = Column;
            this.Value = Value;
        }
    }

    /// <summary>
    /// Une instruction envoyée au réplicateur, qui l'applique à la base.
    /// La ligne visée d'une table est désignée par sa clé, la colonne no_&lt;table&gt;.
    /// </summary>
    public abstract class Instruction
    {
        public string Table { get; }

        protected Instruction(string Table)
        {
            this.Table = Table;
        }
    }

    /// <summary>
    /// Un lot d'instructions, appliqué en une seule transaction
    /// </summary>
    public class Instructions : List<Instruction>
    {
    }

    /// <summary>
    /// Des colonnes et leurs valeurs
    /// </summary>
    public class Fields : List<Field>
    {
    }

    /// <summary>
    /// Création d'une ligne
    /// </summary>
    public class InstructionInsert : Instruction
    {
        public Field[] Fields { get; }

        public InstructionInsert(string Table, Field[] Fields)
            : base(Table)
        {
            this.Fields = Fields;
        }
    }

    /// <summary>
    /// Modification d'une ligne existante
    /// </summary>
    public class InstructionUpdate : Instruction
    {
        public Field[] Fields { get; }
        public string Key { get; }

        /// <summary>
        /// Faux : si la modification échoue (contrainte, ligne absente), elle seule est
        /// abandonnée et le reste du lot est appliqué
        /// </summary>
        public bool Erreur { get; set; } = true;

        public InstructionUpdate(string Table, Field[] Fields, string Key)
            : base(Table)
        {
            this.Fields = Fields;
            this.Key = Key;
        }
    }
}
