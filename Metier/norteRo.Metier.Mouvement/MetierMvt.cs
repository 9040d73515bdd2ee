using RepMetier;

namespace norteRo.Metier.Mouvement
{
    public partial class MetierMvt : CMetier
    {
        /// <summary>
        /// Le type réel d'un mouvement de stock
        /// </summary>
        public enum TypeRealMvt
        {
            /// <summary>
            /// The members take the implicit values 0 to 3 in this order, so inserting one shifts
            /// those after it.
            /// </summary>
            CommandeFournisseur,
            ReceptionFournisseur,
            mouvEntree,
            Vente
        }
    }
}
