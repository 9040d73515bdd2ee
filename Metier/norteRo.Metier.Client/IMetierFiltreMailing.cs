using System;
using System.Collections.Generic;
using Filters;
using MetierMailing;
using RepGestionBase;
using RepMetier;
using TemplateObjet.ParamsControl;
using Vega.PolarisMailing;

namespace norteRo.Metier.Client
{

    /// <summary>
    /// Interface pour les clients qui sont dans la licence stock , il peuvent manipuler les mailing
    /// De plus si ils supportent l'envoi directement alors SupportEnvoie sera à true et pourront utiliser l'envoi
    /// </summary>
    public interface IMetierFiltreMailing
    {
        MailingParams GetMailingParams();

        /// <summary>
        /// The result is a List, but changes should go through RemoveFilters and AddFilters.
        /// </summary>
        List<MailingFilter> GetMailingFilters();

        void RemoveFilters(MailingFilter MailingFilter);

        void AddFilters(bool Add, FilterComponent FilterComponent, IParamsValues ParamsValues);

        /// <summary>
        /// le nombre de selection trouvé par mailing
        /// </summary>
        /// <param name="ContexteMetier"> le contexte metier.</param>
        /// <param name="ReCalculSelection"> forçage du recalcul de la selection. </param>
        /// <param name="DateCloture"> donnée de selection. </param>
        /// <returns>
        /// La liste des <see cref="InfoMailing" /> / type de coordonnée trouvées.
        /// </returns>
        List<InfoMailing> GetInfoMailing(ContexteMetier ContexteMetier, bool ReCalculSelection = false, DateTime? DateCloture = null);

        bool CheckData(ContexteMetier ContexteMetier, EventHandler<CMetier.CheckDataEventArgs> EvCheckData);

        void InitSMS(ContexteMetier ContexteMetier);

        void Sauvegarde(ContexteMetier ContexteMetier, bool reload = false);

        /// <summary>
        /// Pour le courier :
        /// Passe en statut exporter et prepare l'envoi a l'export.
        /// </summary>
        /// <returns>
        /// La Campagne en détail.
        /// </returns>
        Campaign SetEnvoiPublicPostage(ContexteMetier ContexteMetier, string Corps, DateTime? ExpeditionDate = null, bool EnvoiAuto = false);

        void SetMailingLibelle(string Libelle);

        void SetMailingDateExp(DateTime DateExp);

        /// <summary>
        /// Sending is only offered when SupportEnvoie is true.
        /// </summary>
        SendSMS SendSMS { get; }

        /// <summary>
        /// Indique si ce client supporte l'envoi
        /// </summary>
        bool SupportEnvoie { get; }
    }
}
