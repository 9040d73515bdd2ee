using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using piu_Clients;
using piu_Systeme.Utilitaire;
using RepGestionBase;
using RepGestionBase.Replication;

namespace piu_Ventes
{
    /// <summary>
    /// Une vente : son ticket (ligvte), ses lignes (detvte), ses règlements (regvte), sa carte client
    /// </summary>
    public class MetierDebit
    {
        /// <summary>
        /// Un règlement du ticket, ou une remise accordée (IsRemise, ou le type "RB")
        /// </summary>
        public class ModReg
        {
            internal ContexteMetier Contexte;
            /// <summary>
            /// Only bon numbers are kept. The two getters load the bon on each call and return null
            /// when there is no number.
            /// </summary>
            internal long? No_Bon_Retour, No_Bon_Emis;

            /// <summary>
            /// La carte pré-payée vendue par ce règlement
            /// </summary>
            public MetierCPCarte MetierCPCarte;
            public bool IsRemise;
            public string Type_Reg, LibelleLongReg, LibelleDevise;
            /// <summary>
            /// Bit field from regvte.comportement; IsEspeces compares only the bits under the mask
            /// 0x7F80000 and ignores the others.
            /// </summary>
            public int ComportementReglement;
            public decimal Rg;
            public DateTime? Date_Dif;
            public decimal? ValeurDevise;

            /// <summary>
            /// Le bon repris en paiement
            /// </summary>
            public MetierBon GetMetierRetourBon() { return No_Bon_Retour.HasValue ? MetierBon.Charger(Contexte, No_Bon_Retour.Value) : null; }

            /// <summary>
            /// Le bon émis par ce règlement (un avoir rendu au client)
            /// </summary>
            public MetierBon GetMetierEmissionBon() { return No_Bon_Emis.HasValue ? MetierBon.Charger(Contexte, No_Bon_Emis.Value) : null; }

            /// <summary>
            /// Vrai pour un règlement en espèces (le comportement du mode de règlement)
            /// </summary>
            public bool IsEspeces() { return (ComportementReglement & 0x7F80000) == 0x200000; }
        }

        /// <summary>
        /// Une ligne du ticket : l'article vendu, sa quantité, son prix réel TTC (remises déduites)
        /// </summary>
        public class DetVte
        {
            internal string Libelle;
            public decimal QT_Vte, PVTTTC_Reel;

            public string FormatDescriptif() { return (Libelle ?? "").Trim(); }
        }

        private ContexteMetier _Contexte;
        private Ligne _LigVte;
        private MetierJourneeVente _Journee;
        private MetierCarteClient _Carte;
        /// <summary>
        /// Lines and payments start empty, so a ticket loaded without them enumerates nothing
        /// rather than failing.
        /// </summary>
        private List<DetVte> _DetVtes = new List<DetVte>();
        private List<ModReg> _ModRegs = new List<ModReg>();
        /// <summary>
        /// Filled on the first read of ListSuiviService.
        /// </summary>
        private List<MetierSuiviService> _Services;

        /// <summary>
        /// Compte une impression du ticket en base et la trace dans l'audit NF525 avec son motif
        /// </summary>
        public static void CompteTicket(ContexteMetier ContexteMetier, long No_LigVte, string Motif)
        {
            // The count comes from the database value. The audit text carries the same number, and
            // both writes go in one batch.
            int nb = Ligne.LireUne(ContexteMetier, "SELECT nb_impression FROM ligvte WHERE no_ligvte = " + No_LigVte, "Ticket", No_LigVte).Val<int>("nb_impression") + 1;
            // Without UserParams, the user code and the shop are written as null.
            Ligne.Ecrire(ContexteMetier, new InstructionUpdate("ligvte", new[] { new Field("nb_impression", nb) }, No_LigVte.ToString(CultureInfo.InvariantCulture)),
                new InstructionInsert("auditnf525", new[] {
                    new Field("fonction", logger.FonctionEditeurAuditNF525.Ticket.ToString()),
                    new Field("texte", string.Format("Impression n° {0} : {1} : {2}", nb, Signature.FormatNF525DocumentNoInterne(No_LigVte), Motif)),
                    new Field("code_utilisateur", ContexteMetier.UserParams?.Code_Utilisateur), new Field("no_magasin", ContexteMetier.UserParams?.No_Magasin) }));
        }

