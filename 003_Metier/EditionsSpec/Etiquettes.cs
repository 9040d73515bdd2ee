using System;
using System.Collections.Generic;
using norteRo.Metier.Mouvement;

namespace EditionsSpec.Etiquettes
{
    /// <summary>
    /// Le tri des étiquettes d'une planche
    /// </summary>
    public class SortEtiquettesStock
    {
    }

    [Flags]
    public enum CalculOptions
    {
        GenererIntercalaire = 1
    }

    /// <summary>
    /// Ce qui compose les planches d'étiquettes d'un mouvement
    /// </summary>
    public class ConfigurationPlanche
    {
        public SortEtiquettesStock[] SortingStock;
        public SortEtiquettesStock[] EtiquettesIntercalairesStock;
        public MetierMvt.TypeRealMvt TypeMvt;
        public string XMLFilter = "";
        public CalculOptions CalculOptions;
    }
}

namespace EditionsSpec.TravailPrepare
{
    /// <summary>
    /// Une étiquette à imprimer sur une imprimante Eltron
    /// </summary>
    public class InfoEtiquetteEltron
    {
    }

    /// <summary>
    /// Un travail d'impression d'étiquettes préparé, imprimé plus tard
    /// </summary>
    public class TravailImpressionPreparee
    {
        public MetierMvt.TypeRealMvt TypeMvt;
        public List<InfoEtiquetteEltron> EltronData;
    }
}
