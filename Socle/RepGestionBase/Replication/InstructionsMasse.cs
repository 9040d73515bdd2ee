using System.Collections.Generic;
using RepCommon;

namespace RepGestionBase.Replication
{
    /// <summary>
    /// La même modification sur chaque ligne désignée
    /// </summary>
    public class InstructionUpdateMasse : Instruction
    {
        public Field[] Fields { get; }
        public List<string> Keys { get; }

        public InstructionUpdateMasse(string Table, Field[] Fields, List<string> Keys)
            : base(Table)
        {
            this.Fields = Fields;
            this.Keys = Keys;
        }
    }

    /// <summary>
    /// Met une ligne en quarantaine, ou l'en sort
    /// </summary>
    public class InstructionQuarantaine : Instruction
    {
        public string Key { get; }
        public TypeQuarantaine Quarantaine { get; }

        public InstructionQuarantaine(string Table, string Key, TypeQuarantaine Quarantaine)
            : base(Table)
        {
            this.Key = Key;
            this.Quarantaine = Quarantaine;
        }
    }
}
