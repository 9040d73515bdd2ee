/*
 * Opens a parallel port whose open state is shared between instances with the same PortName,
 * through a static, reference-counted dictionary. Opening calls the inherited Open(string) with
 * the configured port name. No Write members are overridden here, so writing and closing the
 * device come from the base port. Open holds a per-instance monitor until Close releases it, and
 * TOptionLPT names the port and creates LPT instances.
 */
using Filters;
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Threading;
using logger;
using System.Net.Sockets;
using LoadResources;

namespace Port
{
	public class LPT : OpenPort.xPort, IPort
	{
		private readonly object _Mutex = new object();

		public event EventHandler<ErreurPortEventArgs> ErreurPortEventHandler;
		public event EventHandler<DataReceivedPortEventArgs> DataReceivedPortEventHandler;
		public event EventHandler<PinChangedEventArgs> PinChangedEventHandler;

		private TOptionLPT _OptionLPT;

		/// <summary>
		/// The IP and IPP ports return false here.
		/// </summary>
		public bool IsFiltre
		{
			get {return true; }
		}
		public bool IsCOM
		{
			get { return false; }
		}
		public TOptionLPT OptionLPT
		{
			get { return _OptionLPT; }
			set
			{
				_OptionLPT = value;
				InitPort(_OptionLPT);
			}
		}

		public LPT()
			: base()
		{
			if (PinChangedEventHandler != null) { PinChangedEventHandler(null, new PinChangedEventArgs(null)); }
			if (ErreurPortEventHandler != null) { ErreurPortEventHandler(null, new ErreurPortEventArgs(null)); }
			if (DataReceivedPortEventHandler != null) { DataReceivedPortEventHandler(null, new DataReceivedPortEventArgs(null)); }
		}

		/// <summary>
		/// Assigns through the OptionLPT setter, so options whose TypeDePort is not LPT throw
		/// UEG_Exception at construction, which the IP and IPP constructors do not check.
		/// </summary>
		public LPT(TOptionLPT OptionLPT)
			: this()
		{
			this.OptionLPT = OptionLPT;
		}

		public void InitPort(TOptionPort OptionPort)
		{
			if (OptionPort is TOptionLPT && OptionPort.TypeDePort == TypeDePort.LPT)
			{
				_OptionLPT = OptionPort as TOptionLPT;
				return;
			}

			throw new UEG_Exception(UErr._TOptionPort_EstPas_InitPortFormat, GetType().Name);
		}

		private void _Open()
		{
			if (!Open(_OptionLPT.PortName))
				throw new UEG_Exception(UErr._Erreur_Impossible_Port_Deja_Utilise);
		}

		/// <summary>
		/// Counts openers per port name under _MutexOpen. The device is opened for a new name, for
		/// a name whose count reached 0, or when the shared data was closed; otherwise the open
		/// device is reused. Only a failed open releases the monitor here.
		/// </summary>
		public virtual void Open()
		{
				Monitor.Enter(_Mutex);
				try
				{
					lock (_MutexOpen)
					{
						if (_OpenPort.ContainsKey(_OptionLPT.PortName))
						{
							if (_OpenPort[_OptionLPT.PortName].Cpt > 0)
							{
								_DonneePort = _OpenPort[_OptionLPT.PortName].Donneeport;
								if (!_OpenPort[_OptionLPT.PortName].Donneeport._Open)
									_Open();
								_OpenPort[_OptionLPT.PortName].Cpt++;
							}
							else
							{
								_DonneePort = _OpenPort[_OptionLPT.PortName].Donneeport;
								_Open();
								_OpenPort[_OptionLPT.PortName].Cpt = 1;
							}
						}
						else
						{
							_Open();
							GestionPort g = new GestionPort();
							g.Cpt = 1;
							g.Donneeport = _DonneePort;
							_OpenPort.Add(_OptionLPT.PortName, g);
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
		/// Closes the device when the count reaches 0 or below while the data is still open; a name
		/// never registered is closed directly if IsOpen.
		/// </summary>
		public override void Close()
		{
			try
			{
				lock (_MutexOpen)
				{
					if (_OpenPort.ContainsKey(_OptionLPT.PortName))
					{
						_OpenPort[_OptionLPT.PortName].Cpt--;
						if (_OpenPort[_OptionLPT.PortName].Cpt <= 0 && _OpenPort[_OptionLPT.PortName].Donneeport._Open)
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
		private static Dictionary<string, GestionPort> _OpenPort = new Dictionary<string, GestionPort>();

		class GestionPort
		{
			public DonneePort Donneeport;
			public int Cpt;
		}

		public override void Flush() { }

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
	}
	[Serializable]
	public class TOptionLPT : TOptionPort
	{
		/// <summary>
		/// Used both as the device name given to Open and as the key for sharing between instances.
		/// </summary>
		public string PortName = "LPT1";

		public override IPort CreatePort()
		{
			return new LPT(this);
		}

		public TOptionLPT()
			: base()
		{
			TypeDePort = TypeDePort.LPT;
		}

		public override string ParamToString()
		{
			return LoadPack.StringFormat("Port {0}", PortName);
		}

		public override bool IsParametrage
		{
			get { return true; }
		}

		public override TypePortParam TypePortParam
		{
			get { return TypePortParam.Lpt; }
		}
	}
}
