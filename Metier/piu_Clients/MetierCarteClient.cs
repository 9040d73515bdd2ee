/*
 * Loads one client card, with its member's name, identity and first mail, and the card's codes,
 * then answers every getter from those in-memory rows without going back to the base. Charger is
 * the only place that fills both fields, so an instance built any other way has no data. Text
 * getters turn NULL into an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using piu_Ventes;
using RepGestionBase;

namespace piu_Clients
{
    /// <summary>
    /// Une carte client (carte) et son membre (membre) ; ses codes (codecarte)
    /// </summary>
    public class MetierCarteClient
    {
        public class CodeCarte
        {
            public string Code;
        }

        private Ligne _Carte;
        private List<CodeCarte> _Codes;

        /// <summary>
        /// Runs two queries: LireUne throws the not-found error when the card is missing, and the
        /// LEFT JOIN still loads a card that has no member, with the member columns then NULL.
        /// Codes come sorted by code; a card without codes gets an empty list.
        /// </summary>
        internal static MetierCarteClient Charger(ContexteMetier ContexteMetier, long No_Carte)
        {
            return new MetierCarteClient
            {
                _Carte = Ligne.LireUne(ContexteMetier, "SELECT c.*, m.no_membre AS membre, m.nom, m.prenom, m.ident, m.mail1 FROM carte c "
                    + "LEFT JOIN membre m USING (no_membre) WHERE c.no_carte = " + No_Carte, "Carte", No_Carte),
                _Codes = Ligne.Lire(ContexteMetier, "SELECT code FROM codecarte WHERE no_carte = " + No_Carte + " ORDER BY code")
                    .Select(l => new CodeCarte { Code = l.Val<string>("code") }).ToList()
            };
        }

        /// <summary>
        /// Les points de la carte encore valables à la date : aucun une fois la carte échue
        /// </summary>
        public int GetMetaCartePointFlottantRestant(DateTime Date)
        {
            DateTime? validite = GetCarteClientDateValidite();
            // Dates are compared by day only: a validity of the day before Date gives 0, while a
            // validity of Date itself still returns the full points whatever the hour. A card with
            // no validity date always keeps its points.
            return validite.HasValue && validite.Value.Date < Date.Date ? 0 : GetCarteClientNPoint();
        }

        /// <summary>
        /// The mail is an empty string for a card without a member, because the joined columns are
        /// NULL.
        /// </summary>
        public string GetMembreMail1() { return _Carte.Val<string>("mail1") ?? ""; }
        public List<CodeCarte> GetCodes() { return _Codes; }
        public int GetCarteClientNPoint() { return _Carte.Val<int>("npoint"); }
        public decimal GetCarteClientVente() { return _Carte.Val<decimal>("vente"); }
        public decimal GetCarteClientPRemise() { return _Carte.Val<decimal>("premise"); }
        public int GetCarteClientNPassage() { return _Carte.Val<int>("npassage"); }
        public DateTime? GetCarteClientDateValidite() { return _Carte.Val<DateTime?>("date_validite"); }
        public string GetMembreNom() { return _Carte.Val<string>("nom") ?? ""; }
        public string GetMembrePrenom() { return _Carte.Val<string>("prenom") ?? ""; }
        public string GetMembreIdent() { return _Carte.Val<string>("ident") ?? ""; }
        /// <summary>
        /// The alias membre is m.no_membre from the join, so this is true only when a membre row
        /// was actually found.
        /// </summary>
        public bool IsMembre() { return _Carte.Val<long?>("membre").HasValue; }
    }
}
