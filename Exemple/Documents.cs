/*
 * Runs a command-line verb that prints a document through a port option loaded from an XML file.
 * Executer strips an optional -mail suffix and returns null for verbs it does not handle. It then
 * loads the option and the parameters for the user and store set in the application settings, and
 * dispatches on the verb, reading the remaining arguments by position. Every verb except
 * ticket-pdf ends by reporting whether a port is configured; ticket-pdf writes its own result and
 * returns early. Small helpers parse dates, cash register ranges, optional arguments and
 * article:quantity pairs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using Parametre;
using piu_Ventes;
using Port;
using Port.Params;
using CustomReports;
using piu_Ventes.CdeClient;
using RepGestionBase;
using TemplateObjet.ParamsControl;

namespace Exemple
{
    /// <summary>
    /// Les verbes des documents imprimés par une option de port (TOptionPort), donnée en XML
    /// </summary>
    public static class Documents
    {
        /// <summary>
        /// Help text for the verbs. In the code, args[1] is the verb and args[2] the option file,
        /// so the first argument after the file is args[3].
        /// </summary>
        public const string Usage = @"
  Documents, sur l'option de port du fichier XML (SerialiseurOption), pour l'utilisateur et le magasin
  du poste (CodeUtilisateur, NoMagasin d'Exemple.exe.config) :
  ticket <option.xml> <no_ligvte> <sans prix 0|1> [motif] [e-mail]
                                                                  imprime (et compte) le ticket
  ticket-tout <option.xml> <no_ligvte> [e-mail]                   le ticket, puis ses bons, services et cartes pré-payées
  bande <option.xml> <no_ligvte>                                  la vente sur la bande de contrôle
  z <option.xml> <début> <fin> <mag,...> <caisses *|n-m> <banque 0|1> <bons 0|1> <espèces 0|1> [cumulé 0|1]
                                                                  le Z des journées, magasins et caisses
  ventes <option.xml> <début> <fin> <mag,...> <caisses *|n-m> <libellés 0|1> [<hh:mm-hh:mm>|*] [<no-no>]
                                                                  l'édition des ventes
  tiroir <option.xml>                                             ouvre le tiroir-caisse (et le compte)
  journal <option.xml> <ligne>...                                 des lignes sur la bande
  cheque <option.xml> <date> <ville> <ordre> <montant>            imprime un chèque
  defectueux <option.xml> <message> <code>                        le message d'un article défectueux
  test-ticket <option.xml>                                        le test de l'imprimante de tickets
  bon <option.xml> <no_bon> <no_magasin> [no_ligvte] [e-mail]     imprime un bon (compté si son support est physique)
  bon-cd <option.xml> <no_ligvte> <rang>                          le bon du rang-ième règlement du ticket (remises comprises)
  service <option.xml> <no_tssuivi> [e-mail]                      le ticket d'un service vendu
  carte-pp <option.xml> <no_cpcarte> [no_ligvte] [e-mail]         le ticket d'une carte pré-payée
  etiq-carte <option.xml> <no_cpcarte>                            l'étiquette d'une carte pré-payée
  etiq-clients <option.xml> <no_carte,...|filtre SQL sur membre> <qté> <par code postal 0|1>
                                                                  les étiquettes des clients
  saisie <option.xml> <code 0|1> <libellé 0|1> <tri 0|1|2> <no_article>:<qté>...
                                                                  les étiquettes d'une saisie par code barre
  saisie-web <option.xml> <no_article>:<qté>...                   de même, réglées par les réglages optionsprint*
  transfert <option.xml> <magasin destinataire> <no_article>:<qté>...
                                                                  le bon de transfert d'une saisie
  reservation <option.xml> <type>=<no_cdeclient>,... ...          les commandes clients (types : Devis, InternetBon,
                                                                  BonCommande, BonReservation) ; sans ImpreReservationTicket,
                                                                  leurs états dans reservation.pdf
  test-eltron <option.xml>                                        le test de l'imprimante d'étiquettes
  ticket-pdf <option.xml> <no_ligvte> <sans prix 0|1>             un PDF du ticket, de ses bons, services et cartes
  ticket-mail, ticket-tout-mail, bon-mail, service-mail, carte-pp-mail : de même, le poste envoyant les tickets
  par e-mail (OptionsTicketMail) : en PDF au client (ou à l'adresse donnée) dans le dossier DossierMail, sinon
  le PDF part à l'imprimante du réglage Imprimante.Microsoft Print to PDF (hôte:port)";

        /// <summary>
        /// Exécute le verbe s'il est un document ; null sinon
        /// </summary>
        public static int? Executer(ContexteMetier contexte, string[] args)
        {
            // Number parsing with int.Parse, long.Parse and plain decimal rules follows this
            // thread culture. Dates, hours and cheque amounts are parsed with an exact format or
            // the invariant culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = LoadResources.LoadPack.CurrentCulture;
            // A verb ending in -mail, such as bon-mail, sets OptionsTicketMail on the context. It
            // is then handled as its base verb: removing the five characters of -mail leaves bon.
            contexte.OptionsTicketMail = args[1].EndsWith("-mail");
            string verbe = contexte.OptionsTicketMail ? args[1].Substring(0, args[1].Length - 5) : args[1];
            // Unknown verbs, and -mail on a verb outside the five ticket-like ones, return null
            // before any file is read; z-mail, for example, returns null.
            if (!Verbes.Contains(verbe) || contexte.OptionsTicketMail && !new[] { "ticket", "ticket-tout", "bon", "service", "carte-pp" }.Contains(verbe))
                return null;
            // The option file is read only after the verb is accepted; its text is deserialized,
            // and the port option is taken from it.
            TOptionPort option = SerialiseurOption.LoadFromXMLWithError(File.ReadAllText(args[2])).OptionPort;
            // Parameters for the station's user code and store number come from the config file.
            // They are loaded with an empty ParamsSet and set on the context before anything is
            // printed.
            Params poste = new Params(ConfigurationManager.AppSettings["CodeUtilisateur"], ConfigurationManager.AppSettings["NoMagasin"]);
            poste.Charger(contexte, new ParamsSet());
            contexte.UserParams = poste;
            switch (verbe)
            {
                case "ticket":
                    // args[4] equal to 1 means without prices. args[5] is the reason and defaults
                    // to Impression; args[6] is the optional e-mail.
                    option.PrintTicket(contexte, long.Parse(args[3]), args[4] == "1", args.Length > 5 ? args[5] : "Impression", Arg(args, 6));
                    break;
                case "ticket-tout":
                    // The sale is loaded from no_ligvte and passed with a false flag and the fixed
                    // reason Impression; the e-mail is args[4].
                    option.PrintTicketAll(contexte, MetierDebit.LoadLigVte(contexte, long.Parse(args[3]), true, true), false, "Impression", Arg(args, 4));
                    break;
                case "bande":
                    option.PrintBandeCaisse(contexte, MetierDebit.LoadLigVte(contexte, long.Parse(args[3]), true, true));
                    break;
                case "z":
                    // args[6] is either * for all registers, which also sets both bounds to 0, or
                    // a range such as 3-7, which gives 3 and 7. The cumulated flag in args[10] is
                    // optional and is false when absent.
                    option.PrintZ(contexte, Date(args[3]), Date(args[4]), args[5].Split(',').ToList(), args[6] == "*", Caisse(args[6], 0), Caisse(args[6], 1),
                        args[7] == "1", args[8] == "1", args[9] == "1", args.Length > 10 && args[10] == "1");
                    break;
                case "ventes":
                    // The hour and sale-number ranges are optional and default to *. A * disables
                    // that filter and passes DateTime.MinValue or 0 instead. A range such as
                    // 08:00-12:30 is split at the dash, and each side is parsed with the invariant
                    // culture.
                    string heures = args.Length > 8 ? args[8] : "*", nos = args.Length > 9 ? args[9] : "*";
                    option.EditionDesVente(contexte, Date(args[3]), Date(args[4]), args[5].Split(',').ToList(), args[6] == "*", Caisse(args[6], 0), Caisse(args[6], 1), args[7] == "1",
                        heures != "*", heures == "*" ? DateTime.MinValue : DateTime.Parse(heures.Split('-')[0], CultureInfo.InvariantCulture),
                        heures == "*" ? DateTime.MinValue : DateTime.Parse(heures.Split('-')[1], CultureInfo.InvariantCulture),
                        nos != "*", nos == "*" ? 0 : long.Parse(nos.Split('-')[0]), nos == "*" ? 0 : long.Parse(nos.Split('-')[1]));
                    break;
                case "tiroir":
                    option.OpenTiroir(contexte);
                    break;
                case "journal":
                    // Exactly one line goes through the single-string overload; zero lines or
                    // several lines go as a list.
                    if (args.Length == 4)
                        option.PrintLogBand(contexte, args[3]);
                    else
                        option.PrintLogBand(contexte, args.Skip(3).ToList());
                    break;
                case "cheque":
                    option.PrintCheque(contexte, new OptionCheque { Date = Date(args[3]), Ville = args[4], OrdreCheque = args[5], Montant = decimal.Parse(args[6], CultureInfo.InvariantCulture) });
                    break;
                case "defectueux":
                    option.MessageDefectueur(contexte, args[3], args[4]);
                    break;
                case "test-ticket":
                    option.TestImpressionTicket(contexte);
                    break;
                case "bon":
                    // args[4] is the store number and args[6] the optional e-mail. args[5] is an
                    // optional sale, loaded only when there are more than five arguments, so an
                    // e-mail needs a sale number before it.
                    option.PrintBon(contexte, MetierBon.Charger(contexte, long.Parse(args[3])), args[4], Arg(args, 6),
                        args.Length > 5 ? MetierDebit.LoadLigVte(contexte, long.Parse(args[5]), true, true) : null);
                    break;
                case "bon-cd":
                    // The rank is one-based: rank 1 takes the first payment from GetModRegs(true).
                    // A rank beyond the number of payments makes ElementAt throw.
                    option.PrintBonCD(contexte, MetierDebit.LoadLigVte(contexte, long.Parse(args[3]), true, true).GetModRegs(true).ElementAt(int.Parse(args[4]) - 1));
                    break;
                case "service":
                    MetierSuiviService suivi = MetierSuiviService.Charger(contexte, long.Parse(args[3]));
                    // The service ticket is built from the service record: its parameters number,
                    // sale, client note, pickup date and record numbers, with a count of 1.
                    option.TicketService(contexte, MetierTicketService.LoadFromTicketService(contexte, suivi.GetTSSuivieNoTSParams().ToString()), Arg(args, 4),
                        MetierDebit.LoadLigVte(contexte, suivi.GetTSSuivieNoLigVte(), true, true), suivi.GetTSSuivieNoteClients(), suivi.GetTSSuivieDateRecuperation(), 1, suivi.GetTSSuivieNoTSSuivis());
                    break;
                case "carte-pp":
                    // The e-mail is args[5] and the sale is args[4], so an e-mail needs a sale
                    // number before it.
                    option.TicketCartePrePayer(contexte, MetierCPCarte.Charger(contexte, long.Parse(args[3])), Arg(args, 5),
                        args.Length > 4 ? MetierDebit.LoadLigVte(contexte, long.Parse(args[4]), true, true) : null);
                    break;
                case "etiq-carte":
                    option.PrintEtiquetteCarteInterne(contexte, args[3]);
                    break;
                case "etiq-clients":
                    // An argument made only of digits and commas, including an empty one since All
                    // holds on no characters, is read as card numbers. Anything else is used as an
                    // SQL filter on members.
                    OptionClients clients = args[3].All(c => char.IsDigit(c) || c == ',') ? new OptionClients(args[3]) { TrieCodePostal = args[5] == "1" }
                        : new OptionClients(new Filters.FilterComponent { SQLFilter = args[3] }, args[5] == "1");
                    clients.Qte = int.Parse(args[4]);
                    option.PrintEtiquetteClient(contexte, clients);
                    break;
                case "saisie":
                    // The article pairs start at args[6], after the code, label and sort
                    // arguments; args[5] is cast to ModesTriAffichageCritere.
                    OptionSaisieBarre saisie = Saisie(args.Skip(6), poste);
                    saisie.OptionsEdition.AfficherCodeModele = args[3] == "1";
                    saisie.OptionsEdition.AfficherLibelleModele = args[4] == "1";
                    saisie.OptionsEdition.TriCriteres = (ModesTriAffichageCritere)int.Parse(args[5]);
                    option.PrintSaisieBarre(contexte, saisie);
                    break;
                case "saisie-web":
                    option.PrintSaisieBarreWeb(contexte, Saisie(args.Skip(3), poste));
                    break;
                case "transfert":
                    OptionSaisieBarre transfert = Saisie(args.Skip(4), poste);
                    transfert.No_MagasinDest = args[3];
                    // Transfer slips always show both the model code and the model label.
                    transfert.OptionsEdition.AfficherCodeModele = transfert.OptionsEdition.AfficherLibelleModele = true;
                    option.ImpressionTransfert(contexte, transfert);
                    break;
                case "reservation":
                    // Each argument has the form type=numbers; for example, Devis=12,15 maps Devis
                    // to [12, 15]. The type name must match the enum, and repeating a type makes
                    // ToDictionary throw.
                    Dictionary<MetierCdeClient.TypeCdeClient, List<string>> commandes = args.Skip(3).ToDictionary(
                        a => (MetierCdeClient.TypeCdeClient)Enum.Parse(typeof(MetierCdeClient.TypeCdeClient), a.Split('=')[0]), a => a.Split('=')[1].Split(',').ToList());
                    CustomReportFormater etats = option.ImpressionReservation(contexte, commandes);
                    // A non-null result holds the reports. They are saved to reservation.pdf in
                    // the working directory, and their models are listed.
                    if (etats != null)
                    {
                        etats.Document.Save("reservation.pdf");
                        Console.WriteLine("états {0} dans reservation.pdf", string.Join(", ", etats.Modeles));
                    }
                    break;
                case "test-eltron":
                    option.TestImpressionEltron(contexte);
                    break;
                case "ticket-pdf":
                    // Writes whatever PrintTicketFilePDF returns, then returns before the port
                    // message below.
                    Console.WriteLine(option.PrintTicketFilePDF(contexte, MetierDebit.LoadLigVte(contexte, long.Parse(args[3]), true, true), args[4] == "1"));
                    return 0;
            }
            // IsParametrage chooses the message; the {0} placeholder appears only in the first
            // message.
            Console.WriteLine(option.IsParametrage ? "{0} : {1} envoyé" : "aucun port paramétré : {1} n'est pas imprimé", option.ParamToString(), verbe);
            return 0;
        }

        /// <summary>
        /// The verbs that Executer handles; any other verb returns null.
        /// </summary>
        static readonly string[] Verbes = { "ticket", "ticket-tout", "bande", "z", "ventes", "tiroir", "journal", "cheque", "defectueux", "test-ticket",
            "bon", "bon-cd", "service", "carte-pp", "etiq-carte", "etiq-clients", "saisie", "saisie-web", "transfert", "reservation", "test-eltron", "ticket-pdf" };

        /// <summary>
        /// An absent optional argument becomes an empty string: with six arguments, Arg(args, 6)
        /// returns an empty string.
        /// </summary>
        static string Arg(string[] args, int rang) { return args.Length > rang ? args[rang] : ""; }

        /// <summary>
        /// Une saisie par code barre : les &lt;no_article&gt;:&lt;qté&gt;, les réglages du poste
        /// </summary>
        static OptionSaisieBarre Saisie(IEnumerable<string> lignes, Params poste)
        {
            OptionSaisieBarre saisie = new OptionSaisieBarre { UserParams = poste };
            // Each pair no_article:qté sets that article's quantity. A repeated article keeps its
            // last value: 5:2 followed by 5:3 leaves 3.
            foreach (string ligne in lignes)
                saisie.Quantites[long.Parse(ligne.Split(':')[0])] = int.Parse(ligne.Split(':')[1]);
            return saisie;
        }

        /// <summary>
        /// Only the yyyy-MM-dd form is accepted; any other form throws.
        /// </summary>
        static DateTime Date(string texte) { return DateTime.ParseExact(texte, "yyyy-MM-dd", CultureInfo.InvariantCulture); }

        /// <summary>
        /// Les caisses n-m : la première (0) ou la dernière (1) ; * : toutes
        /// </summary>
        static int Caisse(string texte, int rang) { return texte == "*" ? 0 : int.Parse(texte.Split('-')[rang]); }
    }
}
