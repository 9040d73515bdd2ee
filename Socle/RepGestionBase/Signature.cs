using System;

namespace RepGestionBase
{
    /// <summary>
    /// Numéros des documents tels que la NF525 les montre
    /// </summary>
    public static class Signature
    {
        private const string Issue = "Sale documents printed on a ticket printer";

        public static string FormatNF525DocumentNoInterne(long No)
        {
            throw new NotImplementedException(Issue);
        }

        public static string FormatNF525DocumentTicket(this long No)
        {
            throw new NotImplementedException(Issue);
        }
    }
}
