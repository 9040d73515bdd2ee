using System;
using Npgsql;

namespace Polaris.Tests
{
    /// <summary>
    /// Une base PostgreSQL neuve pour une classe de tests, préparée par le démarrage
    /// de Polaris, supprimée à la fin. La base d'entretien et le rôle viennent de
    /// POLARIS_TEST_CONNEXION (par défaut ceux que crée .ci/run).
    /// </summary>
    public sealed class BaseDeTest : IDisposable
    {
        static readonly string Entretien = Environment.GetEnvironmentVariable("POLARIS_TEST_CONNEXION")
            ?? "Host=localhost;Port=5432;Database=polaris_tests;Username=polaris;Password=polaris";

        /// <summary>
        /// The name is the prefix plus 32 hex digits with no dashes, so it can go unquoted into
        /// CREATE and DROP DATABASE.
        /// </summary>
        public string Nom { get; } = "polaris_test_" + Guid.NewGuid().ToString("N");
        public string ChaineDeConnexion { get; }

        public BaseDeTest()
        {
            // The database is created through the maintenance connection because it does not exist
            // yet. ChaineDeConnexion can only be built after this.
            Executer(Entretien, "CREATE DATABASE " + Nom);
            ChaineDeConnexion = new NpgsqlConnectionStringBuilder(Entretien) { Database = Nom }.ConnectionString;
            using (NpgsqlConnection connexion = Ouvrir())
                Program.PrepareBase(connexion);
        }

        public NpgsqlConnection Ouvrir()
        {
            NpgsqlConnection connexion = new NpgsqlConnection(ChaineDeConnexion);
            connexion.Open();
            return connexion;
        }

        public void Executer(string sql) => Executer(ChaineDeConnexion, sql);

        public object Lire(string sql)
        {
            using (NpgsqlConnection connexion = Ouvrir())
            using (NpgsqlCommand commande = new NpgsqlCommand(sql, connexion))
                return commande.ExecuteScalar();
        }

        static void Executer(string chaine, string sql)
        {
            using (NpgsqlConnection connexion = new NpgsqlConnection(chaine))
            {
                connexion.Open();
                using (NpgsqlCommand commande = new NpgsqlCommand(sql, connexion))
                    commande.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            // Pooled connections to the test database would keep it in use, so they are cleared
            // before the drop.
            NpgsqlConnection.ClearAllPools();
            // un autovacuum encore connecté (que le rôle ne peut arrêter) fait échouer la suppression : on réessaie
            for (int essai = 1; ; essai++)
                try
                {
                    // There are up to 10 attempts, 500 ms apart, which is about 4.5 s of waiting.
                    // The tenth failure propagates.
                    Executer(Entretien, "DROP DATABASE IF EXISTS " + Nom + " WITH (FORCE)");
                    return;
                }
                catch (PostgresException) when (essai < 10)
                {
                    System.Threading.Thread.Sleep(500);
                }
        }
    }
}
