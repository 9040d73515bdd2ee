/*
 * Two alert conditions on a sales-to-stock percentage, reaching it or not reaching it, with
 * implicit values 0 and 1.
 */
using System.ComponentModel;

namespace norteRo.StockMini
{
    public enum TypeAlerte
    {
        [Description("Atteindre un % de ventes par rapport au stock")]
        PourcentVentesStock,
        [Description("Ne pas atteindre un % de ventes par rapport au stock")]
        PourcentNonVentesStock

    }

}
