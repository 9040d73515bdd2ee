/*
 * Sends written bytes to a printer over IPP. Writes are appended to an in-memory buffer, and the
 * buffer goes out as print jobs through SharpIpp instead of over a live connection. Instances
 * whose options share the same PortName (the URI text) share one DonneePort and its buffer through
 * a static, reference-counted dictionary, so Open must come before any Write and each Open pairs
 * with a Close. FlushBlock sends the buffer once it is large enough, and the last Close sends
 * whatever remains, with failed jobs retried. TOptionIPP holds the printer URI, creates the port
 * and can send a test job.
 */
using norteRo;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LoadResources;
using System.Net.Sockets;
using System.Collections.Generic;
using logger;

namespace Port
{
	public class IPP : OpenPort.xPort, IPort
	{
		/// <summary>
		/// Open enters this monitor and keeps it until Close, so one thread holds this instance
		/// between the two calls. Close exits it only if the calling thread holds it, and a failed
		/// Open releases it itself.
		/// </summary>
		private readonly object _Mutex = new object();

		public event EventHandler<ErreurPortEventArgs> ErreurPortEventHandler;
		public event EventHandler<DataReceivedPortEventArgs> DataReceivedPortEventHandler;
		public event EventHandler<PinChangedEventArgs> PinChangedEventHandler;

		private TOptionIPP _OptionIPP;

		public bool IsFiltre
		{
			get { return false; }
		}
		public bool IsCOM
		{
			get { return false; }
		}
		/// <summary>
		/// Assigning through the setter re-runs InitPort, which throws UEG_Exception unless
		/// TypeDePort is IPP. The constructor taking options stores them directly and skips that
		/// check.
		/// </summary>
		public TOptionIPP OptionIPP
		{
			get { return _OptionIPP; }
			set
			{
				_OptionIPP = value;
				InitPort(_OptionIPP);
			}
		}

		public IPP()
				: base()
		{
			if (PinChangedEventHandler != null) { PinChangedEventHandler(null, new PinChangedEventArgs(null)); }
			if (ErreurPortEventHandler != null) { ErreurPortEventHandler(null, new ErreurPortEventArgs(null)); }
			if (DataReceivedPortEventHandler != null) { DataReceivedPortEventHandler(null, new DataReceivedPortEventArgs(null)); }
		}

		public IPP(TOptionIPP OptionIPP)
				: this()
		{
			_OptionIPP = OptionIPP;
		}

		/// <summary>
		/// Accepts only a TOptionIPP whose TypeDePort is IPP. Another option type, a TOptionIPP
		/// with another TypeDePort, or null all reach the throw.
		/// </summary>
		public void InitPort(TOptionPort OptionPort)
		{
			if (OptionPort is TOptionIPP && OptionPort.TypeDePort == TypeDePort.IPP)
			{
				_OptionIPP = OptionPort as TOptionIPP;
				return;
			}
			throw new UEG_Exception(UErr._TOptionPort_EstPas_InitPortFormat, GetType().Name);
		}

		/// <summary>
		/// Turns a false result from Open(Uri) into UEG_Exception, so callers of Open() see a
		/// failure as an exception.
		/// </summary>
		private void _Open()
		{
			if (!Open(_OptionIPP.GetUri()))
				throw new UEG_Exception(UErr._Erreur_Impossible_Port_Deja_Utilise);
		}

