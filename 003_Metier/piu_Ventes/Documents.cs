using System;
using System.IO;
using RepGestionBase;

namespace piu_Ventes
{
    internal static class Issue
    {
        internal const string AutresDocuments = "Voucher, service, card, customer-label, bar-code, transfer and reservation documents";
    }

    /// <summary>
    /// Une carte pré-payée
    /// </summary>
    public class MetierCPCarte
    {
        public decimal GetCPCarteValeur() { throw new NotImplementedException(Issue.AutresDocuments); }
        public DateTime? GetCPCarteDateValidite() { throw new NotImplementedException(Issue.AutresDocuments); }
        public DateTime GetCPCarteDateDepart() { throw new NotImplementedException(Issue.AutresDocuments); }
        public string GetCodeCode() { throw new NotImplementedException(Issue.AutresDocuments); }
        public long? GetCPCarteNoCPCarte() { throw new NotImplementedException(Issue.AutresDocuments); }
    }

    /// <summary>
    /// Un bon (avoir, bon d'achat, bon cadeau...)
    /// </summary>
    public class MetierBon
    {
        [Flags]
        public enum BonFlag
        {
            OffreCommercial = 1,
            Cadeau = 2
        }

        public enum TypeBon
        {
        }

        public BonFlag GetBonFlag() { throw new NotImplementedException(Issue.AutresDocuments); }
        public long? GetBonNoBon() { throw new NotImplementedException(Issue.AutresDocuments); }
        public TypeBon GetBonTypeBon() { throw new NotImplementedException(Issue.AutresDocuments); }
        public bool IsPourcentage() { throw new NotImplementedException(Issue.AutresDocuments); }
        public decimal GetBonMontant() { throw new NotImplementedException(Issue.AutresDocuments); }
        public decimal? GetBonP100() { throw new NotImplementedException(Issue.AutresDocuments); }
        public DateTime? GetBonDateValidite() { throw new NotImplementedException(Issue.AutresDocuments); }
        public DateTime GetBonDateEmis() { throw new NotImplementedException(Issue.AutresDocuments); }
        public string GetBonCode() { throw new NotImplementedException(Issue.AutresDocuments); }
        public void CompteImpression(ContexteMetier ContexteMetier) { throw new NotImplementedException(Issue.AutresDocuments); }
    }

    /// <summary>
    /// Le suivi d'un service vendu (retouche, réparation...)
    /// </summary>
    public class MetierSuiviService
    {
        public long GetTSSuivieNoTSParams() { throw new NotImplementedException(Issue.AutresDocuments); }
        public string[] GetTSSuivieNoteClients() { throw new NotImplementedException(Issue.AutresDocuments); }
        public DateTime? GetTSSuivieDateRecuperation() { throw new NotImplementedException(Issue.AutresDocuments); }
        public long GetTSSuivieNoTSSuivis() { throw new NotImplementedException(Issue.AutresDocuments); }
        public DateTime GetTSSuivieDateCreation() { throw new NotImplementedException(Issue.AutresDocuments); }
        public DateTime? GetTSSuivieDateEnvoie() { throw new NotImplementedException(Issue.AutresDocuments); }
        public DateTime? GetTSSuivieDateRetour() { throw new NotImplementedException(Issue.AutresDocuments); }
    }

    /// <summary>
    /// Un type de service et le texte de son ticket
    /// </summary>
    public class MetierTicketService
    {
        public class Service
        {
            public string Titre, TextTicket;
        }

        public static MetierTicketService LoadFromTicketService(ContexteMetier ContexteMetier, string No_TSParams) { throw new NotImplementedException(Issue.AutresDocuments); }

        public Service InfoService { get { throw new NotImplementedException(Issue.AutresDocuments); } }
    }
}

namespace piu_Ventes.CdeClient
{
    /// <summary>
    /// Une commande client
    /// </summary>
    public class MetierCdeClient
    {
        public enum TypeCdeClient
        {
            Devis,
            InternetBon,
            BonCommande,
            BonReservation
        }
    }
}

namespace norteRo.Metier.Fournisseur
{
    /// <summary>
    /// Les photos d'une séquence
    /// </summary>
    public static class MetierSequencePhoto
    {
        public static Stream GetPhotoStream(ContexteMetier ContexteMetier, ulong No_Photo)
        {
            throw new NotImplementedException("Tickets, vouchers, services and prepaid cards as PDF and e-mail");
        }
    }
}
