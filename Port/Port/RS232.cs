/*
 * Wraps a System.IO.Ports SerialPort behind the IPort interface, so several RS232 objects naming
 * the same port share one physical connection. A static dictionary keyed by port name holds the
 * shared SerialPort and a count of open users, guarded by a static lock. Open either opens the
 * port or joins the shared one, and Close closes it physically only when the last user leaves.
 * Each instance also holds its own monitor from Open until Close, so both calls must run on the
 * same thread. The serial error, data and pin events are relayed to this class's own events.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using logger;

namespace Port
{
    public class RS232 : IPort
    {
        public bool IsFiltre
        {
            get { return true; }
        }

        public bool IsCOM
        {
            get { return true; }
        }

        public SerialPort SerialPort
        {
            get { return _SerialPort; }
        }

        /// <summary>
        /// Per-instance monitor, entered by Open and released only by Close.
        /// </summary>
        private readonly object _Mutex = new object();
        /// <summary>
        /// Open may replace this with the SerialPort already shared under the same port name.
        /// </summary>
        private SerialPort _SerialPort = new SerialPort();
        private TOptionRS232 _OptionRS232;
        /// <summary>
        /// Set at the first DSR change and never cleared here; ControlWrite reads it.
        /// </summary>
        private Boolean _TestDsr;

        public RS232()
        {
            try
            {
                // With a threshold of 1, DataReceived fires as soon as a single byte is waiting.
                _SerialPort.ReceivedBytesThreshold = 1;
            }
            catch (NotImplementedException) // Mono n'implémente pas ce réglage, qui vaut 1 par défaut
            {
            }
        }

        public RS232(TOptionRS232 OptionRS232)
            : this()
        {
            // Going through the property runs InitPort, so the settings reach the SerialPort at
            // once.
            this.OptionRS232 = OptionRS232;
        }

        public TOptionRS232 OptionRS232
        {
            get { return _OptionRS232; }
            set
            {
                _OptionRS232 = value;
                InitPort(_OptionRS232);
            }
        }

        /// <summary>
        /// Relays the pin change to subscribers first, then records that DSR has moved at least
        /// once.
        /// </summary>
        private void _SerialPort_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            if (PinChangedEventHandler != null)
                PinChangedEventHandler(sender, new PinChangedEventArgs(e.EventType));

            if (e.EventType == SerialPinChange.DsrChanged)
            {
                _TestDsr = true;
            }
        }

        private void _SerialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            if (ErreurPortEventHandler != null)
                ErreurPortEventHandler(sender, new ErreurPortEventArgs(e.EventType));
        }

        private void _SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (DataReceivedPortEventHandler != null)
                DataReceivedPortEventHandler(sender, new DataReceivedPortEventArgs(e.EventType));
        }

        /// <summary>
        /// Copies the RS232 settings onto this instance's SerialPort. Both the runtime type and
        /// TypeDePort must match, otherwise a UEG_Exception is thrown. SerialPort rejects a
        /// PortName change while the port is open, so this belongs before Open.
        /// </summary>
        public void InitPort(TOptionPort OptionPort)
        {
            if (OptionPort is TOptionRS232 &&
                OptionPort.TypeDePort == TypeDePort.RS232)
            {
                TOptionRS232 rs232 = OptionPort as TOptionRS232;

                _SerialPort.PortName = rs232.PortName;
                _SerialPort.BaudRate = rs232.BaudRate;
                _SerialPort.Parity = rs232.Parity;
                _SerialPort.DataBits = rs232.DataBits;
                _SerialPort.StopBits = rs232.StopBits;
                // One TimeOut value, in milliseconds, serves both reads and writes.
                _SerialPort.WriteTimeout = rs232.TimeOut;
                _SerialPort.ReadTimeout = rs232.TimeOut;
            }
            else
                throw new UEG_Exception(UErr._TOptionPort_EstPas_InitPortFormat, GetType().Name);
        }

        /// <summary>
        /// One entry per port name: the shared SerialPort and how many RS232 instances currently
        /// have it open.
        /// </summary>
        private class GestionPort
        {
            public SerialPort SerialPort;
            public int Cpt;
        }

        /// <summary>
        /// Static, so every RS232 in the process sees the same table; all access goes through
        /// _MutexOpen.
        /// </summary>
        private static readonly object _MutexOpen = new object();
        private static Dictionary<string, GestionPort> _OpenPort = new Dictionary<string, GestionPort>();

        /// <summary>
        /// Example: two instances on "COM1". The first Open adds an entry with Cpt 1. The second
        /// finds Cpt 1, adopts the shared SerialPort and raises Cpt to 2. Closes bring it to 1,
        /// then to 0, and only the second Close shuts the port.
        /// </summary>
        public void Open()
        {
            // Not released when Open succeeds; Close releases it.
            System.Threading.Monitor.Enter(_Mutex);

            try
            {
                lock (_MutexOpen)
                {
                    if (_OpenPort.ContainsKey(_SerialPort.PortName))
                    {
                        // Another user has the port, so this instance reopens it if needed and
                        // adopts it instead of opening a second handle.
                        if (_OpenPort[_SerialPort.PortName].Cpt > 0)
                        {
                            if (!_OpenPort[_SerialPort.PortName].SerialPort.IsOpen)
                                _OpenPort[_SerialPort.PortName].SerialPort.Open();
                            _SerialPort = _OpenPort[_SerialPort.PortName].SerialPort;
                            _OpenPort[_SerialPort.PortName].Cpt++;
                        }
                        else
                        {
                            // An entry left at 0 by earlier Closes: this instance's port opens and
                            // becomes the shared one.
                            _SerialPort.Open();
                            _OpenPort[_SerialPort.PortName].SerialPort = _SerialPort;
                            _OpenPort[_SerialPort.PortName].Cpt = 1;
                            // DTR is raised only by the instance that physically opens the port.
                            _SerialPort.DtrEnable = true;
                        }
                    }
                    else
                    {
                        _SerialPort.Open();
                        GestionPort g = new GestionPort();
                        g.Cpt = 1;
                        g.SerialPort = _SerialPort;
                        _OpenPort.Add(_SerialPort.PortName, g);
                        _SerialPort.DtrEnable = true;
                    }
                    // Each opener adds its own handlers to the shared port, so every sharing
                    // instance receives the events.
                    _SerialPort.ErrorReceived += new SerialErrorReceivedEventHandler(_SerialPort_ErrorReceived);
                    _SerialPort.DataReceived += new SerialDataReceivedEventHandler(_SerialPort_DataReceived);
                    _SerialPort.PinChanged += new SerialPinChangedEventHandler(_SerialPort_PinChanged);
                }
            }
            catch
            {
                // On failure the monitor is released before rethrowing, since no Close will
                // follow.
                System.Threading.Monitor.Exit(_Mutex);
                throw;
            }
        }

        public void Close()
        {
            try
            {
                lock (_MutexOpen)
                {
                    // A freshly built delegate still removes the earlier subscription, because
                    // delegates compare by target and method.
                    _SerialPort.ErrorReceived -= new SerialErrorReceivedEventHandler(_SerialPort_ErrorReceived);
                    _SerialPort.DataReceived -= new SerialDataReceivedEventHandler(_SerialPort_DataReceived);
                    _SerialPort.PinChanged -= new SerialPinChangedEventHandler(_SerialPort_PinChanged);
                    if (_OpenPort.ContainsKey(_SerialPort.PortName))
                    {
                        // The shared port stays open until the count reaches zero.
                        _OpenPort[_SerialPort.PortName].Cpt--;
                        if ((_OpenPort[_SerialPort.PortName].Cpt <= 0) &&
                            (_OpenPort[_SerialPort.PortName].SerialPort.IsOpen))
                            _OpenPort[_SerialPort.PortName].SerialPort.Close();
                    }
                    else
                    {
                        // No shared entry: closes this instance's own port if it is open.
                        if (_SerialPort.IsOpen)
                            _SerialPort.Close();
                    }
                }
            }
            finally
            {
                try
                {
                    // Monitor.Exit throws if the current thread does not hold the monitor; that
                    // exception is swallowed.
                    System.Threading.Monitor.Exit(_Mutex);
                }
                catch
                {
                }
            }
        }

        public bool IsOpen
        {
            get { return _SerialPort.IsOpen; }
        }

        #region IPort Membres

        public event EventHandler<ErreurPortEventArgs> ErreurPortEventHandler;

        public event EventHandler<DataReceivedPortEventArgs> DataReceivedPortEventHandler;

        public event EventHandler<PinChangedEventArgs> PinChangedEventHandler;

        public void Write(byte donnee)
        {
            _SerialPort.Write(new[] {donnee}, 0, 1);
        }

        public void Write(char donnee)
        {
            // The cast keeps only the low 8 bits: 'é' (U+00E9) is sent as 0xE9, '€' (U+20AC) as
            // 0xAC.
            Write((byte) donnee);
        }

        public void Write(string donnee)
        {
            // Characters are encoded with SerialPort.Encoding, unlike the char overloads, which
            // send raw low bytes.
            _SerialPort.Write(donnee);
        }

        public void Write(byte[] donnee)
        {
            _SerialPort.Write(donnee, 0, donnee.Length);
        }

        public void Write(char[] donnee)
        {
            // Issues one single-byte write per character.
            foreach (char d in donnee)
            {
                Write((byte) d);
            }
        }

        public void WriteLine(string donnee)
        {
            _SerialPort.WriteLine(donnee);
        }

        public byte ReadByte()
        {
            // Blocks up to ReadTimeout, then throws TimeoutException.
            return (byte) _SerialPort.ReadByte();
        }

        public char ReadChar()
        {
            return (char) _SerialPort.ReadChar();
        }

        public string ReadLine()
        {
            return _SerialPort.ReadLine();
        }

        public string ReadExisting()
        {
            return _SerialPort.ReadExisting();
        }

        public string ReadTo(string donnee)
        {
            return _SerialPort.ReadTo(donnee);
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            return _SerialPort.Read(buffer, offset, count);
        }

        public int Read(char[] buffer, int offset, int count)
        {
            return _SerialPort.Read(buffer, offset, count);
        }

        /// <summary>
        /// Does nothing here; derived classes may override it.
        /// </summary>
        public virtual void Flush()
        {
        }

        public virtual int ReceivedBytesThreshold()
        {
            return _SerialPort.ReceivedBytesThreshold;
        }

        #endregion
        public virtual bool ControlWrite()
        {
            // True when DSR has changed at some point and is now low, or when a break is being
            // signalled.
            return (_TestDsr && !_SerialPort.DsrHolding) || _SerialPort.BreakState;
        }

        #region IPort Membres

        public void Timeout(int value)
        {
            _SerialPort.WriteTimeout = value;
            _SerialPort.ReadTimeout = value;
        }

        /// <summary>
        /// Drops unread input and unsent output on the port; with a shared port this affects every
        /// user.
        /// </summary>
        public void FlushBlock()
        {
            _SerialPort.DiscardInBuffer();
            _SerialPort.DiscardOutBuffer();
        }

        #endregion
    }
}
