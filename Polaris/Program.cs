using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Npgsql;
using LienSGBDM;
using Parametre;
using PlugIns;
using RepGestionBase;
using TemplateObjet.ParamsControl;
using norteRo.Utilitaire;

namespace Polaris
{
    /// <summary>
    /// Démarrage du poste de travail : connexion à la base, création du schéma
    /// dans une base vide, vues matérialisées, puis fenêtre principale.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            NameValueCollection reglages = ConfigurationManager.AppSettings;
            try
            {
                Demarrer(ChaineDeConnexion(reglages), reglages["CodeUtilisateur"], reglages["NoMagasin"]);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Impossible d'ouvrir la base de données :\n" + ex.Message, "Polaris",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 1;
            }
            Application.Run(new FenetrePrincipale(reglages["CodeUtilisateur"], reglages["NoMagasin"]));
            return 0;
        }

        /// <summary>
        /// Les parties de Polaris, dont les plug-ins sont cherchés au démarrage
        /// </summary>
        private static readonly string[] Parties = { "Metier", "Port", "Importateur", "ElneVel", "FicheStock" };

        /// <summary>
        /// Prépare la base, puis les réglages de l'utilisateur du poste avec ceux que déclarent les plug-ins
        /// </summary>
        public static void Demarrer(string ChaineDeConnexion, string CodeUtilisateur, string NoMagasin)
        {
            using (NpgsqlConnection connexion = new NpgsqlConnection(ChaineDeConnexion))
            {
                connexion.Open();
                PrepareBase(connexion);
            }
            ParamsSet declares = new ParamsSet();
            foreach (Plugin plugin in Plugin.Trouver(Parties.Select(Assembly.Load)))
                plugin.SetParamsList(declares);
            CurrentUser.Params = new Params(CodeUtilisateur, NoMagasin);
            CurrentUser.Params.Charger(new ContexteMetier(ChaineDeConnexion), declares);
            CurrentUser.ConfortParams = new TemplateObjet.UserConfort(ChaineDeConnexion, CodeUtilisateur);
            SGBDM.Connecter(ChaineDeConnexion, CodeUtilisateur);
        }

        /// <summary>
        /// Chaîne de connexion PostgreSQL faite des réglages du poste (Polaris.exe.config)
        /// </summary>
        public static string ChaineDeConnexion(NameValueCollection reglages)
        {
            NpgsqlConnectionStringBuilder chaine = new NpgsqlConnectionStringBuilder
            {
                Host = reglages["Serveur"],
                Port = int.Parse(reglages["Port"]),
                Database = reglages["Base"],
                Username = reglages["Utilisateur"],
                Password = reglages["MotDePasse"]
            };
            return chaine.ConnectionString;
        }

        /// <summary>
        /// Crée le schéma si la base est vide, puis crée et rafraîchit les vues matérialisées
        /// </summary>
        public static void PrepareBase(NpgsqlConnection connexion)
        {
            ContexteReplicateur contexte = new ContexteReplicateur(connexion);
            using (NpgsqlCommand compte = new NpgsqlCommand(
                "SELECT count(*) FROM information_schema.tables WHERE table_schema = current_schema()", connexion))
            {
                if ((long)compte.ExecuteScalar() == 0)
                    using (StreamReader schema = new StreamReader(
                        typeof(Program).Assembly.GetManifestResourceStream("Polaris.Schema.sql")))
                        contexte.SQLExecute(schema.ReadToEnd());
            }
            MaterialView.traitement(contexte);
        }
    }
}
