using Npgsql;

namespace RepGestionBase
{
    /// <summary>
    /// Contexte d'un traitement exécuté côté réplicateur : les instructions SQL
    /// passent directement sur la connexion PostgreSQL qu'on lui donne.
    /// </summary>
    public class ContexteReplicateur
    {
        public NpgsqlConnection Connexion { get; }

        public ContexteReplicateur(NpgsqlConnection Connexion)
        {
            this.Connexion = Connexion;
        }

        /// <summary>
        /// Exécute une instruction (DDL ou DML) et renvoie le nombre de lignes touchées
        /// </summary>
        public int SQLExecute(string sql)
        {
            using (NpgsqlCommand commande = new NpgsqlCommand(sql, Connexion))
                return commande.ExecuteNonQuery();
        }
    }
}
