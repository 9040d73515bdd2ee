using System;
using TemplateObjet.ParamsControl.TypeParametre;

namespace TemplateObjet.ParamsControl
{
    /// <summary>
    /// Le comportement du poste que règlent les réglages de l'utilisateur
    /// </summary>
    public partial class LocalComportement
    {
        private const string DocumentsVente = "Sale documents printed on a ticket printer";
        private const string DocumentsPDF = "Tickets, vouchers, services and prepaid cards as PDF and e-mail";

        /// <summary>
        /// Nombre de décimales des montants imprimés
        /// </summary>
        public int TailleDecimal
        {
            get { throw new NotImplementedException(DocumentsPDF); }
        }

        public OptionVente OptionVente
        {
            get { throw new NotImplementedException(DocumentsVente); }
        }
    }

    /// <summary>
    /// Les options de vente : modèles des messages et réglages des bons
    /// </summary>
    public class OptionVente
    {
        public string ParamsMessageTicketPDF, ParamsMessageCartePrePPDF, ParamsMessageTicketServicePDF, ParamsMessageBonPDF;

        public OptionsBon SelectParamBon(Enum TypeBon)
        {
            throw new NotImplementedException("Voucher, service, card, customer-label, bar-code, transfer and reservation documents");
        }
    }
}

namespace TemplateObjet.ParamsControl.TypeParametre
{
    /// <summary>
    /// Les réglages d'impression d'un type de bon
    /// </summary>
    public class OptionsBon
    {
        public enum TSupport
        {
            Physique
        }

        public string Titre = "";
        public string TextDebutTicket = "";
        public string TextFinTicket = "";
        public TSupport Support;
    }
}
