/*
 * Runs one business operation from the command line, where the first argument is a connection
 * string and the second is a verb. Main builds a ContexteMetier from the connection string and
 * hands it to Executer, which picks the case that matches the verb. A verb it does not know goes
 * to Documents.Executer, and a null result from that call falls back to Usage. The two import
 * verbs share Importer, which groups the trailing key=article:quantity arguments and prints the
 * movements and errors that the MetierMvt call fills in. The exit code is 0 on success, 1 for any
 * exception and 2 for the usage text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using logger;
using mellaNia.Importateur;
using norteRo.Metier.Mouvement;
using Port;
using RepGestionBase;

namespace Exemple
{
    /// <summary>
    /// Exemple.exe "chaîne de connexion" verbe arguments...
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
                return Usage();
            try
            {
                // The ContexteMetier is built inside the try, so a bad connection string, a
                // missing argument (IndexOutOfRangeException) or an unparsable number in any verb
                // is printed and gives exit code 1.
                return Executer(new ContexteMetier(args[0]), args);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Erreur : " + ex.Message);
                return 1;
            }
        }

        private static int Executer(ContexteMetier contexte, string[] args)
        {
            switch (args[1])
            {
                case "tmpmodele":
                    Afficher(MetierTmpModele.LoadFromTmpModele(contexte, long.Parse(args[2])));
                    return 0;
                case "tmpmodele-modifier":
                    // The record is loaded, changed in memory and then saved, so Afficher shows
                    // the values as they stand after Sauvegarde.
                    MetierTmpModele tmp = MetierTmpModele.LoadFromTmpModele(contexte, long.Parse(args[2]));
                    tmp.modele.CodeModele = args[3];
                    tmp.modele.Modlibelle = args[4];
                    tmp.NoCritMod = long.Parse(args[5]);
                    tmp.Sauvegarde(contexte, true);
                    Afficher(tmp);
                    return 0;
                case "facture-action":
                    MetierFacture.MetierActionFacture action = new MetierFacture.MetierActionFacture();
                    // The action is queued on the object with the invoice number first and the
                    // action code second, and it is only written by the Sauvegarde that follows.
                    action.AddNewClassTable(long.Parse(args[2]), int.Parse(args[3]));
                    action.Sauvegarde(contexte);
                    Console.WriteLine("action {0} demandée sur la facture {1}", args[3], args[2]);
                    return 0;
                case "facture-infos":
                    // Nothing is read from the database for this case: both rules are computed
                    // from these four numbers alone.
                    MetierFacture.InfosFacture infos = new MetierFacture.InfosFacture
                    {
                        NoPaysMag = long.Parse(args[2]),
                        NoPaysSoc = long.Parse(args[3]),
                        NoPaysCli = long.Parse(args[4]),
                        NbMvtMagasin = int.Parse(args[5])
                    };
                    Console.WriteLine("vente transversale : {0}", infos.IsVteTra());
                    Console.WriteLine("internationale : {0}", infos.International());
                    return 0;
                case "port-ecrire":
                    TOptionPort option = SerialiseurOption.LoadFromXMLWithError(File.ReadAllText(args[2])).OptionPort;
                    // An option with no port configured still exits with 0, so a caller cannot
                    // tell this case from a write that succeeded.
                    if (!option.IsParametrage)
                    {
                        Console.WriteLine("aucun port paramétré : rien n'est écrit");
                        return 0;
                    }
                    // The port is opened, written and closed in that order. Its kind and settings
                    // come only from the option in the XML file.
                    IPort port = option.CreatePort();
                    port.Open();
                    port.Write(args[3]);
                    port.Close();
                    Console.WriteLine("{0} : {1} caractères écrits", option.ParamToString(), args[3].Length);
                    return 0;
                case "port-tester":
                    TOptionPort essai = SerialiseurOption.LoadFromXMLWithError(File.ReadAllText(args[2])).OptionPort;
                    Console.WriteLine("{0} : test {1}", essai.ParamToString(), essai.TestPort() ? "envoyé" : "non disponible");
                    Thread.Sleep(2000);
                    return 0;
                case "import-commande":
                    // The first quantity line is at index 7 for orders: label 2, coef_pa 3, order
                    // numbers 4, reliquat 5 and préparation 6. For transfers it is at index 5:
                    // label 2, numbers 3 and reliquat 4.
                    return Importer(contexte, args, 7, true);
                case "import-transfert":
                    return Importer(contexte, args, 5, false);
                case "commandetwo":
                    // Every constructor argument is null, empty or a default, because the object
                    // is built only to read its TypeImport.
                    ICommande importateur = new ICommandeTwo(null, null, new OptionImp(), "", "", "", "", DateTime.Today, 1m, DateTime.Today, default(TypeCde), false, "");
                    Console.WriteLine("TypeImport : {0}", importateur.TypeImport);
                    return 0;
                default:
                    // Documents.Executer returns an int? where null means it does not handle the
                    // verb. In that case Usage prints the help and returns 2.
                    return Documents.Executer(contexte, args) ?? Usage();
            }
        }

        /// <summary>
        /// Importe les lignes &lt;cle&gt;=&lt;no_article&gt;:&lt;qte&gt; qui suivent les options, affiche
        /// le mouvement de chaque clé et les erreurs
        /// </summary>
        private static int Importer(ContexteMetier contexte, string[] args, int premiereLigne, bool commande)
        {
            // Lines that share a key merge into one LigneTra. For example, A=12:3 and A=15:1.5
            // give key A the quantities {12: 3, 15: 1.5}. A repeated key and article pair keeps
            // the last quantity.
            Dictionary<string, LigneTra> lignes = new Dictionary<string, LigneTra>();
            foreach (string ligne in args.Skip(premiereLigne))
            {
                // The line is split on both '=' and ':', so "A=12:3" gives the key, the article
                // and the quantity in that order. A line with fewer parts throws and ends with
                // exit code 1.
                string[] parties = ligne.Split('=', ':');
                if (!lignes.ContainsKey(parties[0]))
                    lignes[parties[0]] = new LigneTra();
                // Because the invariant culture is used, the quantity always takes '.' as its
                // decimal separator, whatever the machine's locale.
                lignes[parties[0]].Quantites[long.Parse(parties[1])] = decimal.Parse(parties[2], CultureInfo.InvariantCulture);
            }
            Dictionary<string, MetierMvt> mouvements = new Dictionary<string, MetierMvt>();
            Dictionary<string, RefErreur> erreurs = new Dictionary<string, RefErreur>();
            // The document numbers are at index 4 for orders and 3 for transfers, separated by
            // commas. For example, "10,11" gives [10, 11].
            List<long> bons = args[commande ? 4 : 3].Split(',').Select(long.Parse).ToList();
            // Flags count as true only when they are exactly "1". The called methods fill the
            // mouvements and erreurs dictionaries that are passed to them empty, and the two loops
            // below only read them.
            if (commande)
                MetierMvt.ImportationTransfertAJourCommande(contexte, lignes, mouvements, args[2], decimal.Parse(args[3], CultureInfo.InvariantCulture), bons,
                    args[5] == "1", args[6] == "1", null, erreurs, null, ULog.AppLog);
            else
                MetierMvt.ImportationTransfertAJourTransfert(contexte, lignes, mouvements, args[2], bons, args[4] == "1", null, erreurs, null, ULog.AppLog);
            foreach (KeyValuePair<string, MetierMvt> mouvement in mouvements)
                Console.WriteLine("clé {0} : mouvement {1}", mouvement.Key, mouvement.Value.NoEntMvt);
            // Errors are keyed by article and carry the quantity that was not imported.
            foreach (KeyValuePair<string, RefErreur> erreur in erreurs)
                Console.WriteLine("article {0} non importé : {1} ({2})", erreur.Key, erreur.Value.Erreur, erreur.Value.Quantite);
            return 0;
        }

        private static void Afficher(MetierTmpModele tmp)
        {
            Console.WriteLine("no_tmpmodele : {0}", tmp.NoTmpModele);
            Console.WriteLine("modele : {0}", tmp.modele.ToJSON());
            Console.WriteLine("no_critmod : {0}", tmp.NoCritMod);
            Console.WriteLine("dateinsert : {0}", tmp.DateInsert);
            Console.WriteLine("datemodification : {0}", tmp.DateModification);
            Console.WriteLine("groupinsert : {0}", tmp.GroupInsert);
        }

        private static int Usage()
        {
            // The usage goes to stderr with Documents.Usage appended, and return code 2 keeps a
            // usage failure apart from the exit code 1 used for exceptions.
            Console.Error.WriteLine(@"Exemple.exe ""Host=localhost;Database=polaris;Username=polaris;Password=polaris"" verbe arguments
  tmpmodele <no_tmpmodele>                                        charge un tmpmodele et affiche son modèle
  tmpmodele-modifier <no_tmpmodele> <code> <libellé> <no_critmod>  change le modèle et le sauvegarde
  facture-action <no_facture> <action>                            demande une action sur une facture
  facture-infos <pays magasin> <pays société> <pays client> <nb mouvements magasin>
                                                                  règles d'une facture : vente transversale, internationale
  port-ecrire <option.xml> <texte>                                écrit le texte sur le port d'une option (XML de SerialiseurOption)
  port-tester <option.xml>                                        TestPort de l'option (IPP : envoie C:\var\Polaris\tmp\zebrafic.txt)
  import-commande <libellé> <coef_pa> <no_entcde,...> <reliquat 0|1> <préparation 0|1> <clé>=<no_article>:<qté>...
                                                                  reçoit les lignes des commandes : un mouvement par clé
  import-transfert <libellé> <no_enttra,...> <reliquat 0|1> <clé>=<no_article>:<qté>...
                                                                  reçoit les lignes des bons de transfert : un mouvement par clé
  commandetwo                                                     construit un importateur CommandeTwo et affiche sa sorte" + Documents.Usage);
            return 2;
        }
    }
}
