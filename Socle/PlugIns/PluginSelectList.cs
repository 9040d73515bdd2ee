namespace PlugIns
{
    /// <summary>
    /// La liste des fenêtres de plug-ins qu'une liste ouvre sur ses lignes
    /// </summary>
    public class PluginSelectList
    {
        /// <summary>
        /// Ce que la liste donne à la fenêtre (ParamPlug[0])
        /// </summary>
        public enum TypeParam
        {
            /// <summary>
            /// ParamPlug[1] est le filtre des lignes de la liste, ParamPlug[2] la liste
            /// </summary>
            Filtre
        }
    }
}
