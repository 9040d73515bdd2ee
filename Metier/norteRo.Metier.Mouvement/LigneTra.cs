using System.Collections.Generic;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Les lignes lues d'une clé d'import (un mouvement) : la quantité de chaque article
    /// </summary>
    public class LigneTra
    {
        /// <summary>
        /// no_article -> quantité
        /// </summary>
        public Dictionary<long, decimal> Quantites { get; } = new Dictionary<long, decimal>();
    }
}
