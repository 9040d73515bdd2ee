// Tient lieu de la requête et de la réponse Print-Job de SharpIpp 0.10 (SharpIpp.Models) :
// seulement ce qu'appelle Port/Port/IPP.cs. Code propre, écrit d'après ses
// appelants et la spécification IPP (RFC 8010, RFC 8011), sans rien reprendre du vrai paquet.
using System;
using System.IO;
using SharpIpp.Protocol.Models;

namespace SharpIpp.Models
{
    /// <summary>Demande Print-Job : l'imprimante, le document et ses attributs.</summary>
    public class PrintJobRequest
    {
        public Uri PrinterUri { get; set; }
        public Stream Document { get; set; }   // lu depuis sa position courante
        public DocumentAttributes DocumentAttributes { get; set; }
        public NewJobAttributes NewJobAttributes { get; set; }
    }

    /// <summary>Ce que la réponse de l'imprimante porte (RFC 8011 §4.2.1.2).</summary>
    public class PrintJobResponse
    {
        /// <summary>
        /// StatusCode is a plain int here, where SharpIpp types it as IppStatusCode. SharpIpp's
        /// response also carries job-uri and the other returned attributes, not just these four.
        /// </summary>
        public int StatusCode { get; internal set; }   // 0x0000 successful-ok, ...
        public int RequestId { get; internal set; }
        public int? JobId { get; internal set; }       // job-id, s'il est dans la réponse
        public int? JobState { get; internal set; }    // job-state (3 pending ... 9 completed)
    }
}
