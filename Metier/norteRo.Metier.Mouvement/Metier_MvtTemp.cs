/*
 * Offers two static entry points that forward their arguments to the shared
 * ImportationTransfertAJourX routine, differing only in the fixed values each supplies for the
 * coefficient, preparation, boolean selector and input policy.
 */
namespace norteRo.Metier.Mouvement
{
    using System;
    using System.Collections.Generic;
    using System.Data.Odbc;
    using Filters;
    using IOLicence;
    using logger;
    using Newtonsoft.Json;
    using RepGestionBase;
    using RepGestionBase.Replication;
    using RepMetier;

    /// <summary>
    /// Les Mouvements de ralrifen-GestionStock
    /// </summary>
    public partial class MetierMvt : CMetier, IOptionOArondi
    {
        /// <summary>
        /// Forwards every argument unchanged and passes true in the boolean slot after ulog, which
        /// separates this path from the transfer variant.
        /// </summary>
        public static void ImportationTransfertAJourCommande(ContexteMetier ContexteMetier, Dictionary<string, LigneTra> DicLignes, Dictionary<string, MetierMvt> DicMetierMvt, string Libelle, decimal Coef_Pa, List<long> BonCdes, bool Reliquat, bool Preparation, DateTime? DateValidite, Dictionary<string, RefErreur> DicModeleErreur, Instructions ListInsPlus = null, ULog ulog = null, PolitiqueDeSaisie PolitiqueDeSaisie = PolitiqueDeSaisie.Aucune)
        {
            ImportationTransfertAJourX(ContexteMetier, DicLignes, DicMetierMvt, Libelle, Coef_Pa, BonCdes, Reliquat, Preparation, DateValidite, ListInsPlus, ulog, true, DicModeleErreur, PolitiqueDeSaisie);
        }

        public static void ImportationTransfertAJourTransfert(ContexteMetier ContexteMetier, Dictionary<string, LigneTra> DicLignes, Dictionary<string, MetierMvt> DicMetierMvt, string Libelle, List<long> BonTra, bool Reliquat, DateTime? DateValidite, Dictionary<string, RefErreur> DicModeleErreur, Instructions ListInsPlus = null, ULog ulog = null)
        {
            // Passes -1 where the order variant passes Coef_Pa, false for preparation and the
            // selector, and always PolitiqueDeSaisie.Aucune, so callers cannot set these here.
            ImportationTransfertAJourX(ContexteMetier, DicLignes, DicMetierMvt, Libelle, -1, BonTra, Reliquat, false, DateValidite, ListInsPlus, ulog, false, DicModeleErreur, PolitiqueDeSaisie.Aucune);
        }
    }
}