        public static MetierDebit LoadLigVte(ContexteMetier ContexteMetier, long No_LigVte, bool Lignes, bool Reglements)
        {
            // The day is loaded first; its query already throws the not-found error for an unknown
            // ticket.
            return MetierJourneeVente.LoadLigVte(ContexteMetier, No_LigVte, Lignes, Reglements).LoadDebit(ContexteMetier, No_LigVte);
        }

        internal static MetierDebit Charger(ContexteMetier ContexteMetier, long No_LigVte, MetierJourneeVente Journee, bool Lignes, bool Reglements)
        {
            MetierDebit md = new MetierDebit { _Contexte = ContexteMetier, _Journee = Journee };
            md._LigVte = Ligne.LireUne(ContexteMetier, "SELECT * FROM ligvte WHERE no_ligvte = " + No_LigVte, "Ticket", No_LigVte);
            // A card is loaded only when no_carte is set; otherwise the card stays null and
            // IsCarte is false.
            if (md._LigVte.Val<long?>("no_carte").HasValue)
                md._Carte = MetierCarteClient.Charger(ContexteMetier, md._LigVte.Val<long>("no_carte"));
            // Lines and payments are read only on request, in key order.
            if (Lignes)
                md._DetVtes = Ligne.Lire(ContexteMetier, "SELECT libelle, qt_vte, pvttc FROM detvte WHERE no_ligvte = " + No_LigVte + " ORDER BY no_detvte")
                    .Select(l => new DetVte { Libelle = l.Val<string>("libelle"), QT_Vte = l.Val<decimal>("qt_vte"), PVTTTC_Reel = l.Val<decimal>("pvttc") }).ToList();
            // Each payment loads its prepaid card at once, which throws if the number matches no
            // row. Bons are loaded later, on demand.
            if (Reglements)
                md._ModRegs = Ligne.Lire(ContexteMetier, "SELECT * FROM regvte WHERE no_ligvte = " + No_LigVte + " ORDER BY no_regvte")
                    .Select(l => new ModReg
                    {
                        Contexte = ContexteMetier,
                        Type_Reg = l.Val<string>("type_reg") ?? "",
                        LibelleLongReg = l.Val<string>("libelle") ?? "",
                        Rg = l.Val<decimal>("rg"),
                        IsRemise = l.Val<bool>("remise"),
                        ComportementReglement = l.Val<int>("comportement"),
                        Date_Dif = l.Val<DateTime?>("date_dif"),
                        ValeurDevise = l.Val<decimal?>("valeur_devise"),
                        LibelleDevise = l.Val<string>("libelle_devise"),
                        No_Bon_Retour = l.Val<long?>("no_bon_retour"),
                        No_Bon_Emis = l.Val<long?>("no_bon_emis"),
                        MetierCPCarte = l.Val<long?>("no_cpcarte").HasValue ? MetierCPCarte.Charger(ContexteMetier, l.Val<long>("no_cpcarte")) : null
                    }).ToList();
            return md;
        }

        public MetierJourneeVente MetierJourneeVente { get { return _Journee; } }
        public MetierCarteClient MetierCarteClient { get { return _Carte; } }

        /// <summary>
        /// Le ticket peut partir par e-mail : le membre de la carte a une adresse
        /// </summary>
        public bool IsPostEMail { get { return IsMembre() && _Carte.GetMembreMail1().IsMail(); } }

        /// <summary>
        /// Les services vendus sur ce ticket
        /// </summary>
        public IEnumerable<MetierSuiviService> ListSuiviService
        {
            get
            {
                // Read once and cached, so later changes in the database are not seen.
                return _Services ?? (_Services = Ligne.Lire(_Contexte, "SELECT * FROM tssuivi WHERE no_ligvte = " + GetLigVteNoLigVte() + " ORDER BY no_tssuivi")
                    .Select(l => new MetierSuiviService(l)).ToList());
            }
        }

