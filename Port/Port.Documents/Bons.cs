/*
 * Lays out receipt-printer documents: vouchers, payment slips, service tickets, pre-paid cards,
 * transfer slips and customer orders. Each document class overrides Ecrire and casts its
 * positional Args to the types it expects. It then emits lines through the DocumentTicket helpers,
 * starting with Initialiser and ending with a cut. Shared formatting comes from Ticket (header,
 * payment label) and from Periode.Montant. The internal Saisie class reads the articles of a
 * barcode entry in the order that its edition options ask for, and the label documents use it too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using piu_Systeme.Utilitaire;
using piu_Ventes;
using piu_Ventes.CdeClient;
using Port.Params;
using RepGestionBase;
using TemplateObjet.API;
using TemplateObjet.ParamsControl.TypeParametre;

namespace Port.Documents
{
    /// <summary>
    /// Un bon : Print(ctx, MetierBon, no_magasin). Titre et textes du réglage de son type
    /// (OptionsBon), ceux des bons cadeaux pour un bon cadeau ; montant ou pourcentage,
    /// dates, code barre. L'impression d'un bon physique est comptée
    /// </summary>
    public class Bon : DocumentTicket
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            // Args[0] is the voucher and Args[1] the shop number as a string.
            MetierBon bon = (MetierBon)Args[0];
            OptionsBon options = Source.UserParams.LocalComportement.OptionVente.SelectParamBon(bon.GetBonTypeBon());
            // A blank configured title falls back to the description of the voucher's type enum.
            string titre = options.Titre.Trim() == "" ? EnumDescription.ReturnDescription(bon.GetBonTypeBon()) : options.Titre.Trim();
            string debut = options.TextDebutTicket, fin = options.TextFinTicket;
            // A gift voucher replaces all three texts with the gift-voucher settings. The options
            // of its type still decide below whether the print is counted.
            if ((bon.GetBonFlag() & MetierBon.BonFlag.Cadeau) != 0)
            {
                titre = Source.UserParams.GetString("ParamsBonscadeauxTitrefin").Trim();
                debut = Source.UserParams.GetString("ParamsBonscadeauxTextdebutfin").Trim();
                fin = Source.UserParams.GetString("ParamsBonscadeauxTextFinfin").Trim();
            }
            // The shop row supplies the header lines and the currency symbol; a null libelle or
            // societe prints as empty text.
            Ligne magasin = Ligne.LireUne(Source, "SELECT * FROM magasin WHERE no_magasin = " + Ligne.Texte((string)Args[1]), "Magasin", Args[1]);
            Initialiser();
            Titre(magasin.Val<string>("libelle") ?? "");
            Centre(magasin.Val<string>("societe") ?? "");
            Titre(titre.ToUpper());
            Paragraphe(debut);
            // A percentage voucher prints its rate with up to two decimals in French format, e.g.
            // 12.5 gives "12,5 %" and 10 gives "10 %". Otherwise the amount is followed by the
            // shop's currency symbol.
            Aligne("Montant", bon.IsPourcentage() ? bon.GetBonP100().Value.ToString("0.##", CultureInfo.GetCultureInfo("fr-FR")) + " %"
                : Periode.Montant(bon.GetBonMontant()) + " " + magasin.Val<string>("symbole_monnaie"));
            Texte(string.Format("Emis le {0:dd/MM/yyyy}", bon.GetBonDateEmis()));
            if (bon.GetBonDateValidite().HasValue)
                Texte(string.Format("Valable jusqu'au {0:dd/MM/yyyy}", bon.GetBonDateValidite()));
            CodeBarre(bon.GetBonCode());
            Paragraphe(fin);
            Couper();
            // The count is taken only after the whole layout is written, and only for physical
            // vouchers.
            if (options.Support == OptionsBon.TSupport.Physique)
                bon.CompteImpression(Source);
        }
    }

    /// <summary>
    /// Le bon d'un règlement : Print(ctx, MetierDebit.ModReg) : le mode, le montant, la date
    /// d'encaissement d'un règlement différé, la devise, et le bon émis ou repris avec son code barre
    /// </summary>
    public class BonCD : DocumentTicket
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            MetierDebit.ModReg reg = (MetierDebit.ModReg)Args[0];
            // An emitted voucher takes precedence over a returned one here; Ticket.Reglements
            // checks them in the opposite order.
            MetierBon bon = reg.GetMetierEmissionBon() ?? reg.GetMetierRetourBon();
            Initialiser();
            Titre(Ticket.Libelle(reg).ToUpper());
            // The printed time is the time of printing, not the time of the payment.
            Texte(string.Format("{0:dd/MM/yyyy HH:mm}", DateTime.Now));
            Aligne("Montant", Periode.Montant(reg.Rg));
            if (reg.Date_Dif.HasValue)
                Texte(string.Format("A encaisser le {0:dd/MM/yyyy}", reg.Date_Dif));
            // A null currency value counts as zero, so the currency line appears only for a real
            // foreign-currency amount.
            if (reg.ValeurDevise.GetValueOrDefault() != 0)
                Aligne("Devise", Periode.Montant(reg.ValeurDevise.Value) + " " + reg.LibelleDevise);
            if (bon != null)
            {
                Texte("Bon " + bon.GetBonCode());
                if (bon.GetBonDateValidite().HasValue)
                    Texte(string.Format("Valable jusqu'au {0:dd/MM/yyyy}", bon.GetBonDateValidite()));
                CodeBarre(bon.GetBonCode());
            }
            Couper();
        }
    }

    /// <summary>
    /// Le ticket d'un service : Print(ctx, MetierTicketService, MetierDebit, message, date prévue, code) :
    /// la vente, le titre et le texte du service, les notes du client, la date prévue, le client, le code
    /// </summary>
    public class TicketService : DocumentTicket
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            MetierTicketService service = (MetierTicketService)Args[0];
            MetierDebit md = (MetierDebit)Args[1];
            // Args[2] holds the notes as a string array, Args[3] the planned date and Args[4] the
            // code. Both of the last two may be null.
            DateTime? prevue = (DateTime?)Args[3];
            long? code = (long?)Args[4];
            Initialiser();
            Ticket.EnTete(this, md);
            Titre(service.InfoService.Titre.ToUpper());
            Paragraphe(service.InfoService.TextTicket);
            Trait();
            // A null notes array prints no notes instead of failing.
            foreach (string note in (string[])Args[2] ?? new string[0])
                Paragraphe(note);
            if (prevue.HasValue)
                Texte(string.Format("Date prévue : {0:dd/MM/yyyy}", prevue));
            // Only a member sale prints the customer line, with last name, first name and
            // identifier.
            if (md.IsMembre())
                Texte(string.Format("Client : {0} {1} ({2})", md.MetierCarteClient.GetMembreNom().StylePrenom(), md.MetierCarteClient.GetMembrePrenom().StylePrenom(),
                    md.MetierCarteClient.GetMembreIdent()));
            if (code.HasValue)
                CodeBarre(code.Value.FormatNF525DocumentTicket().PadLeft(13, '0'));
            Couper();
        }
    }

    /// <summary>
    /// Le ticket d'une carte pré-payée : Print(ctx, MetierCPCarte, MetierDebit) : la vente, la
    /// valeur, la validité et le code barre de la carte
    /// </summary>
    public class TicketCartePrePayee : DocumentTicket
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            MetierCPCarte carte = (MetierCPCarte)Args[0];
            MetierDebit md = (MetierDebit)Args[1];
            Initialiser();
            // Without a sale there is no header, and the value is formatted with Periode.Montant.
            // With a sale, it uses the currency format of that sales day.
            if (md != null)
                Ticket.EnTete(this, md);
            Titre("CARTE PRE-PAYEE");
            Aligne("Valeur", md == null ? Periode.Montant(carte.GetCPCarteValeur()) : carte.GetCPCarteValeur().ToString("C", md.MetierJourneeVente.GetNumberFormatInfo()));
            // With no end date, the validity prints as an open-ended start date.
            Texte(string.Format("Valable du {0:dd/MM/yyyy}", carte.GetCPCarteDateDepart()) + (carte.GetCPCarteDateValidite().HasValue ? string.Format(" au {0:dd/MM/yyyy}", carte.GetCPCarteDateValidite()) : ""));
            CodeBarre(carte.GetCodeCode());
            Couper();
        }
    }

    /// <summary>
    /// Le bon de transfert d'une saisie : Print(ctx, OptionSaisieBarre) : du magasin du poste au
    /// magasin destinataire, les articles saisis comme le règle OptionsEdition, leurs quantités
    /// </summary>
    public class Transfert : DocumentTicket
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            OptionSaisieBarre saisie = (OptionSaisieBarre)Args[0];
            Initialiser();
            Titre("BON DE TRANSFERT");
            Texte(string.Format("{0:dd/MM/yyyy HH:mm}", DateTime.Now));
            // The origin is the shop of the current user's parameters. Magasin appends the shop
            // label when the row exists.
            Texte("De : " + Saisie.Magasin(Source, Source.UserParams.No_Magasin));
            Texte("Vers : " + Saisie.Magasin(Source, saisie.No_MagasinDest));
            Trait();
            foreach (Saisie.Article article in Saisie.Lire(Source, saisie))
                Aligne(article.No + " " + article.Designation(" "), article.Qte.ToString());
            Trait();
            // The total sums the entered quantities directly, not the rows read back from the
            // database.
            Aligne("Articles", saisie.Quantites.Values.Sum().ToString());
            Couper();
        }
    }

    /// <summary>
    /// Les articles d'une saisie par code barre : modèle, libellé et déclinaison lus en base,
    /// triés comme le demande OptionsEdition.TriCriteres
    /// </summary>
    internal static class Saisie
    {
        internal class Article
        {
            public long No;
            public int Qte;
            /// <summary>
            /// There are always three slots, in this order: model code, model label, variant. A
            /// hidden slot holds null, so EtiquettesSaisie can index them by position.
            /// </summary>
            public List<string> Textes;

            /// <summary>
            /// Empty and null slots are dropped, e.g. code "M12", hidden label and variant "Rouge"
            /// give "M12 Rouge" with a space separator.
            /// </summary>
            public string Designation(string Separateur) { return string.Join(Separateur, Textes.Where(t => !string.IsNullOrEmpty(t))); }
        }

        internal static List<Article> Lire(ContexteMetier Source, OptionSaisieBarre Saisie)
        {
            OptionSaisieBarre.Edition edition = Saisie.OptionsEdition;
            // WITH ORDINALITY numbers the keys in entry order. The LEFT JOINs keep an unknown
            // article number as a row whose model fields are null.
            IEnumerable<Ligne> lignes = Ligne.Lire(Source, "SELECT s.no AS no_article, m.code_modele, m.libelle, c.libelle AS critere, m.no_marque, m.no_classification "
                + "FROM unnest(ARRAY[" + string.Join(", ", Saisie.Quantites.Keys) + "]::bigint[]) WITH ORDINALITY AS s(no, rang) LEFT JOIN article a ON a.no_article = s.no "
                + "LEFT JOIN critmod c USING (no_critmod) LEFT JOIN modele m USING (no_modele) ORDER BY s.rang");
            // When neither brand nor sub-family is chosen, every key is null, so the first sort
            // leaves the order unchanged.
            Func<Ligne, long?> tri = edition.TriCriteres == ModesTriAffichageCritere.Marque ? l => l.Val<long?>("no_marque")
                : edition.TriCriteres == ModesTriAffichageCritere.SousFamille ? l => l.Val<long?>("no_classification") : (Func<Ligne, long?>)(l => null);
            // LINQ's OrderBy is stable, so rows with the same sort key and model code keep the
            // entry order from the query. Null keys sort first. Each Qte is looked up by the
            // article number that came from Quantites' own keys.
            return lignes.OrderBy(tri).ThenBy(l => l.Val<string>("code_modele")).Select(l => new Article
            {
                No = l.Val<long>("no_article"),
                Qte = Saisie.Quantites[l.Val<long>("no_article")],
                Textes = new List<string> { edition.AfficherCodeModele ? l.Val<string>("code_modele") : null, edition.AfficherLibelleModele ? l.Val<string>("libelle") : null,
                    edition.AffichageCriteres == ModesAffichageCritere.Affiche ? l.Val<string>("critere") : null }
            }).ToList();
        }

        internal static string Magasin(ContexteMetier Source, string No_Magasin)
        {
            // An unknown shop number prints alone, without a label.
            Ligne magasin = Ligne.Lire(Source, "SELECT libelle FROM magasin WHERE no_magasin = " + Ligne.Texte(No_Magasin)).FirstOrDefault();
            return No_Magasin + (magasin == null ? "" : " " + magasin.Val<string>("libelle"));
        }
    }

    /// <summary>
    /// Les commandes clients sur l'imprimante de tickets : Print(ctx, commandes par type) : pour
    /// chacune, son type, son magasin, sa date, son client, ses lignes, son total, l'acompte et le reste
    /// </summary>
    public class Reservation : DocumentTicket
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            CultureInfo fr = CultureInfo.GetCultureInfo("fr-FR");
            Initialiser();
            // Args[0] maps each order type to the order numbers as strings; each number is parsed
            // as long, and the order is loaded separately.
            foreach (KeyValuePair<MetierCdeClient.TypeCdeClient, List<string>> type in (Dictionary<MetierCdeClient.TypeCdeClient, List<string>>)Args[0])
                foreach (string no in type.Value)
                {
                    MetierCdeClient cde = MetierCdeClient.Charger(Source, long.Parse(no));
                    Titre(cde.GetNomMagasin());
                    Titre(EnumDescription.ReturnDescription(type.Key).ToUpper() + " N° " + cde.GetNoCdeClient());
                    Texte(string.Format("Du {0:dd/MM/yyyy}", cde.GetDateCde()));
                    // An empty client string skips the client line.
                    if (cde.GetClient() != "")
                        Texte("Client : " + cde.GetClient().StylePrenom());
                    Trait();
                    foreach (MetierCdeClient.LigCdeClient ligne in cde.Lignes)
                        Aligne(ligne.Qte.ToString("0.###", fr) + " " + ligne.Libelle, Periode.Montant(ligne.PVTTTC));
                    Trait();
                    // The total is summed from the lines, and the balance subtracts the deposit,
                    // e.g. 150 with a deposit of 50 leaves 100.
                    decimal total = cde.Lignes.Sum(l => l.PVTTTC);
                    Aligne("Total TTC", Periode.Montant(total));
                    Aligne("Acompte", Periode.Montant(cde.GetAcompte()));
                    Aligne("Reste à payer", Periode.Montant(total - cde.GetAcompte()));
                    // Each order ends with its own cut, so several orders come out as separate
                    // tickets.
                    Couper();
                }
        }
    }
}
