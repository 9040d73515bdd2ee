// Tient lieu du codage IPP de SharpIpp 0.10 : le codage binaire d'IPP/1.1 (RFC 8010 §3)
// d'une demande Print-Job et la lecture de sa réponse. Code propre, écrit d'après la
// spécification du protocole, sans rien reprendre du vrai paquet.
using System;
using System.IO;
using System.Text;
using SharpIpp.Models;
using SharpIpp.Protocol.Models;

namespace SharpIpp
{
    internal static class CodageIpp
    {
        // Délimiteurs de groupes (RFC 8010 §3.5.1)
        private const byte GroupeOperation = 0x01;
        private const byte GroupeTravail = 0x02;
        private const byte FinAttributs = 0x03;

        // Étiquettes de valeurs (RFC 8010 §3.5.2)
        private const byte Entier = 0x21;
        private const byte Booleen = 0x22;
        private const byte Enumere = 0x23;
        private const byte ValeurResolution = 0x32;
        private const byte Intervalle = 0x33;
        private const byte Nom = 0x42;
        private const byte MotCle = 0x44;
        private const byte ValeurUri = 0x45;
        private const byte JeuDeCaracteres = 0x47;
        private const byte Langue = 0x48;
        private const byte TypeMime = 0x49;

        private const short OperationPrintJob = 0x0002;

        /// <summary>Le corps complet de la requête HTTP : en-tête IPP, attributs, document.</summary>
        public static byte[] PrintJob(PrintJobRequest demande, int requestId)
        {
            var s = new MemoryStream();
            s.WriteByte(1);                     // version 1.1
            s.WriteByte(1);
            Ecrire16(s, OperationPrintJob);
            Ecrire32(s, requestId);

            var document = demande.DocumentAttributes;
            var travail = demande.NewJobAttributes;

            s.WriteByte(GroupeOperation);
            Texte(s, JeuDeCaracteres, "attributes-charset", "utf-8");
            Texte(s, Langue, "attributes-natural-language", "en");
            Texte(s, ValeurUri, "printer-uri", demande.PrinterUri.AbsoluteUri);
            if (travail?.JobName != null)
                Texte(s, Nom, "job-name", travail.JobName);
            if (travail?.IppAttributeFidelity != null)
                Attribut(s, Booleen, "ipp-attribute-fidelity", new[] { (byte)(travail.IppAttributeFidelity.Value ? 1 : 0) });
            if (document != null)
            {
                if (document.DocumentName != null)
                    Texte(s, Nom, "document-name", document.DocumentName);
                Texte(s, MotCle, "compression", EnMotCle(document.Compression));
                if (document.DocumentFormat != null)
                    Texte(s, TypeMime, "document-format", document.DocumentFormat);
                if (document.DocumentNaturalLanguage != null)
                    Texte(s, Langue, "document-natural-language", document.DocumentNaturalLanguage);
            }

            if (travail != null)
            {
                var attributsTravail = new MemoryStream();
                if (travail.Copies != null)
                    Attribut(attributsTravail, Entier, "copies", Octets32(travail.Copies.Value));
                if (travail.MultipleDocumentHandling != null)
                    Texte(attributsTravail, MotCle, "multiple-document-handling", EnMotCle(travail.MultipleDocumentHandling.Value));
                if (travail.Finishings != null)
                    Attribut(attributsTravail, Enumere, "finishings", Octets32((int)travail.Finishings.Value));
                if (travail.PageRanges != null)
                {
                    string nom = "page-ranges";     // 1setOf : les valeurs suivantes ont un nom vide
                    foreach (var r in travail.PageRanges)
                    {
                        var v = new MemoryStream();
                        Ecrire32(v, r.Lower);
                        Ecrire32(v, r.Upper);
                        Attribut(attributsTravail, Intervalle, nom, v.ToArray());
                        nom = "";
                    }
                }
                if (travail.Sides != null)
                    Texte(attributsTravail, MotCle, "sides", EnMotCle(travail.Sides.Value));
                if (travail.NumberUp != null)
                    Attribut(attributsTravail, Entier, "number-up", Octets32(travail.NumberUp.Value));
                if (travail.OrientationRequested != null)
                    Attribut(attributsTravail, Enumere, "orientation-requested", Octets32((int)travail.OrientationRequested.Value));
                if (travail.PrinterResolution != null)
                {
                    var r = travail.PrinterResolution.Value;
                    var v = new MemoryStream();
                    Ecrire32(v, r.Width);
                    Ecrire32(v, r.Height);
                    v.WriteByte((byte)r.Units);
                    Attribut(attributsTravail, ValeurResolution, "printer-resolution", v.ToArray());
                }
                if (travail.PrintQuality != null)
                    Attribut(attributsTravail, Enumere, "print-quality", Octets32((int)travail.PrintQuality.Value));
                if (attributsTravail.Length > 0)
                {
                    s.WriteByte(GroupeTravail);
                    attributsTravail.WriteTo(s);
                }
            }

            s.WriteByte(FinAttributs);
            demande.Document?.CopyTo(s);
            return s.ToArray();
        }

