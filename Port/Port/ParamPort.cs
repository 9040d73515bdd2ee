/*
 * Maps each port type to the document classes that print on it, given as assembly-qualified type
 * names of the form "Namespace.Class, Assembly". A single DocumentsPort holds one name per
 * document. OptionPort repeats that same object once for every TypePortParam value, so every port
 * type resolves each document to the same class.
 */
using System;
using System.Linq;

namespace Port
{
    /// <summary>
    /// Pour chaque type de port (TypePortParam), la classe IEditPort de chaque document
    /// </summary>
    public static class ParamPort
    {
        /// <summary>
        /// One string per document; EditSaisieBarre and EditSaisieBarreWeb both name
        /// EtiquettesSaisie.
        /// </summary>
        public class DocumentsPort
        {
            public string Ticket, TicketCartePrePayerNF525, TicketService, BandCaisse, Cheque, Z, Tiroir, LogBand, Bon, BonCD,
                EditSaisieBarre, EditSaisieBarreWeb, EtiquetteBons, EtiquetteClient, EtiquetteCarteInterne, EditionDesVente,
                MessageDefectueux, TestImpressionTicket, TestImpressionEltron, ImpressionTransfert, ImpressionReservation;
        }

        public class OptionsPort
        {
            /// <summary>
            /// One entry per port type, in the order Enum.GetValues returns, which is ascending
            /// underlying value.
            /// </summary>
            public DocumentsPort[] Assembly;
        }

        /// <summary>
        /// Les documents, par le nom qualifié de leur classe ; une classe par document sert tous
        /// les types de port.
        /// </summary>
        private static readonly DocumentsPort Documents = new DocumentsPort
        {
            Ticket = "Port.Documents.Ticket, Port",
            BandCaisse = "Port.Documents.BandeCaisse, Port",
            Cheque = "Port.Documents.Cheque, Port",
            Z = "Port.Documents.Z, Port",
            Tiroir = "Port.Documents.Tiroir, Port",
            LogBand = "Port.Documents.LogBand, Port",
            EditionDesVente = "Port.Documents.EditionDesVentes, Port",
            MessageDefectueux = "Port.Documents.MessageDefectueux, Port",
            TestImpressionTicket = "Port.Documents.TestImpressionTicket, Port",
            Bon = "Port.Documents.Bon, Port",
            BonCD = "Port.Documents.BonCD, Port",
            TicketService = "Port.Documents.TicketService, Port",
            TicketCartePrePayerNF525 = "Port.Documents.TicketCartePrePayee, Port",
            EtiquetteCarteInterne = "Port.Documents.EtiquetteCarteInterne, Port",
            EtiquetteClient = "Port.Documents.EtiquetteClient, Port",
            EditSaisieBarre = "Port.Documents.EtiquettesSaisie, Port",
            EditSaisieBarreWeb = "Port.Documents.EtiquettesSaisie, Port",
            ImpressionTransfert = "Port.Documents.Transfert, Port",
            ImpressionReservation = "Port.Documents.Reservation, Port",
            TestImpressionEltron = "Port.Documents.TestImpressionEltron, Port",
            EtiquetteBons = "Port.Documents.EtiquettesBons, Port"
        };

        /// <summary>
        /// Static initializers run in textual order, so Documents is already built when this runs.
        /// Select hands back the same reference for every entry, so changing a field through one
        /// entry changes it for all port types.
        /// </summary>
        public static OptionsPort OptionPort { get; } = new OptionsPort
        {
            Assembly = Enum.GetValues(typeof(TypePortParam)).Cast<TypePortParam>().Select(t => Documents).ToArray()
        };
    }
}
