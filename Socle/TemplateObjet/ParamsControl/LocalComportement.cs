using System;
using TemplateObjet.ParamsControl.TypeParametre;

namespace TemplateObjet.ParamsControl
{
    /// <summary>
    /// Le comportement du poste que règlent les réglages de l'utilisateur
    /// </summary>
    public class LocalComportement
    {
        private readonly IParamsValues _Valeurs;

        public LocalComportement(IParamsValues Valeurs)
        {
            _Valeurs = Valeurs;
        }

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
            get { return new OptionVente(_Valeurs); }
        }
    }

    /// <summary>
    /// Les options de vente : modèles des messages et réglages des bons
    /// </summary>
    public class OptionVente
    {
        private readonly IParamsValues _Valeurs;

        public OptionVente(IParamsValues Valeurs)
        {
            _Valeurs = Valeurs;
        }

        public string ParamsMessageTicketPDF, ParamsMessageCartePrePPDF, ParamsMessageTicketServicePDF, ParamsMessageBonPDF;

        /// <summary>
        /// Les réglages d'impression d'un type de bon : ParamsBon&lt;type&gt;Titre, TextDebut, TextFin
        /// et Support (0 physique, 1 virtuel)
        /// </summary>
        public OptionsBon SelectParamBon(Enum TypeBon)
        {
            string cle = "ParamsBon" + TypeBon;
            return new OptionsBon
            {
                Titre = _Valeurs.GetString(cle + "Titre"),
                TextDebutTicket = _Valeurs.GetString(cle + "TextDebut"),
                TextFinTicket = _Valeurs.GetString(cle + "TextFin"),
                Support = (OptionsBon.TSupport)_Valeurs.GetInt32(cle + "Support")
            };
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
            Physique,
            Virtuel
        }

        public string Titre = "";
        public string TextDebutTicket = "";
        public string TextFinTicket = "";
        public TSupport Support;
    }
}
