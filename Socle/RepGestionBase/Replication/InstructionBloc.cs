namespace RepGestionBase.Replication
{
    /// <summary>
    /// Plusieurs instructions qui n'en font qu'une dans un lot
    /// </summary>
    public class InstructionBloc : Instruction
    {
        public Instructions Instructions { get; } = new Instructions();

        public InstructionBloc()
            : base(null)
        {
        }
    }
}
