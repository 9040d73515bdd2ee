using System.Globalization;

namespace RepGestionBase
{
    /// <summary>
    /// Numéros des documents tels que la NF525 les montre
    /// </summary>
    public static class Signature
    {
        /// <summary>
        /// Le numéro interne d'un ticket dans le journal d'audit : T suivi de ses 13 chiffres
        /// </summary>
        public static string FormatNF525DocumentNoInterne(long No)
        {
            return "T" + No.FormatNF525DocumentTicket().PadLeft(13, '0');
        }

        /// <summary>
        /// Le numéro d'un ticket imprimé
        /// </summary>
        public static string FormatNF525DocumentTicket(this long No)
        {
            return No.ToString(CultureInfo.InvariantCulture);
        }
    }
}
