using System;
using System.Collections.Generic;
using System.Globalization;
using DesignProgress;
using LienSGBDM;
using norteRo.Metier.Mouvement;
using TemplateObjet.ParamsControl;

namespace ImpressionDirect
{
    /// <summary>
    /// Les options d'une édition d'étiquettes
    /// </summary>
    public class ParamsEtiqEdit
    {
        public string RestrictToEtqNo = "";
        public string PrintToEtqNo = "";
        public string ForcedQty = "";
        public bool Vitrine;

        public ParamsEtiqEdit()
        {
        }

        public ParamsEtiqEdit(IParamsValues Params)
        {
        }
    }
}

namespace ImpressionDirect.PlanchesEtiquettes
{
    internal static class Issue
    {
        internal const string Etiquettes = "Label printing: EtiquettesEditControl, the print-job window, prepared jobs and the article label tab";
    }

    /// <summary>
    /// Une planche d'étiquettes à imprimer
    /// </summary>
    public class PlancheEtiquettes
    {
    }

    public class PlancheResult
    {
        public PlancheEtiquettes PlancheEtiquette { get; set; }
    }

    public static class PlancheGenerator
    {
        /// <summary>
        /// Les planches des étiquettes des lignes de mouvements données
        /// </summary>
        public static PlancheResult[] CreatePlanchesForMvt(ContexteFrontEnd Contexte, MetierMvt.TypeRealMvt TypeMvt, string[] NoBons, IEnumerable<string> NoLigBons, string XmlFilter, ParamsEtiqEdit Args)
        {
            throw new NotImplementedException(Issue.Etiquettes);
        }
    }
}

namespace LienSGBDM.Impressions
{
    public static class VReporter
    {
        /// <summary>
        /// Met en page la planche et l'imprime directement
        /// </summary>
        public static void BuildAndPrint(Traitment Progress, ImpressionDirect.PlanchesEtiquettes.PlancheEtiquettes Planche, CultureInfo Culture)
        {
            throw new NotImplementedException(ImpressionDirect.PlanchesEtiquettes.Issue.Etiquettes);
        }
    }
}
