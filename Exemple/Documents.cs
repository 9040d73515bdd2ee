using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using Parametre;
using piu_Ventes;
using Port;
using RepGestionBase;
using TemplateObjet.ParamsControl;

namespace Exemple
{
    /// <summary>
    /// Les verbes des documents imprimés par une option de port (TOptionPort), donnée en XML
    /// </summary>
    public static class Documents
    {
        public const string Usage = @"
  Documents, sur l'option de port du fichier XML (SerialiseurOption), pour l'utilisateur et le magasin
  du poste (CodeUtilisateur, NoMagasin d'Exemple.exe.config) :
  ticket <option.xml> <no_ligvte> <sans prix 0|1> [motif]       imprime (et compte) le ticket
  ticket-tout <option.xml> <no_ligvte>                          le ticket, puis ses bons, services et cartes pré-payées
  bande <option.xml> <no_ligvte>                                la vente sur la bande de contrôle
  z <option.xml> <début> <fin> <mag,...> <caisses *|n-m> <banque 0|1> <bons 0|1> <espèces 0|1>
                                                                le Z des journées, magasins et caisses
  ventes <option.xml> <début> <fin> <mag,...> <caisses *|n-m> <libellés 0|1> [<hh:mm-hh:mm>|*] [<no-no>]
                                                                l'édition des ventes
  tiroir <option.xml>                                           ouvre le tiroir-caisse (et le compte)
  journal <option.xml> <ligne>...                               des lignes sur la bande
  cheque <option.xml> <date> <ville> <ordre> <montant>          imprime un chèque
  defectueux <option.xml> <message> <code>                      le message d'un article défectueux
  test-ticket <option.xml>                                      le test de l'imprimante de tickets";

        /// <summary>
        /// Exécute le verbe s'il est un document ; null sinon
        /// </summary>
        public static int? Executer(ContexteMetier contexte, string[] args)
        {
            string verbe = args[1];
            if (!Verbes.Contains(verbe))
                return null;
            TOptionPort option = SerialiseurOption.LoadFromXMLWithError(File.ReadAllText(args[2])).OptionPort;
            Params poste = new Params(ConfigurationManager.AppSettings["CodeUtilisateur"], ConfigurationManager.AppSettings["NoMagasin"]);
            poste.Charger(contexte, new ParamsSet());
            contexte.UserParams = poste;
            switch (verbe)
            {
                case "ticket":
                    option.PrintTicket(contexte, long.Parse(args[3]), args[4] == "1", args.Length > 5 ? args[5] : "Impression", "");
                    break;
                case "ticket-tout":
                    option.PrintTicketAll(contexte, MetierDebit.LoadLigVte(contexte, long.Parse(args[3]), true, true), false, "Impression", "");
                    break;
                case "bande":
                    option.PrintBandeCaisse(contexte, MetierDebit.LoadLigVte(contexte, long.Parse(args[3]), true, true));
                    break;
                case "z":
                    option.PrintZ(contexte, Date(args[3]), Date(args[4]), args[5].Split(',').ToList(), args[6] == "*", Caisse(args[6], 0), Caisse(args[6], 1),
                        args[7] == "1", args[8] == "1", args[9] == "1");
                    break;
                case "ventes":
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
            }
            Console.WriteLine(option.IsParametrage ? "{0} : {1} envoyé" : "aucun port paramétré : {1} n'est pas imprimé", option.ParamToString(), verbe);
            return 0;
        }

        static readonly string[] Verbes = { "ticket", "ticket-tout", "bande", "z", "ventes", "tiroir", "journal", "cheque", "defectueux", "test-ticket" };

        static DateTime Date(string texte) { return DateTime.ParseExact(texte, "yyyy-MM-dd", CultureInfo.InvariantCulture); }

        /// <summary>
        /// Les caisses n-m : la première (0) ou la dernière (1) ; * : toutes
        /// </summary>
        static int Caisse(string texte, int rang) { return texte == "*" ? 0 : int.Parse(texte.Split('-')[rang]); }
    }
}
