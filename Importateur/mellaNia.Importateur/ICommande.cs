/*
 * Abstract base for order importers. It holds every setting of an import, from the extractor and
 * user parameters to the store, dates, purchase coefficient and currency, as read-only properties
 * set once by the constructor. Each subclass says which kind of import it is through TypeImport.
 */
using System;
using TemplateObjet.ParamsControl;

namespace mellaNia.Importateur
{
    /// <summary>
    /// Un importateur de commandes : il garde ce qu'on lui donne, et chaque sorte dit
    /// quel import elle est (TypeImport)
    /// </summary>
    public abstract class ICommande
    {
        /// <summary>
        /// Supplies the lines of the imported file.
        /// </summary>
        public IExtracteur IExtracteur { get; }
        public IParamsValues UserParams { get; }
        public OptionImp OptionImp { get; }
        public string No_Param_Referencier { get; }
        public string No_Collection { get; }
        public string No_Marque { get; }
        public string No_Magasin { get; }
        /// <summary>
        /// The order date. It is kept as given, with no check against DateRec.
        /// </summary>
        public DateTime DateBon { get; }
        /// <summary>
        /// Purchase price coefficient, stored without any range check.
        /// </summary>
        public decimal Coef_Pa { get; }
        public DateTime DateRec { get; }
        public TypeCde TypeCde { get; }
        /// <summary>
        /// Goes with No_Monnaies, the currency the import is asked to force.
        /// </summary>
        public bool ForcerMonnaies { get; }
        public string No_Monnaies { get; }

        /// <summary>
        /// Copies each argument unchanged, with no null or value checks, so subclasses get exactly
        /// what their caller passed in.
        /// </summary>
        protected ICommande(IExtracteur IExtracteur, IParamsValues UserParams, OptionImp OptionImp, string No_Param_Referencier, string No_Collection, string No_Marque, string No_Magasin, DateTime DateBon, decimal Coef_Pa, DateTime DateRec, TypeCde TypeCde, bool ForcerMonnaies, string No_Monnaies)
        {
            this.IExtracteur = IExtracteur;
            this.UserParams = UserParams;
            this.OptionImp = OptionImp;
            this.No_Param_Referencier = No_Param_Referencier;
            this.No_Collection = No_Collection;
            this.No_Marque = No_Marque;
            this.No_Magasin = No_Magasin;
            this.DateBon = DateBon;
            this.Coef_Pa = Coef_Pa;
            this.DateRec = DateRec;
            this.TypeCde = TypeCde;
            this.ForcerMonnaies = ForcerMonnaies;
            this.No_Monnaies = No_Monnaies;
        }

        /// <summary>
        /// La sorte d'import
        /// </summary>
        public abstract TImp TypeImport { get; }
    }
}
