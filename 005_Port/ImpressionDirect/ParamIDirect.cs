using System;
using Port;

namespace ImpressionDirect
{
    /// <summary>
    /// Les réglages d'impression directe du poste
    /// </summary>
    public static class ParamIDirect
    {
        public class Options
        {
            /// <summary>
            /// Les étiquettes des bons partent sur l'imprimante Eltron
            /// </summary>
            public bool EltronBon;
            public TOptionPort PortEltron;
        }

        public static Options OptionIDirect
        {
            get { throw new NotImplementedException("Label printing: EtiquettesEditControl, the print-job window, prepared jobs and the article label tab"); }
        }
    }
}

namespace Parametrage.PortUI
{
    /// <summary>
    /// Le choix d'une imprimante parmi celles du poste
    /// </summary>
    public class SelectionImprimantes : AvForm.VForm
    {
        public SelectionImprimantes()
        {
            throw new NotImplementedException("Label printing: EtiquettesEditControl, the print-job window, prepared jobs and the article label tab");
        }

        public global::Port.TOptionPort Port { get; private set; }
        public string Libelle { get; private set; }
    }
}