        /// <summary>Lit l'en-tête de la réponse et, dans le groupe du travail, job-id et job-state.</summary>
        public static PrintJobResponse LireReponse(byte[] o)
        {
            Verifier(o, 0, 8);
            var reponse = new PrintJobResponse
            {
                StatusCode = Lire16(o, 2),
                RequestId = Lire32(o, 4),
            };
            int i = 8;
            byte groupe = 0;
            string nom = null;
            while (true)
            {
                Verifier(o, i, 1);
                byte etiquette = o[i++];
                if (etiquette == FinAttributs)
                    break;
                if (etiquette < 0x10)           // début d'un groupe
                {
                    groupe = etiquette;
                    continue;
                }
                Verifier(o, i, 2);
                int longueurNom = Lire16(o, i);
                i += 2;
                Verifier(o, i, longueurNom + 2);
                if (longueurNom > 0)            // sinon : valeur de plus du même attribut
                    nom = Encoding.ASCII.GetString(o, i, longueurNom);
                i += longueurNom;
                int longueurValeur = Lire16(o, i);
                i += 2;
                Verifier(o, i, longueurValeur);
                // Only job-id and job-state are read, and only from the job group. Other returned
                // attributes such as job-uri and job-state-reasons are skipped, as are
                // operation-group attributes such as status-message. The SharpIpp response model
                // also carries these.
                if (groupe == GroupeTravail && longueurNom > 0 && longueurValeur == 4)
                {
                    if (nom == "job-id")
                        reponse.JobId = Lire32(o, i);
                    else if (nom == "job-state")
                        reponse.JobState = Lire32(o, i);
                }
                i += longueurValeur;
            }
            return reponse;
        }

        // "SingleDocument" -> "single-document"
        private static string EnMotCle(Enum valeur)
        {
            var mot = new StringBuilder();
            foreach (char c in valeur.ToString())
            {
                if (char.IsUpper(c) && mot.Length > 0)
                    mot.Append('-');
                mot.Append(char.ToLowerInvariant(c));
            }
            return mot.ToString();
        }

        private static void Texte(Stream s, byte etiquette, string nom, string valeur)
        {
            Attribut(s, etiquette, nom, Encoding.UTF8.GetBytes(valeur));
        }

        private static void Attribut(Stream s, byte etiquette, string nom, byte[] valeur)
        {
            byte[] n = Encoding.ASCII.GetBytes(nom);
            if (valeur.Length > short.MaxValue)
                throw new ArgumentException($"Valeur trop longue pour l'attribut IPP {nom}");
            s.WriteByte(etiquette);
            Ecrire16(s, n.Length);
            s.Write(n, 0, n.Length);
            Ecrire16(s, valeur.Length);
            s.Write(valeur, 0, valeur.Length);
        }

        private static byte[] Octets32(int v)
        {
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        private static void Ecrire16(Stream s, int v)
        {
            s.WriteByte((byte)(v >> 8));
            s.WriteByte((byte)v);
        }

        private static void Ecrire32(Stream s, int v)
        {
            s.Write(Octets32(v), 0, 4);
        }

        private static int Lire16(byte[] o, int i)
        {
            return (o[i] << 8) | o[i + 1];
        }

        private static int Lire32(byte[] o, int i)
        {
            return (o[i] << 24) | (o[i + 1] << 16) | (o[i + 2] << 8) | o[i + 3];
        }

        private static void Verifier(byte[] o, int i, int n)
        {
            if (i + n > o.Length)
                throw new InvalidDataException($"Réponse IPP tronquée ({o.Length} octets)");
        }
    }
}
