// Bouchon : tient lieu du serveur de réplication de Polaris, un programme séparé que
// nous n'avons pas. Il tourne dans le processus (compilé dans Socle) : il applique
// chaque lot d'instructions à PostgreSQL en une transaction et répond
// ReplicationQueueReceived, ou ReplicationError avec la raison (rien n'est appliqué).
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using NpgsqlTypes;
using RepClient;
using RepGestionBase.Replication;

namespace Bouchons
{
    public static class Replicateur
    {
        public static RepMessage Recevoir(string ChaineDeConnexion, Instructions Instructions)
        {
            using (NpgsqlConnection connexion = new NpgsqlConnection(ChaineDeConnexion))
            {
                connexion.Open();
                using (NpgsqlTransaction transaction = connexion.BeginTransaction())
                {
                    try
                    {
                        foreach (Instruction instruction in Instructions)
                            Appliquer(connexion, instruction);
                        transaction.Commit();
                        return new RepMessage(Answers.ReplicationQueueReceived, "");
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();
                        return new RepMessage(Answers.ReplicationError, ex.Message);
                    }
                }
            }
        }

        private static void Appliquer(NpgsqlConnection connexion, Instruction instruction)
        {
            using (NpgsqlCommand commande = new NpgsqlCommand("", connexion))
            {
                switch (instruction)
                {
                    case InstructionInsert insert:
                        commande.CommandText = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", insert.Table,
                            string.Join(", ", insert.Fields.Select(f => f.Column)),
                            string.Join(", ", insert.Fields.Select(f => Parametre(commande, f.Value))));
                        commande.ExecuteNonQuery();
                        break;
                    case InstructionUpdate update when !update.Erreur:
                        // Seule cette modification est abandonnée si elle échoue
                        using (NpgsqlCommand point = new NpgsqlCommand("SAVEPOINT modification", connexion))
                        {
                            point.ExecuteNonQuery();
                            try
                            {
                                Modifier(commande, update.Table, update.Fields, new[] { update.Key });
                                point.CommandText = "RELEASE SAVEPOINT modification";
                            }
                            catch (Exception)
                            {
                                point.CommandText = "ROLLBACK TO SAVEPOINT modification";
                            }
                            point.ExecuteNonQuery();
                        }
                        break;
                    case InstructionUpdate update:
                        Modifier(commande, update.Table, update.Fields, new[] { update.Key });
                        break;
                    case InstructionBloc bloc:
                        foreach (Instruction partie in bloc.Instructions)
                            Appliquer(connexion, partie);
                        break;
                    case InstructionUpdateMasse masse:
                        Modifier(commande, masse.Table, masse.Fields, masse.Keys);
                        break;
                    case InstructionQuarantaine quarantaine:
                        Modifier(commande, quarantaine.Table, new[] { new Field("quarantaine", (int)quarantaine.Quarantaine) }, new[] { quarantaine.Key });
                        break;
                    default:
                        throw new NotSupportedException("Instruction inconnue du réplicateur : " + instruction.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Modifie chaque ligne désignée par sa clé no_&lt;table&gt;; une clé absente refuse le lot
        /// </summary>
        private static void Modifier(NpgsqlCommand commande, string table, Field[] champs, IEnumerable<string> cles)
        {
            commande.CommandText = string.Format("UPDATE {0} SET {1} WHERE no_{0}::text = @cle", table,
                string.Join(", ", champs.Select(f => f.Column + " = " + Parametre(commande, f.Value))));
            NpgsqlParameter cle = commande.Parameters.AddWithValue("cle", "");
            foreach (string valeur in cles)
            {
                cle.Value = valeur;
                if (commande.ExecuteNonQuery() == 0)
                    throw new InvalidOperationException(string.Format("aucune ligne {0} dans {1}", valeur, table));
            }
        }

        /// <summary>
        /// Ajoute la valeur en paramètre ; un texte part sans type pour que PostgreSQL
        /// le convertisse dans celui de la colonne
        /// </summary>
        private static string Parametre(NpgsqlCommand commande, object valeur)
        {
            string nom = "p" + commande.Parameters.Count;
            if (valeur is string)
                commande.Parameters.Add(new NpgsqlParameter(nom, NpgsqlDbType.Unknown) { Value = valeur });
            else
                commande.Parameters.AddWithValue(nom, valeur ?? DBNull.Value);
            return "@" + nom;
        }
    }
}
