using System;
using System.Collections.Generic;
using ImpressionDirect;
using norteRo.Metier.Mouvement;
using TemplateObjet;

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
    /// Un travail d'impression d'étiquettes préparé, imprimé plus tard : enregistré en XML
    /// dans prepaimpression.paramsxml
    /// </summary>
    public class TravailImpressionPreparee : SerializableXml<TravailImpressionPreparee>
    {
        public MetierMvt.TypeRealMvt TypeMvt;
        public List<string> NoLigBons = new List<string>();
        public string No_Etiquette;
        public ParamsEtiqEdit ParamsEtiqEdit;
        public List<InfoEtiquetteEltron> EltronData;
    }
}
