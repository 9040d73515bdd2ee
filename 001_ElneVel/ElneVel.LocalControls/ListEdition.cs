using System;
using ImpressionDirect;
using ImpressionDirect.PlanchesEtiquettes;
using norteRo.Metier.Mouvement;
using Port;

namespace ElneVel.LocalControls
{
    /// <summary>
    /// Un travail d'impression d'étiquettes de la liste des éditions
    /// </summary>
    public class TypeEditionEtq
    {
        public bool Direct;
        public bool modePrepa;
        public ParamsEtiqEdit args;
        public MetierMvt.TypeRealMvt typeBon;
        public string[] _NoBons;
        public string[] _tmpNoBons;
        public string[] _NoLigneBons;
        public string _XMLFilter;
        public string[] _UsedEtq;
        public TOptionPort port;
        public PlancheResult[] pes;
        public string Name;
        public string Etat;
    }

    /// <summary>
    /// La fenêtre des travaux d'impression, qui les fait l'un après l'autre
    /// </summary>
    public class ListEdition : AvForm.VForm
    {
        public static readonly object mutex = new object();
        public static ListEdition FormEdition;

        public ListEdition()
        {
            throw new NotImplementedException("Label printing: EtiquettesEditControl, the print-job window, prepared jobs and the article label tab");
        }

        public void AddTypeEditionEtq(TypeEditionEtq Edition)
        {
            throw new NotImplementedException("Label printing: EtiquettesEditControl, the print-job window, prepared jobs and the article label tab");
        }
    }
}
