using System;
using TemplateObjet.ParamsControl.TypeParametre;

namespace TemplateObjet.ParamsControl
{
    /// <summary>
    /// Le comportement du poste que règlent les réglages de l'utilisateur
    /// </summary>
    public partial class LocalComportement
    {
        private readonly IParamsValues _Valeurs;

        public LocalComportement(IParamsValues Valeurs)
        {
            _Valeurs = Valeurs;
        }

        /// <summary>
        /// Nombre de décimales des montants imprimés : le réglage TailleDecimal, 2 sans réglage
        /// </summary>
        public int TailleDecimal
        {
            get { return _Valeurs.GetString("TailleDecimal") == "" ? 2 : _Valeurs.GetInt32("TailleDecimal"); }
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

        /// <summary>
        /// Les modèles HTML des e-mails propres à l'utilisateur (vides : ceux de Polaris)
        /// </summary>
        public string ParamsMessageTicketPDF { get { return _Valeurs.GetString("ParamsMessageTicketPDF"); } }
        public string ParamsMessageCartePrePPDF { get { return _Valeurs.GetString("ParamsMessageCartePrePPDF"); } }
        public string ParamsMessageTicketServicePDF { get { return _Valeurs.GetString("ParamsMessageTicketServicePDF"); } }
        public string ParamsMessageBonPDF { get { return _Valeurs.GetString("ParamsMessageBonPDF"); } }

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
