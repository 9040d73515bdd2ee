/*
 * Wraps a byte sink that is either opened by name as a FileStream (a file or a device) or held as
 * a TCP connection, and writes bytes, characters and strings to it. Open stores the FileStream in
 * DonneePort and marks it open. Every Write and Flush then goes through DonneePort.stream. Open
 * must succeed, or a TCP client be set, before any write, because stream is null otherwise. Close
 * disposes both sinks, swaps in an empty MemoryStream and clears the open flag, so Open can run
 * again.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace Port.OpenPort
{
    /// <summary>
    /// Un port ouvert par son nom, fichier ou périphérique (LPT, USB), ou par une
    /// connexion (IP, IPP) : les octets écrits partent sur son flux
    /// </summary>
    public class xPort
    {
        public enum PortStatus
        {
            available,
            unavailable
        }

        /// <summary>
        /// Ce que partagent les utilisateurs d'un même port
        /// </summary>
        public class DonneePort
        {
            public bool _Open;
            public TcpClient tcpClient;
            public FileStream Fichier;
            public Uri UriIpp;
            public MemoryStream MemoryStream = new MemoryStream();

            public Stream stream
            {
                // The TCP client's stream wins whenever tcpClient is set, even if Fichier is also
                // set; with neither set, this returns null.
                get { return tcpClient != null ? tcpClient.GetStream() : (Stream)Fichier; }
            }
        }

        protected DonneePort _DonneePort = new DonneePort();

        /// <summary>
        /// Disponible si le port peut être ouvert en écriture
        /// </summary>
        public static PortStatus IsPortAvailable(string Nom)
        {
            try
            {
                // FileMode.Open throws on a missing name, so a nonexistent path reports
                // unavailable instead of being created. The test stream is disposed at once.
                using (new FileStream(Nom, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                    return PortStatus.available;
            }
            catch
            {
                return PortStatus.unavailable;
            }
        }

        /// <summary>
        /// Ouvre en écriture le fichier ou le périphérique nommé, à sa fin
        /// </summary>
        public bool Open(string Nom)
        {
            // A second Open on an open port returns false and keeps the current file.
            if (_DonneePort._Open)
                return false;
            try
            {
                FileStream fichier = new FileStream(Nom, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
                // Devices that cannot seek skip this step; a regular file is written from its end,
                // so its earlier content is kept.
                if (fichier.CanSeek)
                    fichier.Seek(0, SeekOrigin.End);
                _DonneePort.Fichier = fichier;
                _DonneePort._Open = true;
            }
            catch
            {
                return false;
            }
            return true;
        }

        public virtual void Close()
        {
            _DonneePort.Fichier?.Dispose();
            _DonneePort.Fichier = null;
            _DonneePort.tcpClient?.Close();
            _DonneePort.tcpClient = null;
            _DonneePort.MemoryStream = new MemoryStream();
            _DonneePort._Open = false;
        }

        public bool IsOpen
        {
            get { return _DonneePort._Open; }
        }

        public virtual void Flush()
        {
            _DonneePort.stream.Flush();
        }

        public virtual void FlushBlock()
        {
            Flush();
        }

        public virtual void Write(byte donnee)
        {
            _DonneePort.stream.WriteByte(donnee);
        }

        public virtual void Write(char donnee)
        {
            // Only the low 8 bits are kept: 'é' (U+00E9) gives 0xE9, and '€' (U+20AC) gives 0xAC.
            Write((byte)donnee);
        }

        public virtual void Write(string donnee)
        {
            // The bytes follow Encoding.Default, so the same string can encode differently from
            // one platform to another.
            Write(System.Text.Encoding.Default.GetBytes(donnee));
        }

        public virtual void Write(byte[] donnee)
        {
            _DonneePort.stream.Write(donnee, 0, donnee.Length);
        }

        public virtual void Write(char[] donnee)
        {
            // Each char goes through Write(char), so the same 8-bit cut applies here, one byte per
            // character.
            foreach (char c in donnee)
                Write((byte)c);
        }

        public virtual void WriteLine(string donnee)
        {
            // Appends a bare line feed (0x0A) with no carriage return, then encodes the whole
            // string at once.
            Write(donnee + "\n");
        }
    }
}
