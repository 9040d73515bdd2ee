using System;

namespace logger
{
    /// <summary>
    /// Une erreur numérotée de Polaris
    /// </summary>
    public class UEG_Exception : Exception
    {
        public int Code { get; }

        public UEG_Exception(int Code, params object[] Args)
            : base(UErr.Texte(Code, Args))
        {
            this.Code = Code;
        }
    }
}
