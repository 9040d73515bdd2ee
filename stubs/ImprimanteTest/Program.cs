// Tient lieu d'une imprimante réseau d'étiquettes ou de tickets, en programme :
//     mono ImprimanteTest.exe <dossier> [portRaw=9100] [portIpp=6310]
// (port 0 : un port libre). Affiche les deux ports écoutés sur 127.0.0.1, puis une ligne par
// travail reçu (chemin du fichier et taille). S'arrête quand une ligne est lue sur l'entrée
// standard (Entrée) ; si l'entrée standard est fermée ou vide (/dev/null, lancé en
// arrière-plan), tourne jusqu'à ce qu'on le tue.
using System;
using System.IO;
using System.Threading;

namespace ImprimanteTest
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int portRaw = 9100;
            int portIpp = 6310;
            if (args.Length < 1 || args.Length > 3
                || (args.Length > 1 && !int.TryParse(args[1], out portRaw))
                || (args.Length > 2 && !int.TryParse(args[2], out portIpp)))
            {
                Console.Error.WriteLine("Usage : ImprimanteTest.exe <dossier> [portRaw=9100] [portIpp=6310]");
                return 2;
            }
            using (var imprimante = new Imprimante(args[0], portRaw, portIpp))
            {
                imprimante.TravailRecu += chemin =>
                    Console.WriteLine($"Travail reçu : {chemin} ({new FileInfo(chemin).Length} octets)");
                imprimante.Demarrer();
                Console.WriteLine($"Port brut (IP) : 127.0.0.1:{imprimante.PortRaw}");
                Console.WriteLine($"Port IPP : {imprimante.UriIpp}");
                Console.WriteLine($"Travaux dans {imprimante.Dossier} ; Entrée pour arrêter.");
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
