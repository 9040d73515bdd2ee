using DesignProgress;
using LienSGBDM;
using Npgsql;

namespace RepGestionSQL
{
    public delegate void SQLDataTraitment(SQLDirectReader Reader, SQLReaderResult SqlDataResult);

    /// <summary>
    /// Une requête lue dans un traitement : DatasTraitment reçoit le résultat entier et
    /// le parcourt (Read). Les valeurs sont lues en texte, comme le faisait le pilote ODBC.
    /// </summary>
    public class SQLDirectReader
    {
        private readonly ListeConnexions _Connexions;
        private readonly string _Sql;
        private Traitment _Traitment;

        public event SQLDataTraitment DatasTraitment;

        /// <summary>
        /// Ce que DatasTraitment rend à l'appelant
        /// </summary>
        public object ContextReturnData { get; set; }

        public SQLDirectReader(ListeConnexions Connexions, string Sql)
        {
            _Connexions = Connexions;
            _Sql = Sql;
        }

        /// <summary>
        /// Ajoute un lecteur du résultat (DatasTraitment)
        /// </summary>
        public SQLDirectReader OnData(SQLDataTraitment Lecteur)
        {
            DatasTraitment += Lecteur;
            return this;
        }

        /// <summary>
        /// Exécute la requête tout de suite et la donne à DatasTraitment
        /// </summary>
        public void Execute(Traitment Source)
        {
            _Traitment = Source;
            using (NpgsqlConnection connexion = new NpgsqlConnection(_Connexions.ChaineDeConnexion))
            {
                connexion.Open();
                using (NpgsqlCommand commande = new NpgsqlCommand(_Sql, connexion) { AllResultTypesAreUnknown = true })
                using (NpgsqlDataReader lecteur = commande.ExecuteReader())
                    DatasTraitment?.Invoke(this, new SQLReaderResult(lecteur));
            }
        }

        public void CancelCheck()
        {
            _Traitment?.CancelCheck();
        }
    }
}
