/*
 * Declares the contract of a printer port (open, close, byte, char and string writes, flushes) and
 * of a document printed through such a port. It also defines event arguments that carry a port
 * error or received data as untyped objects, and the port option for a Windows printer driver.
 */
using System;
using RepGestionBase;

namespace Port
{
    /// <summary>
    /// Un port physique d'imprimante, partagé entre ses utilisateurs
    /// </summary>
    public interface IPort
    {
        void Open();
        void Close();
        bool IsOpen { get; }
        void Write(byte donnee);
        void Write(char donnee);
        void Write(string donnee);
        void Write(byte[] donnee);
        void Write(char[] donnee);
        void WriteLine(string donnee);
        void Flush();
        void FlushBlock();
    }

    /// <summary>
    /// Un document imprimé sur un port
    /// </summary>
    public interface IEditPort
    {
        IPort Port { get; set; }
        void Print(ContexteMetier Source, params object[] Args);
    }

    public class ErreurPortEventArgs : EventArgs
    {
        /// <summary>
        /// Typed as object, so the receiver must know what the raising port puts here.
        /// </summary>
        public object Erreur;

        public ErreurPortEventArgs(object Erreur)
        {
            this.Erreur = Erreur;
        }
    }

    public class DataReceivedPortEventArgs : EventArgs
    {
        public object Donnee;

        public DataReceivedPortEventArgs(object Donnee)
        {
            this.Donnee = Donnee;
        }
    }

    /// <summary>
    /// Une imprimante Windows, par son pilote
    /// </summary>
    [Serializable]
    public class TOptionPrinterDriver : TOptionPort
    {
        public TOptionPrinterDriver()
        {
            // TypeDePort is set at construction and TypePortParam is fixed, so both report Printer
            // for this option.
            TypeDePort = TypeDePort.Printer;
        }

        public override TypePortParam TypePortParam
        {
            get { return TypePortParam.Printer; }
        }
    }
}
