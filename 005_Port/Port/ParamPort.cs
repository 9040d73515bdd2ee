using System;

namespace Port
{
    /// <summary>
    /// Pour chaque type de port (TypePortParam), la classe IEditPort de chaque document
    /// </summary>
    public static class ParamPort
    {
        public class DocumentsPort
        {
            public string Ticket, TicketCartePrePayerNF525, TicketService, BandCaisse, Cheque, Z, Tiroir, LogBand, Bon, BonCD,
                EditSaisieBarre, EditSaisieBarreWeb, EtiquetteBons, EtiquetteClient, EtiquetteCarteInterne, EditionDesVente,
                MessageDefectueux, TestImpressionTicket, TestImpressionEltron, ImpressionTransfert, ImpressionReservation;
        }

        public class OptionsPort
        {
            public DocumentsPort[] Assembly;
        }

        public static OptionsPort OptionPort
        {
            get { throw new NotImplementedException("Sale documents printed on a ticket printer"); }
        }
    }
}
