/*
 * Writes raw bytes over a TCP connection to the host and port of a configured URI. Instances with
 * the same PortName share one DonneePort through a static, reference-counted dictionary. Open
 * holds a per-instance monitor until Close, and only the last Close shuts the connection. Writes
 * go straight to the shared stream without buffering, so Flush does nothing. TOptionIP holds the
 * URI and creates the port.
 */
using norteRo;
using System;
using System.Text;
using System.Threading;
using LoadResources;
using System.Net.Sockets;
using System.Collections.Generic;
using logger;

namespace Port
{
	public class IP : OpenPort.xPort, IPort
	{
		private readonly object _Mutex = new object();

		public event EventHandler<ErreurPortEventArgs> ErreurPortEventHandler;
		public event EventHandler<DataReceivedPortEventArgs> DataReceivedPortEventHandler;
		public event EventHandler<PinChangedEventArgs> PinChangedEventHandler;

		public static int NbImprimante = 10;

		private TOptionIP _OptionIP;
		public bool IsCOM
		{
			get { return false; }
		}

		public TOptionIP OptionIP
		{
			get { return _OptionIP; }
			set
			{
				_OptionIP = value;
				InitPort(_OptionIP);
			}
		}

		public bool IsFiltre
		{
			get { return false; }
		}

		public IP()
				: base()
		{
			if (PinChangedEventHandler != null) { PinChangedEventHandler(null, new PinChangedEventArgs(null)); }
			if (ErreurPortEventHandler != null) { ErreurPortEventHandler(null, new ErreurPortEventArgs(null)); }
			if (DataReceivedPortEventHandler != null) { DataReceivedPortEventHandler(null, new DataReceivedPortEventArgs(null)); }
		}

		public IP(TOptionIP OptionIP)
				: this()
		{
			_OptionIP = OptionIP;
		}

		public void InitPort(TOptionPort OptionPort)
		{
			if (OptionPort is TOptionIP && OptionPort.TypeDePort == TypeDePort.IP)
			{
				_OptionIP = OptionPort as TOptionIP;
				return;
			}

			throw new UEG_Exception(UErr._TOptionPort_EstPas_InitPortFormat, GetType().Name);
		}

		private void _Open()
		{
			if (!Open(_OptionIP.GetUri()))
				throw new UEG_Exception(UErr._Erreur_Impossible_Port_Deja_Utilise);
		}

