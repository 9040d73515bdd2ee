namespace Port.Params
{
    /// <summary>
    /// Définition du mode de tri par defaut dans les catalogues d'articles fournisseur.
    /// </summary>
    public enum ModesTriAffichageCritere
    {
        /// <summary>
        /// Explicit values keep each member's integer unchanged even if the members are reordered.
        /// </summary>
        [System.ComponentModel.Description("Tri par Code modèle")]
        CodeModele = 0,
        [System.ComponentModel.Description("Tri par marque")]
        Marque = 1,
        [System.ComponentModel.Description("Tri par sous-famille")]
        SousFamille = 2
    }
}
