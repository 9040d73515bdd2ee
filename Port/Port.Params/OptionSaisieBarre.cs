using TemplateObjet.ParamsControl;

namespace Port.Params
{
    /// <summary>
    /// Affichage des déclinaisons (critères) d'un modèle
    /// </summary>
    public enum ModesAffichageCritere
    {
        /// <summary>
        /// The Description attribute carries the label for this value.
        /// </summary>
        [System.ComponentModel.Description("Afficher les déclinaisons")]
        Affiche = 0
    }

    /// <summary>
    /// Ce qu'imprime une saisie par code barre
    /// </summary>
    public class OptionSaisieBarre
    {
        public class Edition
        {
            public ModesAffichageCritere AffichageCriteres;
            public bool AfficherCodeModele;
            public bool AfficherLibelleModele;
            public ModesTriAffichageCritere TriCriteres;
        }

        /// <summary>
        /// Get-only and never null: set its fields rather than replace it.
        /// </summary>
        public Edition OptionsEdition { get; } = new Edition();
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public IParamsValues UserParams { get; set; }

        /// <summary>
        /// Les articles saisis et leur quantité, dans l'ordre de la saisie
        /// </summary>
        public System.Collections.Generic.Dictionary<long, int> Quantites { get; } = new System.Collections.Generic.Dictionary<long, int>();

        /// <summary>
        /// Le magasin destinataire d'un transfert
        /// </summary>
        public string No_MagasinDest = "";
    }
}
