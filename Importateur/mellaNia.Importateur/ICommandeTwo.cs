/*
 * Command importer that forwards every constructor argument unchanged to ICommande and differs
 * from it only in reporting CommandeTwo as its import type.
 */
using RepCommon;
using RepMetier;
using System;
using TemplateObjet.ParamsControl;

namespace mellaNia.Importateur
{
    public class ICommandeTwo: ICommande
    {
        public ICommandeTwo(IExtracteur IExtracteur, IParamsValues UserParams, OptionImp OptionImp, string No_Param_Referencier, string No_Collection, string No_Marque, string No_Magasin, DateTime DateBon, decimal Coef_Pa, DateTime DateRec, TypeCde TypeCde, bool ForcerMonnaies, string No_Monnaies) : 
            base(IExtracteur, UserParams, OptionImp, No_Param_Referencier, No_Collection, No_Marque, No_Magasin, DateBon, Coef_Pa, DateRec, TypeCde, ForcerMonnaies, No_Monnaies)
        {
        }

        /// <summary>
        /// Callers that branch on TypeImport see CommandeTwo for instances of this class.
        /// </summary>
        public override TImp TypeImport => TImp.CommandeTwo;
    }
}
