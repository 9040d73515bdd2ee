/*
 * An exception carrying a numeric Code. UErr.Texte builds its message from that code and, in the
 * first constructor, the given arguments, while the inner-exception form passes none.
 */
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

        public UEG_Exception(Exception Inner, int Code)
            : base(UErr.Texte(Code, new object[0]), Inner)
        {
            this.Code = Code;
        }
    }
}
