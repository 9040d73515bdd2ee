// Tient lieu du port IPP d'une imprimante réseau (HTTP/1.1 + IPP/1.1, RFC 8010 et 8011).
// Un petit serveur HTTP sur TcpListener (HttpListener demande sous Mono des réglages
// d'adresses et de ports) : ligne de requête, en-têtes, corps par Content-Length ou en
// morceaux (chunked), « Expect: 100-continue » honoré. Le corps est une requête IPP :
// en-tête, groupes d'attributs jusqu'à end-of-attributes (0x03), puis le document.
//  - Print-Job (0x0002) : le document va dans travail-<n>.ipp ; réponse successful-ok avec
//    job-id n, job-uri, job-state 9 (completed) ;
//  - toute autre opération : server-error-operation-not-supported (0x0501).
// Une réponse par connexion, puis la connexion est fermée (Connection: close).
// Code propre, écrit d'après la spécification du protocole.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace ImprimanteTest
{
    public sealed partial class Imprimante
    {
        private void ServirIpp(TcpClient client)
        {
            client.ReceiveTimeout = 60000;
            NetworkStream reseau = client.GetStream();
            var entree = new BufferedStream(reseau);

            string ligne = LireLigne(entree);       // POST /ipp/print HTTP/1.1
            if (string.IsNullOrEmpty(ligne))
                return;
            var entetes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string entete;
            while (!string.IsNullOrEmpty(entete = LireLigne(entree)))
            {
                int p = entete.IndexOf(':');
                if (p > 0)
                    entetes[entete.Substring(0, p).Trim()] = entete.Substring(p + 1).Trim();
            }
            if (!ligne.StartsWith("POST ", StringComparison.Ordinal))
            {
                RepondreHttp(reseau, "405 Method Not Allowed", null);
                return;
            }
            if (entetes.TryGetValue("Expect", out string attente)
                && attente.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                Ecrire(reseau, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));

            byte[] corps = LireCorps(entree, entetes);
            if (corps.Length < 8)
            {
                RepondreHttp(reseau, "400 Bad Request", null);
                return;
            }
            // The two version bytes at offsets 0 and 1 are never read, so a request of any IPP
            // version is served. The operation attributes are not checked either. A real IPP/1.1
            // printer answers server-error-version-not-supported (0x0503) to a version it does not
            // support. It also rejects a request whose first attributes are not attributes-charset
            // and attributes-natural-language.
            int operation = Lire16(corps, 2);
            int requestId = Lire32(corps, 4);
            int debutDocument = FinDesAttributs(corps);
            // Only Print-Job is served. Get-Printer-Attributes, Validate-Job, Get-Jobs,
            // Get-Job-Attributes and Cancel-Job, which every IPP/1.1 printer must support, get
            // server-error-operation-not-supported here. A client that queries the printer before
            // sending fails against this stub.
            if (debutDocument < 0)
                RepondreHttp(reseau, "200 OK", ReponseIpp(0x0400, requestId, 0));   // client-error-bad-request
            else if (operation == 0x0002)
            {
                // The job is reported completed in the Print-Job response itself and nothing about
                // it is kept, unlike a real printer, whose job can later be queried or cancelled
                // through its job-uri.
                int n = Enregistrer("ipp", corps, debutDocument, corps.Length - debutDocument);
                RepondreHttp(reseau, "200 OK", ReponseIpp(0x0000, requestId, n));
            }
            else
                RepondreHttp(reseau, "200 OK", ReponseIpp(0x0501, requestId, 0));
        }

        /// <summary>Position qui suit end-of-attributes-tag, ou -1 si les attributs sont mal formés.</summary>
        private static int FinDesAttributs(byte[] o)
        {
            int i = 8;
            while (i < o.Length)
            {
                byte etiquette = o[i++];
                if (etiquette == 0x03)
                    return i;
                if (etiquette < 0x10)           // début d'un groupe d'attributs
                    continue;
                if (i + 2 > o.Length)
                    return -1;
                i += 2 + Lire16(o, i);          // nom
                if (i + 2 > o.Length)
                    return -1;
                i += 2 + Lire16(o, i);          // valeur
            }
            return -1;
        }

        /// <summary>Réponse IPP/1.1 ; le groupe du travail seulement si <paramref name="travail"/> > 0.</summary>
        private byte[] ReponseIpp(int statut, int requestId, int travail)
        {
            var s = new MemoryStream();
            s.WriteByte(1);
            s.WriteByte(1);
            s.Write(Octets32(statut), 2, 2);
            s.Write(Octets32(requestId), 0, 4);
            s.WriteByte(0x01);                                              // operation-attributes-tag
            Attribut(s, 0x47, "attributes-charset", Encoding.ASCII.GetBytes("utf-8"));
            Attribut(s, 0x48, "attributes-natural-language", Encoding.ASCII.GetBytes("en"));
            if (travail > 0)
            {
                s.WriteByte(0x02);                                          // job-attributes-tag
                Attribut(s, 0x21, "job-id", Octets32(travail));
                Attribut(s, 0x45, "job-uri", Encoding.ASCII.GetBytes($"ipp://127.0.0.1:{PortIpp}/jobs/{travail}"));
                Attribut(s, 0x23, "job-state", Octets32(9));                // completed
                Attribut(s, 0x44, "job-state-reasons", Encoding.ASCII.GetBytes("job-completed-successfully"));
            }
            s.WriteByte(0x03);                                              // end-of-attributes-tag
            return s.ToArray();
        }

        private static void RepondreHttp(Stream reseau, string statut, byte[] ipp)
        {
            var r = new StringBuilder();
            r.Append("HTTP/1.1 ").Append(statut).Append("\r\n");
            if (ipp != null)
                r.Append("Content-Type: application/ipp\r\n");
            r.Append("Content-Length: ").Append(ipp?.Length ?? 0).Append("\r\n");
            r.Append("Connection: close\r\n\r\n");
            Ecrire(reseau, Encoding.ASCII.GetBytes(r.ToString()));
            if (ipp != null)
                Ecrire(reseau, ipp);
        }

        private static byte[] LireCorps(Stream entree, Dictionary<string, string> entetes)
        {
            if (entetes.TryGetValue("Transfer-Encoding", out string codage)
                && codage.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                var corps = new MemoryStream();
                while (true)
                {
                    string taille = LireLigne(entree) ?? throw new IOException("Corps en morceaux tronqué");
                    int p = taille.IndexOf(';');        // extensions de morceau : ignorées
                    int n = Convert.ToInt32((p >= 0 ? taille.Substring(0, p) : taille).Trim(), 16);
                    if (n == 0)
                        break;
                    LireExactement(entree, corps, n);
                    LireLigne(entree);                  // CRLF après le morceau
                }
                while (!string.IsNullOrEmpty(LireLigne(entree)))
                {
                    // champs de fin (trailers) : ignorés
                }
                return corps.ToArray();
            }
            if (entetes.TryGetValue("Content-Length", out string longueur))
            {
                var corps = new MemoryStream();
                LireExactement(entree, corps, int.Parse(longueur));
                return corps.ToArray();
            }
            return new byte[0];
        }

        private static void LireExactement(Stream entree, Stream sortie, int n)
        {
            var tampon = new byte[81920];
            while (n > 0)
            {
                int lu = entree.Read(tampon, 0, Math.Min(n, tampon.Length));
                if (lu <= 0)
                    throw new IOException("Corps HTTP tronqué");
                sortie.Write(tampon, 0, lu);
                n -= lu;
            }
        }

        /// <summary>Une ligne terminée par LF (le CR qui précède est ôté) ; null en fin de flux.</summary>
        private static string LireLigne(Stream entree)
        {
            var ligne = new StringBuilder();
            int c;
            while ((c = entree.ReadByte()) >= 0 && c != '\n')
            {
                if (ligne.Length > 8192)
                    throw new IOException("Ligne HTTP trop longue");
                ligne.Append((char)c);
            }
            if (c < 0 && ligne.Length == 0)
                return null;
            return ligne.ToString().TrimEnd('\r');
        }

        private static void Attribut(Stream s, byte etiquette, string nom, byte[] valeur)
        {
            s.WriteByte(etiquette);
            s.Write(Octets32(nom.Length), 2, 2);
            s.Write(Encoding.ASCII.GetBytes(nom), 0, nom.Length);
            s.Write(Octets32(valeur.Length), 2, 2);
            s.Write(valeur, 0, valeur.Length);
        }

        private static void Ecrire(Stream s, byte[] octets)
        {
            s.Write(octets, 0, octets.Length);
            s.Flush();
        }

        private static byte[] Octets32(int v)
        {
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        private static int Lire16(byte[] o, int i)
        {
            return (o[i] << 8) | o[i + 1];
        }

        private static int Lire32(byte[] o, int i)
        {
            return (o[i] << 24) | (o[i + 1] << 16) | (o[i + 2] << 8) | o[i + 3];
        }
    }
}
