/*
 * Declares three enumerations: printer physical interface kinds, a parallel list of port kinds,
 * and kinds of stock entry. No member has an explicit value, so each number follows its position,
 * and reordering members changes their numeric values.
 */
namespace Port
{
    /// <summary>
    /// Définition du type d'interface physique d'une imprimante
    /// </summary>
    public enum TypeDePort
    {
        /// <summary>
        /// Each member pairs a display description with an option type through
        /// TemplateObjet.OptionAttribut. Aucun is 0, so a default TypeDePort means no interface.
        /// </summary>
        [System.ComponentModel.Description("Aucune interface physique")]
        [TemplateObjet.OptionAttribut(typeof(TOptionPort))]
        Aucun,
        [System.ComponentModel.Description("Port série ou Rs232")]
        [TemplateObjet.OptionAttribut(typeof(TOptionRS232))]
        RS232,
        [System.ComponentModel.Description("Port parallèle, LPT ou ECP")]
        [TemplateObjet.OptionAttribut(typeof(TOptionLPT))]
        LPT,
        [System.ComponentModel.Description("Port USB")]
        [TemplateObjet.OptionAttribut(typeof(TOptionUSB))]
        USB,
        [System.ComponentModel.Description("Imprimante Windows")]
        [TemplateObjet.OptionAttribut(typeof(TOptionPrinterDriver))]
        Printer,
        [System.ComponentModel.Description("Imprimante TCP")]
        [TemplateObjet.OptionAttribut(typeof(TOptionIP))]
        IP,
        [System.ComponentModel.Description("Imprimante IPP")]
        [TemplateObjet.OptionAttribut(typeof(TOptionIPP))]
        IPP
    }

    /// <summary>
    /// Same kinds as TypeDePort without Aucun, so the numbers are shifted by one. For example,
    /// rs232 is 0 while TypeDePort.RS232 is 1, and IPP is 5 versus 6, so a numeric cast between the
    /// two does not match.
    /// </summary>
    public enum TypePortParam
    {
        [System.ComponentModel.Description("RS232")]
        rs232,
        [System.ComponentModel.Description("LPT")]
        Lpt,
        [System.ComponentModel.Description("USB")]
        Usb,
        [System.ComponentModel.Description("Imprimante Windows")]
        Printer,
        [System.ComponentModel.Description("Imprimante TCP")]
        IP,
        [System.ComponentModel.Description("Imprimante IPP")]
        IPP
    }

    public enum TypeSaisie
    {
        /// <summary>
        /// Saisie de comptage pour inventaire
        /// </summary>
        Inventaire,

        /// <summary>
        /// Saisie pour transfert
        /// </summary>
        Transfert,

        /// <summary>
        /// Saisie de livraison
        /// </summary>
        Livraison,

        /// <summary>
        /// Saisie de retour fournisseur
        /// </summary>
        RetourFournisseur,

        /// <summary>
        /// Saisie de changement de prix
        /// </summary>
        ChangementPrix,
        /// <summary>
        /// BonTransfert takes the value 5 from its position after ChangementPrix.
        /// </summary>
        BonTransfert
    }
}
