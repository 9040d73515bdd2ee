/*
 * Defines print status, action type and print type enums, each member carrying a French display
 * label in a DescriptionAttribute.
 */
using System.ComponentModel;

namespace ElneVel.PreparationImpression
{
    public enum StatutImpression
    {
        [Description("Imprimé")]
        Printed = 0,
        [Description("A imprimer")]
        ToPrint
    }

    public enum TypeAction
    {
        [Description("Création")]
        Creation = 0,
        [Description("Impression")]
        Impression,
        [Description("Ré-impression")]
        ReImpression
    }

    public enum TypeImpression
    {
        [Description("étiquettes")]
        Etiquettes
    }
}
