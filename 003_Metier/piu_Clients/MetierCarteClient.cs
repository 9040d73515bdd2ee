using System;
using System.Collections.Generic;

namespace piu_Clients
{
    /// <summary>
    /// Une carte client et son membre
    /// </summary>
    public class MetierCarteClient
    {
        private const string Issue = "Sale documents printed on a ticket printer";

        public class CodeCarte
        {
            public string Code;
        }

        public int GetMetaCartePointFlottantRestant(DateTime Date) { throw new NotImplementedException(Issue); }
        public string GetMembreMail1() { throw new NotImplementedException(Issue); }
        public List<CodeCarte> GetCodes() { throw new NotImplementedException(Issue); }
        public int GetCarteClientNPoint() { throw new NotImplementedException(Issue); }
        public decimal GetCarteClientVente() { throw new NotImplementedException(Issue); }
        public decimal GetCarteClientPRemise() { throw new NotImplementedException(Issue); }
        public int GetCarteClientNPassage() { throw new NotImplementedException(Issue); }
        public DateTime? GetCarteClientDateValidite() { throw new NotImplementedException(Issue); }
        public string GetMembreNom() { throw new NotImplementedException(Issue); }
        public string GetMembrePrenom() { throw new NotImplementedException(Issue); }
        public string GetMembreIdent() { throw new NotImplementedException(Issue); }
        public bool IsMembre() { throw new NotImplementedException(Issue); }
    }
}
