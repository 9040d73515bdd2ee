using System;
using System.Collections.Generic;
using System.Globalization;
using logger;
using Npgsql;
using Parametre;
using RepClient;
using RepCommon.Constantes;
using RepGestionBase.Replication;
using RepGestionSQL;

namespace RepGestionBase
{
    /// <summary>
    /// Contexte des classes métier : les lectures vont directement à PostgreSQL,
    /// les écritures passent par le réplicateur.
    /// </summary>
    public class ContexteMetier
    {
        public string ChaineDeConnexion { get; }

        /// <summary>
        /// Les réglages de l'utilisateur, ceux de l'utilisateur connecté par défaut
        /// </summary>
        public Params UserParams { get; set; } = CurrentUser.Params;

        /// <summary>
        /// Le journal de l'application ; l'audit NF525 va dans la base du contexte
        /// </summary>
        public ULog Logs { get; }

        /// <summary>
        /// Le poste envoie les tickets par e-mail
        /// </summary>
        public bool OptionsTicketMail { get; set; }

        /// <summary>
        /// Le poste travaille sans le réplicateur
        /// </summary>
        public bool IsolatedMode { get; set; }

        /// <summary>
        /// La caisse est en mode école : ses documents sont des spécimens
        /// </summary>
        public bool ModeEcoleCaisse { get; set; }

        public ContexteMetier(string ChaineDeConnexion)
        {
            this.ChaineDeConnexion = ChaineDeConnexion;
            Logs = new ULog(ULog.AppLog.Fichier, this);
        }

        /// <summary>
        /// Exécute la requête et appelle data pour chaque ligne lue
        /// </summary>
        public void SQLReader(string sql, Action<SQLReaderResult> data)
        {
            using (NpgsqlConnection connexion = new NpgsqlConnection(ChaineDeConnexion))
            {
                connexion.Open();
                using (NpgsqlCommand commande = new NpgsqlCommand(sql, connexion))
                using (NpgsqlDataReader lecteur = commande.ExecuteReader())
                {
                    SQLReaderResult resultat = new SQLReaderResult(lecteur);
                    while (lecteur.Read())
                        data(resultat);
                }
            }
        }

        /// <summary>
        /// La première colonne de chaque ligne lue, convertie en T
        /// </summary>
        public List<T> SqlList<T>(string sql)
        {
            List<T> liste = new List<T>();
            SQLReader(sql, r => liste.Add((T)Convert.ChangeType(r.DataReader.GetValue(0), typeof(T), CultureInfo.InvariantCulture)));
            return liste;
        }

        /// <summary>
        /// Envoie au réplicateur ; un refus lève RepException
        /// </summary>
        public void Envoyer(Instruction Instruction, RepPriorities Priorite, JobTypes? Job = null)
        {
            Envoyer(new Instructions { Instruction }, Priorite, Job);
        }

        public void Envoyer(Instructions Instructions, RepPriorities Priorite, JobTypes? Job = null)
        {
            RepMessage reponse = SendToReplicateur(Instructions, Priorite, Job);
            if (reponse.AnswerCode != Answers.ReplicationQueueReceived)
                throw new RepException(reponse);
        }

        public RepMessage SendToReplicateur(Instruction Instruction, RepPriorities Priorite, JobTypes? Job = null)
        {
            return SendToReplicateur(new Instructions { Instruction }, Priorite, Job);
        }

        /// <summary>
        /// Envoie le lot au réplicateur et renvoie sa réponse
        /// </summary>
        public RepMessage SendToReplicateur(Instructions Instructions, RepPriorities Priorite, JobTypes? Job = null)
        {
            return Bouchons.Replicateur.Recevoir(ChaineDeConnexion, Instructions);
        }
    }
}
