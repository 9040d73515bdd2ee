/*
 * Wraps single rows of the prepaid card, voucher, service follow-up, service type, customer order
 * and photo tables as read-mostly objects, each loaded by a static method through Ligne.LireUne,
 * which throws the not-found error when the row is missing. Getters read columns through
 * Ligne.Val, so a NULL column gives the type's default, and text getters give an empty string.
 * Numeric ids are concatenated into the SQL as plain numbers. The only write is
 * MetierBon.CompteImpression, which updates the base through the replicator and then mirrors the
 * new count in the loaded row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using RepGestionBase;
using RepGestionBase.Replication;

namespace piu_Ventes
{
    /// <summary>
    /// Une carte pré-payée (cpcarte) : sa valeur, sa période de validité, son code
    /// </summary>
    public class MetierCPCarte
    {
        private Ligne _CPCarte;

        public static MetierCPCarte Charger(ContexteMetier ContexteMetier, long No_CPCarte)
        {
            return new MetierCPCarte { _CPCarte = Ligne.LireUne(ContexteMetier, "SELECT * FROM cpcarte WHERE no_cpcarte = " + No_CPCarte, "Carte pré-payée", No_CPCarte) };
        }

        public decimal GetCPCarteValeur() { return _CPCarte.Val<decimal>("valeur"); }
        public DateTime? GetCPCarteDateValidite() { return _CPCarte.Val<DateTime?>("date_validite"); }
        public DateTime GetCPCarteDateDepart() { return _CPCarte.Val<DateTime>("date_depart"); }
        public string GetCodeCode() { return _CPCarte.Val<string>("code") ?? ""; }
        public long? GetCPCarteNoCPCarte() { return _CPCarte.Val<long?>("no_cpcarte"); }
    }

    /// <summary>
    /// Un bon (bon) : avoir, bon d'achat ou de réduction, d'un montant ou d'un pourcentage
    /// </summary>
    public class MetierBon
    {
        /// <summary>
        /// Flags combine bitwise: 3 means both a commercial offer and a gift.
        /// </summary>
        [Flags]
        public enum BonFlag
        {
            OffreCommercial = 1,
            Cadeau = 2
        }

        public enum TypeBon
        {
            /// <summary>
            /// The descriptions are display labels; the number is what the type_bon column stores.
            /// </summary>
            [Description("Avoir")]
            Avoir = 0,
            [Description("Bon d'achat")]
            BonAchat = 1,
            [Description("Bon de réduction")]
            BonReduction = 2
        }

        private readonly Ligne _Bon;

        /// <summary>
        /// Internal so MetierDebit.GetBonDebit can wrap rows it has already read without a second
        /// query.
        /// </summary>
        internal MetierBon(Ligne Bon)
        {
            _Bon = Bon;
        }

        public static MetierBon Charger(ContexteMetier ContexteMetier, long No_Bon)
        {
            return new MetierBon(Ligne.LireUne(ContexteMetier, "SELECT * FROM bon WHERE no_bon = " + No_Bon, "Bon", No_Bon));
        }

        /// <summary>
        /// A NULL flag column reads as 0, meaning no flag set.
        /// </summary>
        public BonFlag GetBonFlag() { return (BonFlag)_Bon.Val<int>("flag"); }
        public long? GetBonNoBon() { return _Bon.Val<long?>("no_bon"); }
        public TypeBon GetBonTypeBon() { return (TypeBon)_Bon.Val<int>("type_bon"); }
        /// <summary>
        /// A voucher counts as a percentage as soon as p100 is set, whatever montant holds.
        /// </summary>
        public bool IsPourcentage() { return GetBonP100().HasValue; }
        public decimal GetBonMontant() { return _Bon.Val<decimal>("montant"); }
        public decimal? GetBonP100() { return _Bon.Val<decimal?>("p100"); }
        public DateTime? GetBonDateValidite() { return _Bon.Val<DateTime?>("date_validite"); }
        public DateTime GetBonDateEmis() { return _Bon.Val<DateTime>("date_emis"); }
        public string GetBonCode() { return _Bon.Val<string>("code") ?? ""; }

        /// <summary>
        /// Compte une impression du bon en base
        /// </summary>
        public void CompteImpression(ContexteMetier ContexteMetier)
        {
            // Reads the current count from the base rather than the loaded row, so prints counted
            // elsewhere since loading are included: a stored 2 becomes 3. Throws if the voucher
            // has since disappeared.
            int nb = Ligne.LireUne(ContexteMetier, "SELECT nb_impression FROM bon WHERE no_bon = " + GetBonNoBon(), "Bon", GetBonNoBon()).Val<int>("nb_impression") + 1;
            // The update is keyed by the voucher number as text and goes to the replicator as one
            // batch at high priority.
            Ligne.Ecrire(ContexteMetier, new InstructionUpdate("bon", new[] { new Field("nb_impression", nb) }, GetBonNoBon().ToString()));
            // Keeps the in-memory row equal to what was just written, so later getters see the new
            // count.
            _Bon["nb_impression"] = nb;
        }
    }

    /// <summary>
    /// Le suivi d'un service vendu (tssuivi : retouche, réparation...) : ses notes et ses dates
    /// </summary>
    public class MetierSuiviService
    {
        private readonly Ligne _Suivi;

        internal MetierSuiviService(Ligne Suivi)
        {
            _Suivi = Suivi;
        }

        public static MetierSuiviService Charger(ContexteMetier ContexteMetier, long No_TSSuivi)
        {
            return new MetierSuiviService(Ligne.LireUne(ContexteMetier, "SELECT * FROM tssuivi WHERE no_tssuivi = " + No_TSSuivi, "Service", No_TSSuivi));
        }

        public long GetTSSuivieNoTSParams() { return _Suivi.Val<long>("no_tsparams"); }
        /// <summary>
        /// NULL notes give an empty array, so callers can loop without a null check.
        /// </summary>
        public string[] GetTSSuivieNoteClients() { return _Suivi.Val<string[]>("note_clients") ?? new string[0]; }
        public DateTime? GetTSSuivieDateRecuperation() { return _Suivi.Val<DateTime?>("date_recuperation"); }
        public long GetTSSuivieNoTSSuivis() { return _Suivi.Val<long>("no_tssuivi"); }
        public long GetTSSuivieNoLigVte() { return _Suivi.Val<long>("no_ligvte"); }
        public DateTime GetTSSuivieDateCreation() { return _Suivi.Val<DateTime>("date_creation"); }
        public DateTime? GetTSSuivieDateEnvoie() { return _Suivi.Val<DateTime?>("date_envoie"); }
        public DateTime? GetTSSuivieDateRetour() { return _Suivi.Val<DateTime?>("date_retour"); }
    }

    /// <summary>
    /// Un type de service (tsparams) et le texte de son ticket
    /// </summary>
    public class MetierTicketService
    {
        public class Service
        {
            public string Titre, TextTicket;
        }

        public static MetierTicketService LoadFromTicketService(ContexteMetier ContexteMetier, string No_TSParams)
        {
            // The text id is parsed before the query, so non-numeric input throws a
            // FormatException; the not-found error reports the raw string.
            Ligne ligne = Ligne.LireUne(ContexteMetier, "SELECT * FROM tsparams WHERE no_tsparams = " + long.Parse(No_TSParams), "Service", No_TSParams);
            return new MetierTicketService { InfoService = new Service { Titre = ligne.Val<string>("titre") ?? "", TextTicket = ligne.Val<string>("text_ticket") ?? "" } };
        }

        /// <summary>
        /// Set only by LoadFromTicketService.
        /// </summary>
        public Service InfoService { get; private set; }
    }
}

namespace piu_Ventes.CdeClient
{
    /// <summary>
    /// Une commande client (cdeclient) : devis, commande internet, commande ou réservation,
    /// ses lignes (ligcdeclient), son acompte, sa carte client
    /// </summary>
    public class MetierCdeClient
    {
        /// <summary>
        /// No explicit values, so the members are numbered 0 to 3 in this order.
        /// </summary>
        public enum TypeCdeClient
        {
            [Description("Devis")]
            Devis,
            [Description("Bon de commande internet")]
            InternetBon,
            [Description("Bon de commande")]
            BonCommande,
            [Description("Bon de réservation")]
            BonReservation
        }

        public class LigCdeClient
        {
            public string Libelle;
            public decimal Qte, PVTTTC;
        }

        private Ligne _Cde;

        public static MetierCdeClient Charger(ContexteMetier ContexteMetier, long No_CdeClient)
        {
            // The header is read first and throws if missing; LEFT JOINs keep an order that has no
            // store, card or member, leaving those names NULL.
            MetierCdeClient cde = new MetierCdeClient
            {
                _Cde = Ligne.LireUne(ContexteMetier, "SELECT c.*, g.libelle AS magasin, m.nom, m.prenom FROM cdeclient c LEFT JOIN magasin g USING (no_magasin) "
                    + "LEFT JOIN carte USING (no_carte) LEFT JOIN membre m USING (no_membre) WHERE c.no_cdeclient = " + No_CdeClient, "Commande client", No_CdeClient)
            };
            // Lines are kept in insertion order by id; an order without lines gets an empty list.
            cde.Lignes = Ligne.Lire(ContexteMetier, "SELECT * FROM ligcdeclient WHERE no_cdeclient = " + No_CdeClient + " ORDER BY no_ligcdeclient")
                .Select(l => new LigCdeClient { Libelle = l.Val<string>("libelle") ?? "", Qte = l.Val<decimal>("qte"), PVTTTC = l.Val<decimal>("pvttc") }).ToList();
            return cde;
        }

        public List<LigCdeClient> Lignes { get; private set; }
        public long GetNoCdeClient() { return _Cde.Val<long>("no_cdeclient"); }
        public DateTime GetDateCde() { return _Cde.Val<DateTime>("date_cde"); }
        public string GetNomMagasin() { return _Cde.Val<string>("magasin") ?? ""; }
        /// <summary>
        /// Joins name and first name and trims, so a missing part leaves no stray space: only a
        /// first name gives just that name, neither gives an empty string.
        /// </summary>
        public string GetClient() { return ((_Cde.Val<string>("nom") ?? "") + " " + (_Cde.Val<string>("prenom") ?? "")).Trim(); }
        public decimal GetAcompte() { return _Cde.Val<decimal>("acompte"); }
    }
}

namespace norteRo.Metier.Fournisseur
{
    /// <summary>
    /// Les photos (table photo : l'image d'un numéro)
    /// </summary>
    public static class MetierSequencePhoto
    {
        /// <summary>
        /// Wraps the stored image bytes in a new MemoryStream at position zero; the caller owns and
        /// disposes it.
        /// </summary>
        public static Stream GetPhotoStream(ContexteMetier ContexteMetier, ulong No_Photo)
        {
            return new MemoryStream(piu_Ventes.Ligne.LireUne(ContexteMetier, "SELECT image FROM photo WHERE no_photo = " + No_Photo, "Photo", No_Photo).Val<byte[]>("image"));
        }
    }
}
