using RepGestionBase;

namespace LienSGBDM
{
    public partial class ConnexionReplicateur
    {
        private Licence _Licence;

        /// <summary>
        /// La licence de la base, lue à la première demande
        /// </summary>
        public Licence CurrentLicence => _Licence ?? (_Licence = new Licence(SGBDM.ListeConnexions.ChaineDeConnexion));
    }

    /// <summary>
    /// La licence : le nombre de magasins de la base (lignes de la table magasin) ; aucune clé n'est faite ni vérifiée
    /// </summary>
    public class Licence
    {
        public int Magasins { get; }

        public Licence(string ChaineDeConnexion)
        {
            long magasins = 0;
            new ContexteMetier(ChaineDeConnexion).SQLReader("SELECT count(*) FROM magasin", r => magasins = r.DataReader.GetInt64(0));
            Magasins = (int)magasins;
        }
    }
}
