/*
 * Tests the printer ports against an in-process test printer that stores each received job as a
 * file. Each test gets its own temporary folder, starts a printer in it, and then stops it and
 * deletes the folder in Dispose. A TOptionPort subclass describes a port and creates its IPort,
 * which is opened, written and closed. Travail waits for a job by rank and returns its content, so
 * the asserts compare what was written with what arrived. The last test checks that each option
 * type survives an XML round trip through SerialiseurOption.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ImprimanteTest;
using Port;
using Xunit;

namespace Polaris.Tests
{
    public sealed class PortTests : IDisposable
    {
        /// <summary>
        /// A random suffix keeps each test's folder separate from the others.
        /// </summary>
        readonly string Dossier = Path.Combine(Path.GetTempPath(), "polaris_ports_" + Guid.NewGuid().ToString("N"));
        readonly Imprimante Imprimante;

        public PortTests()
        {
            Imprimante = new Imprimante(Path.Combine(Dossier, "recus"), 0, 0);
            Imprimante.Demarrer();
        }

        public void Dispose()
        {
            Imprimante.Dispose();
            Directory.Delete(Dossier, true);
        }

        /// <summary>
        /// Opens, writes and closes a fresh port; the data reaches the printer by the time the port
        /// closes.
        /// </summary>
        static void Ecrire(TOptionPort option, string texte)
        {
            IPort port = option.CreatePort();
            port.Open();
            port.Write(texte);
            port.Close();
        }

        string Travail(int rang)
        {
            // Waits up to 10 seconds for rank+1 jobs, so that job number rank exists before its
            // file is read.
            Assert.True(Imprimante.AttendreTravaux(rang + 1, TimeSpan.FromSeconds(10)));
            return File.ReadAllText(Imprimante.Travaux[rang]);
        }

        [Fact]
        public void IpEnvoieLesOctetsALImprimanteParTcp()
        {
            Ecrire(new TOptionIP { PortName = "http://127.0.0.1:" + Imprimante.PortRaw }, "ticket IP");
            Assert.Equal("ticket IP", Travail(0));
        }

        [Fact]
        public void DeuxUtilisateursPartagentLePortQueLeDernierFerme()
        {
            TOptionIP option = new TOptionIP { PortName = "http://127.0.0.1:" + Imprimante.PortRaw };
            IPort premier = option.CreatePort(), second = option.CreatePort();
            premier.Open();
            second.Open();
            premier.Write("un ");
            second.Write("deux");
            premier.Close();
            // Closing the first user must send nothing: no job arrives within half a second.
            Assert.False(Imprimante.AttendreTravaux(1, TimeSpan.FromMilliseconds(500)));
            Assert.True(second.IsOpen);
            second.Close();
            // Both writes arrive as one job when the last user closes.
            Assert.Equal("un deux", Travail(0));
        }

        [Fact]
        public void IppEnvoieUnTravailALaFermetureEtParBlocAuDelaDe100Ko()
        {
            TOptionIPP option = new TOptionIPP();
            option.SetUri(Imprimante.UriIpp);
            IPort port = option.CreatePort();
            port.Open();
            // 110 KB is over the 100 KB block size named by the test, so FlushBlock sends it as a
            // job of its own.
            string bloc = new string('E', 110 * 1024);
            port.Write(bloc);
            port.FlushBlock();
            Assert.Equal(bloc, Travail(0));
            port.Write("fin");
            port.Close();
            // The remainder written after the flush becomes the second job, sent at Close.
            Assert.Equal("fin", Travail(1));
        }

        [Fact]
        public void IppReessaieLeTravailJusquAuRetourDeLImprimante()
        {
            TOptionIPP option = new TOptionIPP();
            option.SetUri(Imprimante.UriIpp);
            // The first printer is stopped, and a second one is prepared on the same IPP port and
            // started 5 seconds later.
            Imprimante.Arreter();
            using (Imprimante relancee = new Imprimante(Imprimante.Dossier, 0, Imprimante.PortIpp))
            {
                IPort port = option.CreatePort();
                port.Open();
                port.Write("etiquette");
                Task.Delay(5000).ContinueWith(t => relancee.Demarrer());
                // Close runs on a task and must finish within 30 seconds, so it keeps retrying
                // until the printer is back.
                Assert.True(Task.Run(() => port.Close()).Wait(30000));
                // The retries must end in exactly one job.
                Assert.Equal("etiquette", File.ReadAllText(Assert.Single(relancee.Travaux)));
            }
        }

        [Fact]
        public void IppTestPortDitSiLImprimanteAPrisLeTravail()
        {
            const string fichier = @"C:\var\Polaris\tmp\zebrafic.txt";     // sous Linux, un nom du dossier courant
            File.WriteAllText(fichier, "test");
            try
            {
                TOptionIPP option = new TOptionIPP();
                option.SetUri(Imprimante.UriIpp);
                // TestPort sends the test file as a job and returns true once the printer has
                // taken it.
                Assert.True(option.TestPort());
                Assert.Equal("test", Travail(0));
                Imprimante.Arreter();
                // With the printer stopped, TestPort returns false.
                Assert.False(option.TestPort());
            }
            finally
            {
                File.Delete(fichier);
            }
        }

        [Fact]
        public void UnPortQuiNeSOuvrePasSOuvreEncoreDUnAutreFil()
        {
            // Each of the four ports points at an address or path with nothing behind it.
            IPort[] ports = { new TOptionIP { PortName = "http://127.0.0.1:1" }.CreatePort(), new TOptionIPP { PortName = "127.0.0.1:6310" }.CreatePort(),
                new TOptionLPT { PortName = Path.Combine(Dossier, "absent", "lpt1") }.CreatePort(), new TOptionRS232 { PortName = Path.Combine(Dossier, "ttyAbsent") }.CreatePort() };
            foreach (IPort port in ports)
            {
                Assert.ThrowsAny<Exception>(() => port.Open());
                // A second Open from another thread must also throw within 5 seconds instead of
                // blocking.
                Assert.True(Task.Run(() => Assert.ThrowsAny<Exception>(() => port.Open())).Wait(5000), port.GetType().Name);
            }
        }

        [Fact]
        public void LptEcritDansLeFichierDeSonNom()
        {
            string fichier = Path.Combine(Dossier, "lpt1");
            Ecrire(new TOptionLPT { PortName = fichier }, "étiquette");
            Assert.Equal("étiquette", File.ReadAllText(fichier));
        }

        [Fact]
        public void Rs232TraverseUnePaireDePseudoTerminaux()
        {
            string a = Path.Combine(Dossier, "ttyA"), b = Path.Combine(Dossier, "ttyB");
            // socat links two pseudo-terminals, so what is written to one can be read from the
            // other.
            using (Process socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={a} pty,raw,echo=0,link={b}") { UseShellExecute = false }))
            {
                try
                {
                    // Waits up to 50 × 100 ms = 5 seconds for both links to appear.
                    for (int i = 0; i < 50 && !(File.Exists(a) && File.Exists(b)); i++)
                        Thread.Sleep(100);
                    string option = Path.Combine(Dossier, "rs232.xml");
                    // The writer runs in a separate mono process, which reads its port from this
                    // XML option file.
                    File.WriteAllText(option, new SerialiseurOption(new TOptionRS232 { PortName = a }).ToXML());
                    // The reader end is opened before the writer starts.
                    using (FileStream lecteur = new FileStream(b, FileMode.Open, FileAccess.Read))
                    {
                        // le SerialPort de Mono règle les lignes modem, qu'un pseudo-terminal n'a pas : voir stubs/LignesModem
                        ProcessStartInfo exemple = new ProcessStartInfo("mono", $"Exemple.exe x port-ecrire \"{option}\" \"ticket RS232\"")
                            { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
                        // Preloads the library that supplies the modem lines a pseudo-terminal
                        // lacks.
                        exemple.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "liblignesmodem.so");
                        using (Process ecrivain = Process.Start(exemple))
                            Assert.True(ecrivain.WaitForExit(30000) && ecrivain.ExitCode == 0);
                        byte[] recu = new byte["ticket RS232".Length];
                        // Read can return fewer bytes than asked, so it loops until all 12 bytes
                        // have arrived.
                        for (int lus = 0; lus < recu.Length;)
                            lus += lecteur.Read(recu, lus, recu.Length - lus);
                        Assert.Equal("ticket RS232", Encoding.ASCII.GetString(recu));
                    }
                }
                finally
                {
                    // socat is killed even when an assert fails, so it does not outlive the test.
                    socat.Kill();
                }
            }
        }

        [Fact]
        public void UsbNOuvrePasIciEtNImprimeRien()
        {
            Assert.ThrowsAny<Exception>(() => Ecrire(new TOptionUSB { DiversUSB = "Zebra" }, "rien"));
            // The failed USB write must leave no job at the printer.
            Assert.Empty(Imprimante.Travaux);
        }

        [Fact]
        public void ChaqueOptionSurvitAuXmlDeSerialiseurOption()
        {
            TOptionPort[] options =
            {
                new TOptionPort(), new TOptionRS232 { PortName = "/dev/ttyS1", BaudRate = 19200 },
                new TOptionLPT { PortName = "/tmp/lpt" }, new TOptionUSB { DiversUSB = "Zebra" },
                new TOptionPrinterDriver(), new TOptionIP { PortName = "http://127.0.0.1:9101/" },
                new TOptionIPP { PortName = "ipp://127.0.0.1:631/ipp" }
            };
            foreach (TOptionPort option in options)
            {
                // Goes through the type converter of SerialiseurOption, the same path as a
                // property-grid string.
                string xml = (string)System.ComponentModel.TypeDescriptor.GetConverter(typeof(SerialiseurOption))
                    .ConvertToString(new SerialiseurOption(option));
                TOptionPort relue = SerialiseurOption.LoadFromXML(xml).OptionPort;
                Assert.Equal(option.GetType(), relue.GetType());
                Assert.Equal(option.TypeDePort, relue.TypeDePort);
                // ParamToString compares the port settings, such as the RS232 baud rate, after the
                // reload.
                Assert.Equal(option.ParamToString(), relue.ParamToString());
            }
            // The default payment-terminal option reloads as an RS232 port.
            Assert.Equal(TypeDePort.RS232, SerialiseurOption.LoadFromXML(SerialiseurOption.DefaultTPE.ToXML()).OptionPort.TypeDePort);
            // XML with another root element loads as null rather than throwing.
            Assert.Null(SerialiseurOption.LoadFromXML("<TravailImpressionPlanche/>"));
        }
    }
}
