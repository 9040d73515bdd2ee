/*
 * Replenishment priority calculation modes; VentesSurLivr, explicitly 0, is the only one.
 */
using System.ComponentModel;

namespace norteRo.StockMini
{

    public enum ModeCalculPrioReappro
    {
        [Description("Proportion des ventes de l'article par magasin puis par marque")]
        VentesSurLivr = 0
    }

}
