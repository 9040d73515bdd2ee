// Tient lieu d'une imprimante réseau d'étiquettes ou de tickets (l'appareil). Elle écoute
// sur 127.0.0.1 seulement, sur deux ports :
//  - un port brut, comme le port 9100 des imprimantes (type de port IP) : chaque connexion
//    est un travail, tous les octets reçus jusqu'à ce que le client ferme, servis l'un après
//    l'autre ; une connexion qui n'envoie rien n'imprime rien et ne fait pas de fichier ;
//  - un port IPP (HTTP + IPP/1.1, type de port IPP) : voir Imprimante.Ipp.cs.
// Chaque travail va dans <dossier>/travail-<n>.raw ou .ipp, n sur 4 chiffres, un compteur
// commun aux deux ports qui part de 1 (ou, si le dossier a déjà des travail-*, du plus
// grand numéro qui s'y trouve). Le fichier est écrit sous un nom provisoire (.part) puis
// renommé ; il n'entre dans Travaux qu'une fois complet et fermé.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ImprimanteTest
{
    public sealed partial class Imprimante : IDisposable
    {
        private readonly object _Verrou = new object();
        private readonly List<string> _Travaux = new List<string>();
        private readonly HashSet<TcpClient> _Connexions = new HashSet<TcpClient>();
        private readonly List<Thread> _Ecoutes = new List<Thread>();
        private readonly int _PortRawDemande;
        private readonly int _PortIppDemande;
        private TcpListener _EcouteRaw;
        private TcpListener _EcouteIpp;
        private int _Compteur;
        private volatile bool _Arretee;

        /// <summary>Port 0 : un port libre, choisi au démarrage (voir PortRaw, PortIpp).</summary>
        public Imprimante(string dossier, int portRaw = 9100, int portIpp = 6310)
        {
            Dossier = Path.GetFullPath(dossier);
            _PortRawDemande = portRaw;
            _PortIppDemande = portIpp;
        }

        public string Dossier { get; }
        public int PortRaw { get; private set; }
        public int PortIpp { get; private set; }
        public Uri UriIpp => new Uri($"ipp://127.0.0.1:{PortIpp}/ipp/print");

        /// <summary>Levé (sur le fil de la connexion) pour chaque travail écrit, avec son chemin.</summary>
        public event Action<string> TravailRecu;

        /// <summary>Les chemins des travaux écrits jusqu'ici, dans l'ordre.</summary>
        public string[] Travaux
        {
            get { lock (_Verrou) return _Travaux.ToArray(); }
        }

        /// <summary>Attend qu'il y ait au moins <paramref name="nombre"/> travaux ; faux si le délai passe.</summary>
        public bool AttendreTravaux(int nombre, TimeSpan delai)
        {
            DateTime fin = DateTime.UtcNow + delai;
            lock (_Verrou)
            {
                while (_Travaux.Count < nombre)
                {
                    TimeSpan reste = fin - DateTime.UtcNow;
                    if (reste <= TimeSpan.Zero)
                        return false;
                    Monitor.Wait(_Verrou, reste);
                }
                return true;
            }
        }

        public void Demarrer()
        {
            if (_EcouteRaw != null)
                throw new InvalidOperationException("L'imprimante est déjà démarrée");
            Directory.CreateDirectory(Dossier);
            foreach (string f in Directory.GetFiles(Dossier, "travail-*"))
            {
                if (int.TryParse(Path.GetFileNameWithoutExtension(f).Substring(8), out int k))
                    _Compteur = Math.Max(_Compteur, k);
            }
            _EcouteRaw = Ecouter(_PortRawDemande, ServirRaw);
            PortRaw = ((IPEndPoint)_EcouteRaw.LocalEndpoint).Port;
            _EcouteIpp = Ecouter(_PortIppDemande, ServirIpp);
            PortIpp = ((IPEndPoint)_EcouteIpp.LocalEndpoint).Port;
        }

        public void Arreter()
        {
            _Arretee = true;
            _EcouteRaw?.Stop();
            _EcouteIpp?.Stop();
            lock (_Verrou)
            {
                foreach (TcpClient c in _Connexions)
                    c.Close();
                _Connexions.Clear();
            }
            foreach (Thread t in _Ecoutes)
                t.Join(2000);
        }

        public void Dispose()
        {
            Arreter();
        }

        private TcpListener Ecouter(int port, Action<TcpClient> servir)
        {
            var ecoute = new TcpListener(IPAddress.Loopback, port);
            ecoute.Start();
            var fil = new Thread(() => Accepter(ecoute, servir)) { IsBackground = true };
            _Ecoutes.Add(fil);
            fil.Start();
            return ecoute;
        }

        private void Accepter(TcpListener ecoute, Action<TcpClient> servir)
        {
            while (!_Arretee)
            {
                TcpClient client;
                try
                {
                    client = ecoute.AcceptTcpClient();
                }
                catch (Exception ex)
                {
                    if (!_Arretee)
                        Console.Error.WriteLine($"Imprimante : écoute arrêtée : {ex.Message}");
                    return;
                }
                lock (_Verrou)
                    _Connexions.Add(client);
                // le port brut imprime les travaux l'un après l'autre, dans l'ordre des connexions
                if (servir == ServirRaw)
                    Servir(client, servir);
                else
                    new Thread(() => Servir(client, servir)) { IsBackground = true }.Start();
            }
        }

        private void Servir(TcpClient client, Action<TcpClient> servir)
        {
            try
            {
                servir(client);
            }
            catch (Exception ex)
            {
                if (!_Arretee)
                    Console.Error.WriteLine($"Imprimante : connexion abandonnée : {ex.Message}");
            }
            finally
            {
                lock (_Verrou)
                    _Connexions.Remove(client);
                client.Close();
            }
        }

        private void ServirRaw(TcpClient client)
        {
            var donnees = new MemoryStream();
            client.GetStream().CopyTo(donnees);
            if (donnees.Length > 0 && !_Arretee)
                Enregistrer("raw", donnees.GetBuffer(), 0, (int)donnees.Length);
        }

        /// <summary>Écrit un travail et le rend visible ; rend son numéro.</summary>
        private int Enregistrer(string extension, byte[] octets, int debut, int longueur)
        {
            int n = Interlocked.Increment(ref _Compteur);
            string chemin = Path.Combine(Dossier, $"travail-{n:D4}.{extension}");
            string provisoire = chemin + ".part";
            using (FileStream f = File.Create(provisoire))
                f.Write(octets, debut, longueur);
            File.Move(provisoire, chemin);
            lock (_Verrou)
            {
                _Travaux.Add(chemin);
                Monitor.PulseAll(_Verrou);
            }
            TravailRecu?.Invoke(chemin);
            return n;
        }
    }
}
