namespace MetierMailing
{
    /// <summary>
    /// Les réglages d'un mailing
    /// </summary>
    public class MailingParams
    {
    }

    /// <summary>
    /// Un filtre de sélection d'un mailing
    /// </summary>
    public class MailingFilter
    {
    }

    /// <summary>
    /// Ce qu'un mailing a sélectionné, par type de coordonnée
    /// </summary>
    public class InfoMailing
    {
    }
}

namespace Vega.PolarisMailing
{
    /// <summary>
    /// Une campagne de mailing
    /// </summary>
    public class Campaign
    {
    }

    /// <summary>
    /// L'envoi des SMS d'un mailing
    /// </summary>
    public class SendSMS
    {
    }
}