		/// <summary>
		/// Makes no connection: it records the URI for later print jobs and marks the shared data
		/// open. It returns false when the data is already marked open, so a second opener never
		/// reinitializes it.
		/// </summary>
		public virtual bool Open(Uri Uri)
		{
			if (_DonneePort._Open)
				return false;
			try
			{
				_DonneePort.UriIpp = Uri;
				_DonneePort._Open = true;
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Counts openers per PortName under the static _MutexOpen lock. A live entry (Cpt &gt; 0)
		/// is joined and its count raised, and it is reopened only if its data was closed. An entry
		/// whose count fell to 0 is reopened with Cpt reset to 1, and an unknown name is opened and
		/// registered with Cpt 1. Example: three instances opening the same URI leave Cpt at 3, and
		/// only the third Close sends the buffer.
		/// </summary>
		public virtual void Open()
		{
			Monitor.Enter(_Mutex);
			try
			{
				lock (_MutexOpen)
				{
					if (_OpenPort.ContainsKey(_OptionIPP.PortName))
					{
						if (_OpenPort[_OptionIPP.PortName].Cpt > 0)
						{
							_DonneePort = _OpenPort[_OptionIPP.PortName].Donneeport;
							if (!_OpenPort[_OptionIPP.PortName].Donneeport._Open)
								_Open();
							_OpenPort[_OptionIPP.PortName].Cpt++;
						}
						else
						{
							_DonneePort = _OpenPort[_OptionIPP.PortName].Donneeport;
							_Open();
							_OpenPort[_OptionIPP.PortName].Cpt = 1;
						}
					}
					else
					{
						cpt = 0;
						_Open();
						// The entry keeps this instance's own DonneePort, so later openers of the
						// same name write into the same buffer.
						GestionPort g = new GestionPort();
						g.Cpt = 1;
						g.Donneeport = _DonneePort;
						_OpenPort.Add(_OptionIPP.PortName, g);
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
		/// Lowers the shared count, and sends and closes only when the count reaches 0 or below
		/// while the data is still open. A name never registered falls back to IsOpen. The finally
		/// releases the monitor taken by Open even if closing throws.
		/// </summary>
		public override void Close()
		{
			try
			{
				lock (_MutexOpen)
				{
					if (_OpenPort.ContainsKey(_OptionIPP.PortName))
					{
						_OpenPort[_OptionIPP.PortName].Cpt--;
						if (_OpenPort[_OptionIPP.PortName].Cpt <= 0 && _OpenPort[_OptionIPP.PortName].Donneeport._Open)
						{
							_close();
						}
					}
					else if (IsOpen)
					{
						_close();
					}
				}
			}
			finally
			{
				if (Monitor.IsEntered(_Mutex))
					Monitor.Exit(_Mutex);
			}
		}

		/// <summary>
		/// When the shared buffer holds bytes, they are sent through _Flush, and base.Close runs
		/// only after the job completes, with the caller blocked on Task.WaitAll. An empty buffer
		/// closes at once. If sending fails, the port is still closed before the exception is
		/// rethrown.
		/// </summary>
		private void _close()
		{
			DonneePort dp;
			if (_DonneePort._Open)
			{
				try
				{
					dp = _OpenPort[_OptionIPP.PortName].Donneeport;
					if (dp.MemoryStream.Length > 0)
					{
						var task =
							System.Threading.Tasks.Task.Run(async () =>
							{
								await _Flush(dp.UriIpp, dp.MemoryStream);
								base.Close();
							}
						);
						System.Threading.Tasks.Task.WaitAll(task);
					}
					else
					{
						base.Close();
					}
				}
				catch
				{
					base.Close();
					throw;
				}
			}
		}

		private static readonly object _MutexOpen = new object();
		/// <summary>
		/// Static across all IPP instances: maps each PortName to its shared data and to the count
		/// of openers not yet closed. Open and Close change it under _MutexOpen.
		/// </summary>
		private static Dictionary<string, GestionPort> _OpenPort = new Dictionary<string, GestionPort>();

		class GestionPort
		{
			public DonneePort Donneeport;
			public int Cpt;
		}

		/// <summary>
		/// Sends nothing; data leaves only through FlushBlock or the final Close.
		/// </summary>
		public override void Flush() { }

		int cpt = 0;
		/// <summary>
		/// Needs a prior Open, because the dictionary lookup throws KeyNotFoundException for an
		/// unregistered name. The buffer is sent only once it exceeds 102400 bytes, so smaller
		/// writes accumulate across blocks. For example, 150000 buffered bytes are sent, while
		/// 90000 stay. Before sending, dp.MemoryStream is replaced with a fresh stream of initial
		/// capacity 10485760, and the old stream is printed and then disposed by _Flush while this
		/// call waits.
		/// </summary>
		public override void FlushBlock()
		{
			cpt++;
			DonneePort dp = _OpenPort[_OptionIPP.PortName].Donneeport;
			if (dp.MemoryStream.Length > 102400)
			{
				var ms = dp.MemoryStream;
				dp.MemoryStream = new MemoryStream(10485760);
				var task = _Flush(dp.UriIpp, ms);
				System.Threading.Tasks.Task.WaitAll(task);
			}
		}

		/// <summary>
		/// Shared by all instances and raised once per non-empty flush, so each job gets a distinct
		/// name; for example, the third flush in the process is named "Etiquette 3".
		/// </summary>
		private static long numberPrint = 0;
		// Création d'un sémaphore pour gérer l'accès exclusif
		private System.Threading.SemaphoreSlim semaphoreFlush = new System.Threading.SemaphoreSlim(1, 1);

		/// <summary>
		/// Sends one stream as a single print job. The semaphore serializes the flushes of this
		/// instance, and an empty stream produces no job. The stream and client are disposed on
		/// every path once the attempts end, so callers must not reuse the stream.
		/// </summary>
		private async System.Threading.Tasks.Task _Flush(Uri uri, MemoryStream memoryStream)
		{
			// Attendre que le sémaphore soit disponible avant d'entrer dans le bloc critique
			await semaphoreFlush.WaitAsync();
			try
			{
				if (memoryStream.Length > 0)
				{
					numberPrint++;
					var client = new SharpIpp.SharpIppClient();

					try
					{
						// The octet-stream format passes the buffered bytes to the printer
						// unconverted. With fidelity off, the printer may ignore or substitute
						// attributes it does not support.
						var request = new SharpIpp.Models.PrintJobRequest
						{
							PrinterUri = uri,
							Document = memoryStream,
							DocumentAttributes = new SharpIpp.Protocol.Models.DocumentAttributes
							{
								DocumentName = $"Etiquette {numberPrint}", // Modification pour avoir un nom unique à chaque impression
								DocumentFormat = "application/octet-stream",
								Compression = SharpIpp.Protocol.Models.Compression.None,
								DocumentNaturalLanguage = "en"
							},
							NewJobAttributes = new SharpIpp.Protocol.Models.NewJobAttributes
							{
								Copies = 1,
								MultipleDocumentHandling = SharpIpp.Protocol.Models.MultipleDocumentHandling.SingleDocument,
								JobName = $"Etiquette {numberPrint}", // Modification pour avoir un nom unique à chaque impression
								IppAttributeFidelity = false,
								Finishings = SharpIpp.Protocol.Models.Finishings.None,
								PageRanges = new SharpIpp.Protocol.Models.Range[] { new SharpIpp.Protocol.Models.Range(1, 1) },
								Sides = SharpIpp.Protocol.Models.Sides.OneSided,
								NumberUp = 1,
								OrientationRequested = SharpIpp.Protocol.Models.Orientation.Portrait,
								PrinterResolution = new SharpIpp.Protocol.Models.Resolution(600, 600, SharpIpp.Protocol.Models.ResolutionUnit.DotsPerInch),
								PrintQuality = SharpIpp.Protocol.Models.PrintQuality.Draft,
							}
						};
						// Allows up to 3000 attempts, with 10 seconds between failures. The last
						// failure comes after 2999 waits, about 29990 seconds, and is rethrown as
						// an Exception carrying its message; the blocked caller of FlushBlock or
						// Close waits throughout.
						bool success = false;
						int retryCount = 0;

						while (!success && retryCount < 3000)
						{
							try
							{
								// Tentative d'impression
								memoryStream.Seek(0, SeekOrigin.Begin); // Retourner au début du stream avant chaque tentative
								var response = client.PrintJobAsync(request);

								// Attendre la fin de l'impression : une erreur ou un refus de l'imprimante fait échouer la tentative
								await response.ConfigureAwait(false);

								// Si l'impression s'est bien déroulée
								success = true;
							}
							catch (Exception ex)
							{
								retryCount++;
								if (retryCount < 3000)
								{
									// Attendre avant une nouvelle tentative
									await Task.Delay(10000).ConfigureAwait(false);
								}
								else
								{
									// Si l'impression échoue après plusieurs tentatives
									throw new Exception("Erreur d'impression : " + ex.Message);
								}
							}
						}
					}
					finally
					{
						// Fermer le flux du memoryStream
						memoryStream.Close();
						client.Dispose();
						memoryStream.Dispose();
					}
				}
			}

			finally
			{
				// Libérer le sémaphore après l'exécution
				semaphoreFlush.Release();
			}
		}

		/// <summary>
		/// These members give fixed answers: no receive threshold, no write control, and Timeout
		/// does nothing because no connection is waited on.
		/// </summary>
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
		/// Every Write only appends to the shared buffer; nothing reaches the printer until
		/// FlushBlock passes its threshold or the last Close runs.
		/// </summary>
		public override void Write(byte donnee)
		{
			_DonneePort.MemoryStream.WriteByte(donnee);
		}
		/// <summary>
		/// The cast keeps only the low 8 bits, so characters above 255 are altered; Write(char[])
		/// does the same for each element.
		/// </summary>
		public override void Write(char donnee)
		{
			_DonneePort.MemoryStream.WriteByte((byte)donnee);
		}
		public override void Write(string donnee)
		{
			// Bytes come from Encoding.Default, so the result depends on the runtime's default
			// encoding, unlike the per-char casts.
			var Buffer = System.Text.Encoding.Default.GetBytes(donnee);
			_DonneePort.MemoryStream.Write(Buffer, 0, Buffer.Length);
		}
		public override void Write(byte[] donnee)
		{
			_DonneePort.MemoryStream.Write(donnee, 0, donnee.Length);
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
			_DonneePort.MemoryStream.Write(Buffer, 0, Buffer.Length);
		}
		/// <summary>
		/// Appends a single line feed, with no carriage return.
		/// </summary>
		public override void WriteLine(string donnee)
		{
			Write(donnee + "\n");
		}
	}

	/// <summary>
	/// _Uri serves both as the printer address and as PortName, the key under which IPP instances
	/// share one open port.
	/// </summary>
	[Serializable]
	public class TOptionIPP : TOptionPort
	{
		/// <summary>
		/// A null _Uri is restored to the default before parsing; a malformed string makes the Uri
		/// constructor throw UriFormatException.
		/// </summary>
		public Uri GetUri()
		{
			if (_Uri == null)
				_Uri = "ipp://192.168.1.77:631";
			return new Uri(_Uri);
		}

		/// <summary>
		/// Stores the Uri's canonical text, which can differ from the text it was built from, and
		/// that text becomes the PortName key.
		/// </summary>
		public void SetUri(Uri value)
		{
			_Uri = value.ToString();
		}

		public string PortName
		{
			get { return _Uri; }
			set { _Uri = value; }
		}

		/// <summary>
		/// Passes this object itself, so the port sees later changes made to it.
		/// </summary>
		public override IPort CreatePort()
		{
			return new IPP(this);
		}

		private string _Uri = "ipp://192.168.1.77:631";
		public TOptionIPP()
		 : base()
		{
			TypeDePort = TypeDePort.IPP;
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
			get { return TypePortParam.IPP; }
		}

    /// <summary>
    /// Blocks on TestPortAsync and turns any failure, whether a missing test file, a refused
    /// connection or a rejected job, into false.
    /// </summary>
    public override bool TestPort()
    {
      try
      {
        TestPortAsync(GetUri()).Wait();
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Sends the contents of a fixed local file as a one-copy test job to the given URI. File.Open
    /// with FileMode.Open throws when the file is absent, before any request is made.
    /// </summary>
    public async Task TestPortAsync(Uri printerUri)
    {
			using (var client = new SharpIpp.SharpIppClient())
      using (FileStream stream = File.Open(@"C:\var\Polaris\tmp\zebrafic.txt", FileMode.Open))
			try
      {
				var request = new SharpIpp.Models.PrintJobRequest()
				{
					PrinterUri = printerUri,
					Document = stream,
					DocumentAttributes = new SharpIpp.Protocol.Models.DocumentAttributes
					{
						DocumentName = "Document Name",
						DocumentFormat = "application/octet-stream",
						Compression = SharpIpp.Protocol.Models.Compression.None,
						DocumentNaturalLanguage = "en"
					},
					NewJobAttributes = new SharpIpp.Protocol.Models.NewJobAttributes
					{
						Copies = 1,
						MultipleDocumentHandling = SharpIpp.Protocol.Models.MultipleDocumentHandling.SingleDocument,
						JobName = "Test Job",
						IppAttributeFidelity = false,
						Finishings = SharpIpp.Protocol.Models.Finishings.None,
						PageRanges = new SharpIpp.Protocol.Models.Range[] { new SharpIpp.Protocol.Models.Range(1, 1) },
						Sides = SharpIpp.Protocol.Models.Sides.OneSided,
						NumberUp = 1,
						OrientationRequested = SharpIpp.Protocol.Models.Orientation.Portrait,
						PrinterResolution = new SharpIpp.Protocol.Models.Resolution(600, 600, SharpIpp.Protocol.Models.ResolutionUnit.DotsPerInch),
						PrintQuality = SharpIpp.Protocol.Models.PrintQuality.Draft,
					}
				};
				var response = client.PrintJobAsync(request);

				// Attendre la fin de l'impression : une erreur ou un refus de l'imprimante fait échouer le test
				await response.ConfigureAwait(false);
			}
      finally
      {
        stream.Close();
      }
		}
  }
}
