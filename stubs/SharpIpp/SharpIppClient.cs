// Tient lieu du client de SharpIpp 0.10 (SharpIpp.SharpIppClient) : seulement ce
// qu'appelle Port/Port/IPP.cs, c'est-à-dire Print-Job. La demande part pour
// de vrai, en IPP/1.1 sur HTTP (RFC 8010), avec System.Net.Http.HttpClient. Code propre,
// écrit d'après ses appelants et la spécification du protocole, sans rien reprendre du
// vrai paquet.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using SharpIpp.Models;

namespace SharpIpp
{
    public class SharpIppClient : IDisposable
    {
        private static int _DernierRequestId;
        private readonly HttpClient _Http = new HttpClient();

        public SharpIppClient()
        {
            _Http.DefaultRequestHeaders.ExpectContinue = false;
        }

        /// <summary>
        /// Envoie un Print-Job. Le document est lu avant le retour de l'appel : l'appelant
        /// peut le fermer sans attendre la tâche. Une réponse HTTP hors 2xx ou un statut IPP
        /// qui n'est pas un succès (>= 0x0100) fait échouer la tâche.
        /// </summary>
        public Task<PrintJobResponse> PrintJobAsync(PrintJobRequest request)
        {
            try
            {
                if (request == null)
                    throw new ArgumentNullException(nameof(request));
                if (request.PrinterUri == null)
                    throw new ArgumentException("PrinterUri manque", nameof(request));
                Uri http = VersHttp(request.PrinterUri);
                int id = Interlocked.Increment(ref _DernierRequestId);
                byte[] corps = CodageIpp.PrintJob(request, id);
                return EnvoyerAsync(request.PrinterUri, http, corps);
            }
            catch (Exception ex)
            {
                return Task.FromException<PrintJobResponse>(ex);
            }
        }

        private async Task<PrintJobResponse> EnvoyerAsync(Uri imprimante, Uri http, byte[] corps)
        {
            var contenu = new ByteArrayContent(corps);
            contenu.Headers.ContentType = new MediaTypeHeaderValue("application/ipp");
            using (var reponseHttp = await _Http.PostAsync(http, contenu).ConfigureAwait(false))
            {
                if (!reponseHttp.IsSuccessStatusCode)
                    throw new HttpRequestException(
                        $"L'imprimante {imprimante} a répondu HTTP {(int)reponseHttp.StatusCode} {reponseHttp.ReasonPhrase}");
                byte[] octets = await reponseHttp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                PrintJobResponse reponse = CodageIpp.LireReponse(octets);
                if (reponse.StatusCode >= 0x0100)
                    throw new InvalidOperationException(
                        $"L'imprimante {imprimante} a refusé le travail : statut IPP 0x{reponse.StatusCode:X4}");
                return reponse;
            }
        }

        /// <summary>ipp://hôte[:port]/chemin -> http://hôte:port/chemin (port 631 par défaut), ipps -> https.</summary>
        private static Uri VersHttp(Uri uri)
        {
            string schema = uri.Scheme.ToLowerInvariant();
            if (schema == "http" || schema == "https")
                return uri;
            if (schema != "ipp" && schema != "ipps")
                throw new ArgumentException($"Schéma d'adresse d'imprimante inconnu : {uri}");
            return new UriBuilder(uri)
            {
                Scheme = schema == "ipp" ? "http" : "https",
                Port = uri.IsDefaultPort || uri.Port < 0 ? 631 : uri.Port,
            }.Uri;
        }

        public void Dispose()
        {
            _Http.Dispose();
        }
    }
}
