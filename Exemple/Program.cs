using System;
using System.IO;
using System.Threading;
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
                    MetierTmpModele tmp = MetierTmpModele.LoadFromTmpModele(contexte, long.Parse(args[2]));
                    tmp.modele.CodeModele = args[3];
                    tmp.modele.Modlibelle = args[4];
                    tmp.NoCritMod = long.Parse(args[5]);
                    tmp.Sauvegarde(contexte, true);
                    Afficher(tmp);
                    return 0;
                case "facture-action":
                    MetierFacture.MetierActionFacture action = new MetierFacture.MetierActionFacture();
                    action.AddNewClassTable(long.Parse(args[2]), int.Parse(args[3]));
                    action.Sauvegarde(contexte);
                    Console.WriteLine("action {0} demandée sur la facture {1}", args[3], args[2]);
                    return 0;
                case "facture-infos":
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
                    if (!option.IsParametrage)
                    {
                        Console.WriteLine("aucun port paramétré : rien n'est écrit");
                        return 0;
                    }
                    IPort port = option.CreatePort();
                    port.Open();
                    port.Write(args[3]);
                    port.Close();
                    Console.WriteLine("{0} : {1} octets écrits", option.ParamToString(), args[3].Length);
                    return 0;
                case "port-tester":
                    TOptionPort essai = SerialiseurOption.LoadFromXMLWithError(File.ReadAllText(args[2])).OptionPort;
                    Console.WriteLine("{0} : test {1}", essai.ParamToString(), essai.TestPort() ? "envoyé" : "non disponible");
                    Thread.Sleep(2000);
                    return 0;
                default:
                    return Usage();
            }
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
            Console.Error.WriteLine(@"Exemple.exe ""Host=localhost;Database=polaris;Username=polaris;Password=polaris"" verbe arguments
  tmpmodele <no_tmpmodele>                                        charge un tmpmodele et affiche son modèle
  tmpmodele-modifier <no_tmpmodele> <code> <libellé> <no_critmod>  change le modèle et le sauvegarde
  facture-action <no_facture> <action>                            demande une action sur une facture
  facture-infos <pays magasin> <pays société> <pays client> <nb mouvements magasin>
                                                                  règles d'une facture : vente transversale, internationale
  port-ecrire <option.xml> <texte>                                écrit le texte sur le port d'une option (XML de SerialiseurOption)
  port-tester <option.xml>                                        TestPort de l'option (IPP : envoie C:\var\Polaris\tmp\zebrafic.txt)");
            return 2;
        }
    }
}
