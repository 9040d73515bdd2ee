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
            : base(string.Format("Erreur {0}{1}", Code, Args.Length > 0 ? " : " + string.Join(", ", Args) : ""))
        {
            this.Code = Code;
        }
    }
}
