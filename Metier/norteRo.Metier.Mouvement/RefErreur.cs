namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Une référence lue qui n'a pas pu être importée : ce qui a échoué et la quantité laissée
    /// </summary>
    public class RefErreur
    {
        public string Erreur { get; set; }
        public decimal Quantite { get; set; }
    }
}
