/*
 * Lays out cash-register documents on the receipt printer: the sales receipt and its gift version,
 * the control band, the Z report, a sales listing, a cheque, a drawer opening, log and test
 * printouts, plus a converter that writes amounts in French words. Ticket's static helpers
 * (header, payment block, quantity and label formatting) are reused by other documents. Periode
 * builds the SQL condition and the header shared by Z and EditionDesVentes. Both read Args 0 to 5
 * as start date, end date, shop list, all-tills flag and till range.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using piu_Ventes;
using RepGestionBase;

namespace Port.Documents
{
    /// <summary>
    /// Le ticket de caisse : Print(ctx, MetierDebit, sans prix, physique) ; sans prix, c'est un ticket
    /// cadeau, sans montant ni fidélité (physique, vrai quand le ticket vient ici, ne change rien)
    /// </summary>
    public class Ticket : DocumentTicket
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            MetierDebit md = (MetierDebit)Args[0];
            bool sansPrix = (bool)Args[1];
            // Every currency amount on the receipt uses the sales day's number format, so the
            // symbol and separators follow that day.
            NumberFormatInfo f = md.MetierJourneeVente.GetNumberFormatInfo();
            Initialiser();
            EnTete(this, md);
            // The gift title takes precedence over the duplicate title. A third print
            // (GetNbImpression 3) shows DUPLICATA N° 2, and a first print shows no title.
            if (sansPrix)
                Titre("TICKET CADEAU");
            else if (md.GetNbImpression() > 1)
                Titre("DUPLICATA N° " + (md.GetNbImpression() - 1));
            Trait();
            foreach (MetierDebit.DetVte d in md.GetDetVtes())
            {
                // A gift receipt shows only the description and the quantity of each line.
                if (sansPrix)
                    Aligne(d.FormatDescriptif(), Qte(d.QT_Vte, f));
                else
                {
                    Texte(d.FormatDescriptif());
                    // The unit price is the line total divided by the quantity, e.g. 12.00 for 3
                    // gives 4.00. A zero quantity prints 0 instead of dividing by zero.
                    Aligne("  " + Qte(d.QT_Vte, f) + " x " + (d.QT_Vte == 0 ? 0 : d.PVTTTC_Reel / d.QT_Vte).ToString("C", f), d.PVTTTC_Reel.ToString("C", f));
                }
            }
            Trait();
            if (!sansPrix)
            {
                // Bold is switched on for the total line only, then switched off so later lines
                // print normally.
                Gras(true);
                Aligne("TOTAL TTC", md.GetLigVtePVTTTC().GetValueOrDefault().ToString("C", f));
                Gras(false);
                Reglements(this, md, f, true);
                // Loyalty text prints only for card sales. It is split on line breaks so that each
                // line goes through Texte.
                if (md.IsCarte())
                {
                    Trait();
                    foreach (string ligne in md.GetTextTicketFidelite(f).Split('\n'))
                        Texte(ligne);
                }
            }
            Couper();
        }

        /// <summary>
        /// Up to three decimals, with trailing zeros dropped: 2 prints as 2 and 1.25 keeps both
        /// decimals, using the format's separator.
        /// </summary>
        internal static string Qte(decimal Qte, NumberFormatInfo Format) { return Qte.ToString("0.###", Format); }

        /// <summary>
        /// Le magasin, la société, la date, le numéro du ticket et sa caisse ; SPECIMEN en mode école
        /// </summary>
        internal static void EnTete(DocumentTicket Doc, MetierDebit md)
        {
            // Shared by Ticket, TicketService and TicketCartePrePayee. The sale line number must
            // be set, since Value is read directly.
            Doc.Titre(md.MetierJourneeVente.GetNomMagasin());
            Doc.Centre(md.MetierJourneeVente.GetNomSociete());
            Doc.Texte(string.Format("{0:dd/MM/yyyy HH:mm}", md.GetHeure()));
            Doc.Aligne("Ticket " + md.GetLigVteNoLigVte().Value.FormatNF525DocumentTicket(), "Caisse " + md.GetNoCaisse());
            // A null school mode counts as false.
            if (md.GetModeEcole().GetValueOrDefault())
                Doc.Titre("SPECIMEN");
        }

        /// <summary>
        /// Les remises accordées (avec Remises) puis les règlements, comme le dit la vente
        /// </summary>
        internal static void Reglements(DocumentTicket Doc, MetierDebit md, NumberFormatInfo f, bool Remises)
        {
            // Discounts are modes flagged IsRemise or whose type is rb; ToLower makes the type
            // check case-insensitive.
            List<MetierDebit.ModReg> remises = md.GetModRegs(true, m => m.IsRemise || m.Type_Reg.ToLower() == "rb").ToList();
            // BandeCaisse passes false and skips this block, but the payment list below always
            // prints.
            if (Remises && remises.Count > 0)
            {
                Doc.Texte("Remise(s) accordée(s) déjà déduite(s) :");
                foreach (MetierDebit.ModReg m in remises)
                    Doc.Aligne("  " + Libelle(m), m.Rg.ToString("C", f));
            }
            Doc.Texte("Règlement(s) :");
            foreach (MetierDebit.ModReg m in md.GetModRegs(false))
            {
                Doc.Aligne("  " + Libelle(m), m.Rg.ToString("C", f));
                // A returned voucher takes precedence over an emitted one. The detail line is
                // chosen in this order: deferred date, then foreign amount, then voucher code, and
                // only the first that applies prints.
                MetierBon bon = m.GetMetierRetourBon() ?? m.GetMetierEmissionBon();
                if (m.Date_Dif.HasValue)
                    Doc.Texte(string.Format("    encaissé le {0:dd/MM/yyyy}", m.Date_Dif));
                else if (m.ValeurDevise.GetValueOrDefault() != 0)
                    Doc.Texte("    " + string.Format(f, "{0:n2} {1}", m.ValeurDevise, m.LibelleDevise));
                else if (bon != null)
                    Doc.Texte("    bon " + bon.GetBonCode());
            }
        }

        /// <summary>
        /// Le libellé d'un règlement : la partie après "code - " ; le rendu en espèces est le rendu monnaie
        /// </summary>
        internal static string Libelle(MetierDebit.ModReg m)
        {
            // A negative cash payment is change given back, so it is labelled as such instead of
            // by its mode.
            if (m.IsEspeces() && m.Rg < 0)
                return "Rendu monnaie";
            // Only the first dash splits, e.g. "CB - Carte - Visa" gives "Carte - Visa". A label
            // without a dash is returned whole and trimmed.
            string[] split = m.LibelleLongReg.Split(new char[] { '-' }, 2);
            return split[split.Length - 1].Trim();
        }
    }

    /// <summary>
    /// La bande de contrôle de la caisse : chaque vente, ses lignes, son total et ses règlements, sans coupe
    /// </summary>
    public class BandeCaisse : DocumentTicket
    {
        /// <summary>
        /// Unlike Ticket, there is no header block, no bold and no cut. A closing rule separates
        /// one sale from the next on the continuous band.
        /// </summary>
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            MetierDebit md = (MetierDebit)Args[0];
            NumberFormatInfo f = md.MetierJourneeVente.GetNumberFormatInfo();
            Initialiser();
            Texte(string.Format("{0:dd/MM/yyyy HH:mm} {1} caisse {2} ticket {3}", md.GetHeure(), md.MetierJourneeVente.GetEntVteNoMagasin(), md.GetNoCaisse(),
                md.GetLigVteNoLigVte().Value.FormatNF525DocumentTicket()));
            foreach (MetierDebit.DetVte d in md.GetDetVtes())
                Aligne(Ticket.Qte(d.QT_Vte, f) + " " + d.FormatDescriptif(), d.PVTTTC_Reel.ToString("C", f));
            Aligne("TOTAL TTC", md.GetLigVtePVTTTC().GetValueOrDefault().ToString("C", f));
            // False leaves out the discount block.
            Ticket.Reglements(this, md, f, false);
            Trait();
        }
    }

    /// <summary>
    /// Les ventes d'une période, de magasins et de caisses : la condition SQL sur ligvte l et entvte e
    /// </summary>
    internal static class Periode
    {
        internal static string Where(DateTime Deb, DateTime Fin, List<string> Mags, bool TouteCaisse, int CaisseDeb, int CaisseFin)
        {
            // The dates are formatted as yyyy-MM-dd, and BETWEEN includes both ends, so Fin's own
            // day is included. The condition refers to aliases e and l, so every query using it
            // must join entvte e and ligvte l. The till range is added only when TouteCaisse is
            // false, and it is inclusive as well.
            return string.Format("e.date_vte BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}' AND e.no_magasin = ANY(ARRAY[{2}]::text[])", Deb, Fin, string.Join(", ", Mags.Select(Ligne.Texte)))
                + (TouteCaisse ? "" : string.Format(" AND l.no_caisse BETWEEN {0} AND {1}", CaisseDeb, CaisseFin));
        }

        /// <summary>
        /// Prints the same filter values that Where receives, so the header matches the selection.
        /// </summary>
        internal static void EnTete(DocumentTicket Doc, DateTime Deb, DateTime Fin, List<string> Mags, bool TouteCaisse, int CaisseDeb, int CaisseFin)
        {
            Doc.Texte(string.Format("Du {0:dd/MM/yyyy} au {1:dd/MM/yyyy}", Deb, Fin));
            Doc.Texte("Magasin(s) : " + string.Join(", ", Mags));
            Doc.Texte(TouteCaisse ? "Toutes les caisses" : string.Format("Caisses {0} à {1}", CaisseDeb, CaisseFin));
            Doc.Texte(string.Format("Edité le {0:dd/MM/yyyy HH:mm}", DateTime.Now));
        }

        /// <summary>
        /// Always fr-FR with two decimals, whatever the sales day's format, e.g. 1234.5 prints with
        /// a comma and grouped thousands.
        /// </summary>
        internal static string Montant(decimal Montant) { return Montant.ToString("n2", CultureInfo.GetCultureInfo("fr-FR")); }
    }

    /// <summary>
    /// Le Z de caisse : Print(ctx, début, fin, magasins, toutes caisses, caisse début, caisse fin,
    /// remise en banque, bons, remise des espèces, cumulé). Les ventes par journée et magasin (cumulé :
    /// par magasin sur la période), leur total, les remises et les règlements par mode, puis les parties demandées
    /// </summary>
    public class Z : DocumentTicket
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            string where = Periode.Where((DateTime)Args[0], (DateTime)Args[1], (List<string>)Args[2], (bool)Args[3], (int)Args[4], (int)Args[5]);
            Initialiser();
            Titre("Z DE CAISSE");
            Periode.EnTete(this, (DateTime)Args[0], (DateTime)Args[1], (List<string>)Args[2], (bool)Args[3], (int)Args[4], (int)Args[5]);
            Trait();
            // Args[9] selects the cumulative mode, which groups by shop alone.
            bool cumule = (bool)Args[9];
            // In cumulative mode, date_vte is left out of the select, so GROUP BY 1 groups by
            // shop; otherwise there is one row per day and shop.
            List<Ligne> journees = Ligne.Lire(Source, "SELECT " + (cumule ? "" : "e.date_vte, ") + "e.no_magasin, count(*) AS nb, COALESCE(sum(l.pvttc), 0) AS total FROM ligvte l JOIN entvte e USING (no_entvte) WHERE "
                + where + (cumule ? " GROUP BY 1 ORDER BY 1" : " GROUP BY 1, 2 ORDER BY 1, 2"));
            foreach (Ligne j in journees)
                Aligne(string.Format(cumule ? "{1} : {2} ticket(s)" : "{0:dd/MM/yyyy} {1} : {2} ticket(s)", j.Val<DateTime>("date_vte"), j.Val<string>("no_magasin"), j.Val<long>("nb")), Periode.Montant(j.Val<decimal>("total")));
            Trait();
            // Summing the per-group counts gives the number of sale rows over the period.
            Aligne("Tickets", journees.Sum(j => j.Val<long>("nb")).ToString());
            // An aggregate without GROUP BY always returns one row, so [0] exists. COALESCE turns
            // an empty period into 0.
            Aligne("Articles", Ligne.Lire(Source, "SELECT COALESCE(sum(d.qt_vte), 0) AS qte FROM detvte d JOIN ligvte l USING (no_ligvte) JOIN entvte e USING (no_entvte) WHERE " + where)[0]
                .Val<decimal>("qte").ToString("0.###"));
            Gras(true);
            Aligne("Chiffre d'affaires TTC", Periode.Montant(journees.Sum(j => j.Val<decimal>("total"))));
            Gras(false);

            // The payments are read once, and every later section filters this same list in
            // memory.
            List<Ligne> regs = Ligne.Lire(Source, "SELECT r.*, l.no_ligvte FROM regvte r JOIN ligvte l USING (no_ligvte) JOIN entvte e USING (no_entvte) WHERE " + where + " ORDER BY r.no_regvte");
            Func<Ligne, bool> remise = r => r.Val<bool>("remise") || (r.Val<string>("type_reg") ?? "").ToLower() == "rb";
            // Both predicates are reused by every section below. especes compares a masked range
            // of comportement bits with a fixed value.
            Func<Ligne, bool> especes = r => (r.Val<int>("comportement") & 0x7F80000) == 0x200000;
            // The discount test mirrors the one in Ticket.Reglements, including type rb.
            Aligne("Remises accordées", Periode.Montant(regs.Where(remise).Sum(r => r.Val<decimal>("rg"))));
            Texte("Règlements :");
            // Non-discount payments are grouped by label, with the count in brackets and the sum
            // on the right.
            foreach (IGrouping<string, Ligne> mode in regs.Where(r => !remise(r)).GroupBy(r => r.Val<string>("libelle")))
                Aligne(string.Format("  {0} ({1})", mode.Key, mode.Count()), Periode.Montant(mode.Sum(r => r.Val<decimal>("rg"))));
            // Args[6] requests the bank deposit. It leaves out discounts, cash, returned vouchers
            // and pre-paid cards, and lists each ticket number with a count to deposit.
            if ((bool)Args[6])
            {
                Trait();
                Texte("Remise en banque :");
                foreach (IGrouping<string, Ligne> mode in regs.Where(r => !remise(r) && !especes(r) && r.Val<long?>("no_bon_retour") == null && r.Val<long?>("no_cpcarte") == null)
                    .GroupBy(r => r.Val<string>("libelle")))
                {
                    Texte("  " + mode.Key);
                    foreach (Ligne r in mode)
                        Aligne("    ticket " + r.Val<long>("no_ligvte"), Periode.Montant(r.Val<decimal>("rg")));
                    Aligne("    " + mode.Count() + " à remettre", Periode.Montant(mode.Sum(r => r.Val<decimal>("rg"))));
                }
            }
            // Args[7] requests vouchers. Emitted vouchers come from the bon table, and taken-back
            // vouchers from the payments that carry no_bon_retour.
            if ((bool)Args[7])
            {
                Trait();
                Ligne bons = Ligne.Lire(Source, "SELECT count(*) AS nb, COALESCE(sum(b.montant), 0) AS total FROM bon b JOIN ligvte l USING (no_ligvte) JOIN entvte e USING (no_entvte) WHERE " + where)[0];
                List<Ligne> repris = regs.Where(r => r.Val<long?>("no_bon_retour") != null).ToList();
                Aligne(string.Format("Bons émis ({0})", bons.Val<long>("nb")), Periode.Montant(bons.Val<decimal>("total")));
                Aligne(string.Format("Bons repris ({0})", repris.Count), Periode.Montant(repris.Sum(r => r.Val<decimal>("rg"))));
            }
            // Args[8] requests cash. Change is stored as negative amounts, so adding it works,
            // e.g. 200 taken in and -15 given back leave 185 to hand over.
            if ((bool)Args[8])
            {
                Trait();
                decimal entrees = regs.Where(r => especes(r) && r.Val<decimal>("rg") > 0).Sum(r => r.Val<decimal>("rg"));
                decimal rendu = regs.Where(r => especes(r) && r.Val<decimal>("rg") < 0).Sum(r => r.Val<decimal>("rg"));
                Aligne("Espèces encaissées", Periode.Montant(entrees));
                Aligne("Rendu monnaie", Periode.Montant(rendu));
                Gras(true);
                Aligne("Espèces à remettre", Periode.Montant(entrees + rendu));
                Gras(false);
            }
            Couper();
        }
    }

    /// <summary>
    /// L'édition des ventes : Print(ctx, début, fin, magasins, toutes caisses, caisse début, caisse fin,
    /// avec les libellés, filtre horaire, heure début, heure fin, filtre des tickets, ticket début, ticket fin).
    /// Chaque ticket retenu, ses lignes avec les libellés, et le total
    /// </summary>
    public class EditionDesVentes : DocumentTicket
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            // Args[6] shows the sale lines, Args[7] to Args[9] are the hour filter, and Args[10]
            // to Args[12] the ticket range.
            string where = Periode.Where((DateTime)Args[0], (DateTime)Args[1], (List<string>)Args[2], (bool)Args[3], (int)Args[4], (int)Args[5]);
            // Only the time of day of Args[8] and Args[9] is used, compared with l.heure cast to
            // time, both ends included.
            if ((bool)Args[7])
                where += string.Format(" AND l.heure::time BETWEEN '{0:HH:mm:ss}' AND '{1:HH:mm:ss}'", (DateTime)Args[8], (DateTime)Args[9]);
            // Args[11] and Args[12] must be boxed as long; unboxing a boxed int with (long) throws
            // InvalidCastException.
            if ((bool)Args[10])
                where += string.Format(" AND l.no_ligvte BETWEEN {0} AND {1}", (long)Args[11], (long)Args[12]);
            Initialiser();
            Titre("EDITION DES VENTES");
            Periode.EnTete(this, (DateTime)Args[0], (DateTime)Args[1], (List<string>)Args[2], (bool)Args[3], (int)Args[4], (int)Args[5]);
            if ((bool)Args[7])
                Texte(string.Format("De {0:HH:mm} à {1:HH:mm}", (DateTime)Args[8], (DateTime)Args[9]));
            if ((bool)Args[10])
                Texte(string.Format("Tickets {0} à {1}", (long)Args[11], (long)Args[12]));
            Trait();
            List<Ligne> tickets = Ligne.Lire(Source, "SELECT l.*, e.no_magasin, e.date_vte FROM ligvte l JOIN entvte e USING (no_entvte) WHERE " + where + " ORDER BY e.date_vte, l.heure, l.no_ligvte");
            // All sale lines are read in one query and grouped in memory by ticket. A ticket
            // without lines gets an empty sequence from the lookup.
            ILookup<long, Ligne> lignes = Ligne.Lire(Source, "SELECT d.* FROM detvte d JOIN ligvte l USING (no_ligvte) JOIN entvte e USING (no_entvte) WHERE " + where + " ORDER BY d.no_detvte")
                .ToLookup(d => d.Val<long>("no_ligvte"));
            foreach (Ligne t in tickets)
            {
                // A null heure falls back to the sale date, which prints with a midnight time.
                Aligne(string.Format("{0:dd/MM/yyyy HH:mm} {1} c{2} n°{3}", t.Val<DateTime?>("heure") ?? t.Val<DateTime>("date_vte"), t.Val<string>("no_magasin"), t.Val<int>("no_caisse"), t.Val<long>("no_ligvte")),
                    Periode.Montant(t.Val<decimal>("pvttc")));
                // Args[6] only controls whether lines are shown; the article total below counts
                // them either way.
                if ((bool)Args[6])
                    foreach (Ligne d in lignes[t.Val<long>("no_ligvte")])
                        Aligne("  " + d.Val<decimal>("qt_vte").ToString("0.###") + " " + d.Val<string>("libelle"), Periode.Montant(d.Val<decimal>("pvttc")));
            }
            Trait();
            Aligne("Tickets", tickets.Count.ToString());
            // Quantities are summed over every line read, whether or not they were printed.
            Aligne("Articles", lignes.SelectMany(l => l).Sum(d => d.Val<decimal>("qt_vte")).ToString("0.###"));
            Gras(true);
            Aligne("Total TTC", Periode.Montant(tickets.Sum(t => t.Val<decimal>("pvttc"))));
            Gras(false);
            Couper();
        }
    }

    /// <summary>
    /// L'ouverture du tiroir-caisse : l'impulsion seule
    /// </summary>
    public class Tiroir : DocumentTicket
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            Initialiser();
            // Nothing is printed and there is no cut, so no paper is used.
            OuvrirTiroir();
        }
    }

    /// <summary>
    /// Des lignes de journal sur la bande, sans coupe : Print(ctx, List&lt;string&gt;)
    /// </summary>
    public class LogBand : DocumentTicket
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            Initialiser();
            // Each entry may hold several lines; TrimEnd removes the carriage return left by CRLF
            // line breaks.
            foreach (string log in (List<string>)Args[0])
                foreach (string ligne in log.Split('\n'))
                    Texte(ligne.TrimEnd('\r'));
        }
    }

    /// <summary>
    /// Un chèque : Print(ctx, OptionCheque) : montant en chiffres et en lettres, ordre, lieu
    /// et date, puis le chèque est éjecté (saut de page)
    /// </summary>
    public class Cheque : DocumentTicket
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            OptionCheque cheque = (OptionCheque)Args[0];
            string lettres = MontantEnLettres.Euros(cheque.Montant);
            Initialiser();
            // PadLeft pads to the line width, so the amount sits at the right edge; a longer
            // string is left as is.
            Texte(("***" + cheque.Montant.ToString("n2", CultureInfo.GetCultureInfo("fr-FR")) + " EUR***").PadLeft(Largeur));
            // Euros returns a non-empty string for any non-negative amount, so the first letter
            // can be capitalised.
            Texte(char.ToUpper(lettres[0]) + lettres.Substring(1));
            Texte(cheque.OrdreCheque);
            Texte(string.Format("A {0}, le {1:dd/MM/yyyy}", cheque.Ville, cheque.Date));
            // Byte 0x0C is the ASCII form feed, sent instead of a cut.
            Octets(0x0C);
        }
    }

    /// <summary>
    /// Un message pour un article défectueux : Print(ctx, message, code)
    /// </summary>
    public class MessageDefectueux : DocumentTicket
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            Initialiser();
            Texte(string.Format("{0:dd/MM/yyyy HH:mm}", DateTime.Now));
            foreach (string ligne in ((string)Args[0]).Split('\n'))
                Texte(ligne.TrimEnd('\r'));
            Texte("Code : " + (string)Args[1]);
            Couper();
        }
    }

    /// <summary>
    /// Le test de l'imprimante de tickets : la date, les accents, la largeur d'une ligne, la coupe
    /// </summary>
    public class TestImpressionTicket : DocumentTicket
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            Initialiser();
            Titre("TEST D'IMPRESSION");
            Texte(string.Format("{0:dd/MM/yyyy HH:mm}", DateTime.Now));
            Texte("àâçéèêëîïôùûü ÀÇÉÈ €");
            // Each column prints its position modulo 10, e.g. a width of 42 gives 1234567890 four
            // times followed by 12, which shows where the line wraps.
            Texte(string.Concat(Enumerable.Range(1, Largeur).Select(i => (i % 10).ToString())));
            Couper();
        }
    }

    /// <summary>
    /// Un montant en toutes lettres, en français
    /// </summary>
    public static class MontantEnLettres
    {
        /// <summary>
        /// Entries 0 to 19 are used directly below 20, and 10 to 19 also complete the seventies and
        /// nineties.
        /// </summary>
        static readonly string[] Unites = { "zéro", "un", "deux", "trois", "quatre", "cinq", "six", "sept", "huit", "neuf", "dix", "onze", "douze", "treize",
            "quatorze", "quinze", "seize", "dix-sept", "dix-huit", "dix-neuf" };
        /// <summary>
        /// Indexed by the tens digit. Indices 7 and 9 repeat 60 and 80 because Dizaine adds 10 to
        /// the units there.
        /// </summary>
        static readonly string[] Dizaines = { "", "", "vingt", "trente", "quarante", "cinquante", "soixante", "soixante", "quatre-vingt", "quatre-vingt" };

        /// <summary>
        /// "cent vingt-trois euros et quarante-cinq centimes"
        /// </summary>
        public static string Euros(decimal Montant)
        {
            // Floor takes the whole euros, and the fraction times 100 is rounded to centimes.
            long euros = (long)Math.Floor(Montant);
            int centimes = (int)Math.Round((Montant - euros) * 100);
            string texte = "";
            // The euro part is omitted for an amount under one euro that has cents, e.g. 0.50
            // gives "cinquante centimes", while 0 gives "zéro euro".
            if (euros > 0 || centimes == 0)
                texte = Lettres(euros) + (euros > 0 && euros % 1000000 == 0 ? " d'euros" : euros > 1 ? " euros" : " euro");
            if (centimes > 0)
                texte += (texte == "" ? "" : " et ") + Lettres(centimes) + (centimes > 1 ? " centimes" : " centime");
            return texte;
        }

        public static string Lettres(long Nombre)
        {
            if (Nombre == 0)
                return Unites[0];
            List<string> parties = new List<string>();
            // The number is split into groups of three digits, e.g. 1234567 gives 0 billions, 1
            // million, 234 thousands and a remainder of 567.
            long milliards = Nombre / 1000000000, millions = Nombre / 1000000 % 1000, milliers = Nombre / 1000 % 1000, reste = Nombre % 1000;
            if (milliards > 0)
                parties.Add(Lettres(milliards) + (milliards > 1 ? " milliards" : " milliard"));
            if (millions > 0)
                parties.Add(Centaines((int)millions, true) + (millions > 1 ? " millions" : " million"));
            if (milliers > 0)
                parties.Add(milliers == 1 ? "mille" : Centaines((int)milliers, false) + " mille");
            if (reste > 0)
                parties.Add(Centaines((int)reste, true));
            return string.Join(" ", parties);
        }

        /// <summary>
        /// 1 à 999 ; cents et quatre-vingts ne prennent le s qu'en fin de nombre (Final), pas devant mille
        /// </summary>
        static string Centaines(int n, bool Final)
        {
            int c = n / 100, r = n % 100;
            // Examples: 100 gives "cent", 200 with Final gives "deux cents", and 250 gives "deux
            // cent" before the tens, because r is not zero.
            string texte = c == 0 ? "" : c == 1 ? "cent" : Unites[c] + " cent" + (r == 0 && Final ? "s" : "");
            // An exact hundred returns just the hundreds; otherwise the tens are appended after a
            // space.
            return r == 0 ? texte : (texte == "" ? "" : texte + " ") + Dizaine(r, Final);
        }

        static string Dizaine(int n, bool Final)
        {
            if (n < 20)
                return Unites[n];
            // For the seventies and nineties, the units get 10 added, e.g. 71 gives d=7, u=11 and
            // reads as soixante plus onze.
            int d = n / 10, u = n % 10 + (d == 7 || d == 9 ? 10 : 0);
            // Only round tens reach here, since 70 and 90 have u=10. 80 with Final takes the s,
            // giving "quatre-vingts", but "quatre-vingt mille" without it.
            if (u == 0)
                return Dizaines[d] + (d == 8 && Final ? "s" : "");
            // "et" joins 21 to 61 and 71 ("soixante et onze"). 81 and 91 use a hyphen
            // ("quatre-vingt-un", "quatre-vingt-onze"), and so do all other units.
            return Dizaines[d] + ((u == 1 || u == 11) && d < 8 ? " et " : "-") + Unites[u];
        }
    }
}
