namespace norteRo.Metier.Mouvement
{
    public partial class MetierFacture
    {
        /// <summary>
        /// Le suffixe des modèles d'impression propres au pays du magasin : un pays
        /// inconnu (0) garde le modèle de base, un autre a "_" suivi de son numéro
        /// </summary>
        public static string GetPaysNomFacture(long No_Pays)
        {
            // Example: 33 gives "_33". Zero or a negative value gives "", which keeps the base
            // template.
            return No_Pays > 0 ? "_" + No_Pays : "";
        }
    }
}