		/// <summary>
		/// Connects at once: the TcpClient constructor resolves Uri.Host and connects to Uri.Port.
		/// Any failure there, such as a refused connection, becomes false, which _Open turns into
		/// UEG_Exception. Only host and port are read, so the URI scheme has no effect.
		/// </summary>
		public virtual bool Open(Uri Uri)
		{
			if (_DonneePort._Open)
				return false;
			try
			{
				_DonneePort.tcpClient = new TcpClient(Uri.Host, Uri.Port);
				_DonneePort._Open = true;
      }
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Joining a live name raises Cpt. Reusing a name whose count reached 0 reconnects and sets
		/// Cpt to 1, and a new name connects and registers with Cpt 1. The monitor stays held after
		/// a successful return and is released here only on failure.
		/// </summary>
		public virtual void Open()
		{
			Monitor.Enter(_Mutex);
			try
			{
				lock (_MutexOpen)
				{
					if (_OpenPort.ContainsKey(_OptionIP.PortName))
					{
						if (_OpenPort[_OptionIP.PortName].Cpt > 0)
						{
							_DonneePort = _OpenPort[_OptionIP.PortName].Donneeport;
							if (!_OpenPort[_OptionIP.PortName].Donneeport._Open)
								_Open();
							_OpenPort[_OptionIP.PortName].Cpt++;
						}
						else
						{
							_DonneePort = _OpenPort[_OptionIP.PortName].Donneeport;
							_Open();
							_OpenPort[_OptionIP.PortName].Cpt = 1;
						}
					}
					else
					{
						_Open();
						GestionPort g = new GestionPort();
						g.Cpt = 1;
						g.Donneeport = _DonneePort;
						_OpenPort.Add(_OptionIP.PortName, g);
					}
				}
			}
			catch
			{
				Monitor.Exit(_Mutex);
				throw;
			}
		}

		/// <summary>
		/// Shuts the shared connection only when the count reaches 0 or below while it is still
		/// open; other openers keep using it until then.
		/// </summary>
		public override void Close()
		{
			try
			{
				lock (_MutexOpen)
				{
					if (_OpenPort.ContainsKey(_OptionIP.PortName))
					{
						_OpenPort[_OptionIP.PortName].Cpt--;
						if (_OpenPort[_OptionIP.PortName].Cpt <= 0 && _OpenPort[_OptionIP.PortName].Donneeport._Open)
						{
							base.Close();
						}
					}
					else if (IsOpen)
					{
						base.Close();
					}
				}
			}
			finally
			{
				if (Monitor.IsEntered(_Mutex))
					Monitor.Exit(_Mutex);
			}
		}

		private static readonly object _MutexOpen = new object();
		/// <summary>
		/// Static across all IP instances: maps each PortName to its shared connection data and
		/// opener count, and is changed under _MutexOpen.
		/// </summary>
		private static Dictionary<string, GestionPort> _OpenPort = new Dictionary<string, GestionPort>();

		class GestionPort
		{
			public DonneePort Donneeport;
			public int Cpt;
		}

		public override void Flush()
		{ }

		public virtual int ReceivedBytesThreshold()
		{
			return 0;
		}
		public virtual bool ControlWrite()
		{
			return false;
		}
		public void Timeout(int value)
		{
		}

		/// <summary>
		/// Writes go to _DonneePort.stream, the stream of the shared data. The char overloads keep
		/// only the low 8 bits of each character, and the string overload uses Encoding.Default.
		/// </summary>
		public override void Write(byte donnee)
		{
			_DonneePort.stream.WriteByte(donnee);
		}
		public override void Write(char donnee)
		{
			_DonneePort.stream.WriteByte((byte)donnee);
		}
		public override void Write(string donnee)
		{
			var Buffer = System.Text.Encoding.Default.GetBytes(donnee);
			_DonneePort.stream.Write(Buffer, 0, Buffer.Length);
		}
		public override void Write(byte[] donnee)
		{
			_DonneePort.stream.Write(donnee, 0, donnee.Length);
		}
		public override void Write(char[] donnee)
		{
			byte[] Buffer = new byte[donnee.Length];
			int i = 0;
			foreach (char ch in donnee)
			{
				Buffer[i] = (byte)ch;
				i++;
			}
			_DonneePort.stream.Write(Buffer, 0, Buffer.Length);
		}
		public override void WriteLine(string donnee)
		{
			Write(donnee + "\n");
		}
	}

	/// <summary>
	/// _Uri is both the connection target and PortName, the sharing key. A change made through
	/// SetUri stores the Uri's canonical text, so the key follows that form.
	/// </summary>
	[Serializable]
	public class TOptionIP : TOptionPort
	{
		public Uri GetUri()
		{
			if (_Uri == null)
				_Uri = "http://127.0.0.1:9100";
			return new Uri(_Uri);
		}

		public void SetUri(Uri value)
		{
			_Uri = value.ToString();
		}

		public string PortName
		{
			get { return _Uri; }
			set { _Uri = value; }
		}

		public override IPort CreatePort()
		{
			return new IP(this);
		}

		private string _Uri = "http://127.0.0.1:9100";
		public TOptionIP()
		 : base()
		{
			TypeDePort = TypeDePort.IP;
		}

		public override string ParamToString()
		{
			return LoadPack.StringFormat("IP {0}", _Uri.ToString());
		}

		public override bool IsParametrage
		{
			get { return true; }
		}

		public override TypePortParam TypePortParam
		{
			get { return TypePortParam.IP; }
		}

	}
}