        /// <summary>
        /// Compte en mémoire l'impression que CompteTicket a comptée en base
        /// </summary>
        public void CompteTicket() { _LigVte["nb_impression"] = GetNbImpression() + 1; }

        /// <summary>
        /// Les impressions comptées du ticket : au-delà de la première, c'est un duplicata
        /// </summary>
        public int GetNbImpression() { return _LigVte.Val<int>("nb_impression"); }
        public long? GetLigVteNoLigVte() { return _LigVte.Val<long?>("no_ligvte"); }
        public int GetNoCaisse() { return _LigVte.Val<int>("no_caisse"); }
        /// <summary>
        /// Falls back to the sale day's date when the ticket has no time.
        /// </summary>
        public DateTime GetHeure() { return _LigVte.Val<DateTime?>("heure") ?? _Journee.GetEntVteDateVte(); }
        public bool IsCarte() { return _Carte != null; }
        public bool IsMembre() { return IsCarte() && _Carte.IsMembre(); }

        /// <summary>
        /// Le texte de fidélité du ticket : la carte, ses points, son cumul, sa remise et sa validité
        /// </summary>
        public string GetTextTicketFidelite(NumberFormatInfo Format)
        {
            // Requires a card (IsCarte); codes are trimmed and joined by spaces, so "A1 " and "B2"
            // give "Carte n° A1 B2".
            List<string> lignes = new List<string> { "Carte n° " + string.Join(" ", _Carte.GetCodes().Select(c => c.Code.Trim())),
                string.Format(Format, "Points : {0}", _Carte.GetCarteClientNPoint()),
                string.Format(Format, "Cumul des achats : {0:C}", _Carte.GetCarteClientVente()) };
            // The discount line appears only when the rate is non-zero.
            if (_Carte.GetCarteClientPRemise() != 0)
                lignes.Add(string.Format(Format, "Remise : {0:n2} %", _Carte.GetCarteClientPRemise()));
            // No provider is passed, so '/' prints as the current culture's date separator.
            if (_Carte.GetCarteClientDateValidite().HasValue)
                lignes.Add(string.Format("Valable jusqu'au {0:dd/MM/yyyy}", _Carte.GetCarteClientDateValidite()));
            return string.Join("\n", lignes);
        }

        public decimal? GetLigVtePVTTTC() { return _LigVte.Val<decimal?>("pvttc"); }
        public bool? GetModeEcole() { return _LigVte.Val<bool?>("mode_ecole"); }

        /// <summary>
        /// Les bons émis par la vente
        /// </summary>
        public IEnumerable<MetierBon> GetBonDebit(ContexteMetier ContexteMetier)
        {
            // Read on each call, not cached.
            return Ligne.Lire(ContexteMetier, "SELECT * FROM bon WHERE no_ligvte = " + GetLigVteNoLigVte() + " ORDER BY no_bon").Select(l => new MetierBon(l)).ToList();
        }

        /// <summary>
        /// Les règlements ; avec Tous, les remises aussi ; Filtre garde ceux qu'il accepte
        /// </summary>
        public IEnumerable<ModReg> GetModRegs(bool Tous, Predicate<ModReg> Filtre = null)
        {
            // Without Tous, remises are dropped: IsRemise set, or type "RB" in any case. Filtre
            // applies after that, and a new list is returned each time.
            return _ModRegs.Where(m => (Tous || !(m.IsRemise || m.Type_Reg.ToLower() == "rb")) && (Filtre == null || Filtre(m))).ToList();
        }

        /// <summary>
        /// A ticket without a number is shown as number 0.
        /// </summary>
        public string GetName() { return "Ticket " + GetLigVteNoLigVte().GetValueOrDefault().FormatNF525DocumentTicket(); }
        public IEnumerable<DetVte> GetDetVtes() { return _DetVtes; }
    }

    /// <summary>
    /// La journée de vente d'un ticket (entvte) : magasin, société, pays, monnaie, date
    /// </summary>
    public class MetierJourneeVente
    {
        private Ligne _EntVte;
        /// <summary>
        /// Kept so that LoadDebit loads the ticket with the same choices.
        /// </summary>
        private bool _Lignes, _Reglements;

        public static MetierJourneeVente LoadLigVte(ContexteMetier ContexteMetier, long No_LigVte, bool Lignes, bool Reglements)
        {
            // Reaches the day through the ticket. The shop join is LEFT, so its fields are null
            // without a shop.
            return new MetierJourneeVente
            {
                _Lignes = Lignes,
                _Reglements = Reglements,
                _EntVte = Ligne.LireUne(ContexteMetier, "SELECT e.*, m.libelle, m.societe, m.no_pays, m.symbole_monnaie FROM ligvte l JOIN entvte e USING (no_entvte) "
                    + "LEFT JOIN magasin m USING (no_magasin) WHERE l.no_ligvte = " + No_LigVte, "Ticket", No_LigVte)
            };
        }

        /// <summary>
        /// Compte une ouverture du tiroir-caisse dans la journée du jour du magasin du poste,
        /// ouverte par là si elle ne l'est pas
        /// </summary>
        public static void CptOpenTiroir(ContexteMetier ContexteMetier)
        {
            // Requires UserParams. The lookup uses the database's current_date, while the insert
            // writes the local DateTime.Today.
            string magasin = ContexteMetier.UserParams.No_Magasin;
            // Only the first day found for the shop and date is used.
            Ligne journee = Ligne.Lire(ContexteMetier, "SELECT no_entvte, nb_tiroir FROM entvte WHERE date_vte = current_date AND no_magasin = " + Ligne.Texte(magasin)).FirstOrDefault();
            // With no day yet, it is created with one opening already counted.
            if (journee == null)
                Ligne.Ecrire(ContexteMetier, new InstructionInsert("entvte", new[] { new Field("no_magasin", magasin), new Field("date_vte", DateTime.Today), new Field("nb_tiroir", 1) }));
            else
                Ligne.Ecrire(ContexteMetier, new InstructionUpdate("entvte", new[] { new Field("nb_tiroir", journee.Val<int>("nb_tiroir") + 1) }, journee.Val<long>("no_entvte").ToString(CultureInfo.InvariantCulture)));
        }

        public MetierDebit LoadDebit(ContexteMetier ContexteMetier, long No_LigVte) { return MetierDebit.Charger(ContexteMetier, No_LigVte, this, _Lignes, _Reglements); }
        public long? GetPaysMagasin() { return _EntVte.Val<long?>("no_pays"); }
        public DateTime GetEntVteDateVte() { return _EntVte.Val<DateTime>("date_vte"); }

        /// <summary>
        /// Les nombres et montants à la française, dans la monnaie du magasin (l'euro sans magasin)
        /// </summary>
        public NumberFormatInfo GetNumberFormatInfo()
        {
            // Cloned because the cached culture's NumberFormat is read-only.
            NumberFormatInfo format = (NumberFormatInfo)CultureInfo.GetCultureInfo("fr-FR").NumberFormat.Clone();
            // Without a shop symbol, fr-FR's own currency symbol stays.
            format.CurrencySymbol = _EntVte.Val<string>("symbole_monnaie") ?? format.CurrencySymbol;
            return format;
        }

        public string GetNomMagasin() { return _EntVte.Val<string>("libelle") ?? ""; }
        public string GetNomSociete() { return _EntVte.Val<string>("societe") ?? ""; }
        /// <summary>
        /// The shop number is text; GetCodeMagasin turns "001" into 1 and non-numeric text into
        /// null.
        /// </summary>
        public string GetEntVteNoMagasin() { return _EntVte.Val<string>("no_magasin"); }

        /// <summary>
        /// Le code numérique du magasin (son numéro, 001 pour 1)
        /// </summary>
        public long? GetCodeMagasin() { return long.TryParse(GetEntVteNoMagasin(), out long code) ? code : (long?)null; }
    }
}
