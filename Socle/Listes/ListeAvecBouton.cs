using AvForm;
using Filters;
using PlugIns;

namespace Listes
{
    /// <summary>
    /// Une liste lue en base qui ouvre des fenêtres de plug-ins sur ses lignes
    /// </summary>
    public class ListeAvecBouton : Browse.Browse
    {
        /// <summary>
        /// Ouvre la fenêtre du plug-in avec le filtre des lignes de la liste (SqlAddWhere) ;
        /// elle peut relire la liste (GeneListe)
        /// </summary>
        public void OuvrirPlugIn(VForm PlugIn)
        {
            PlugIn.ParamPlug = new object[] { PluginSelectList.TypeParam.Filtre, new FilterComponent { SQLFilter = SqlAddWhere }, this };
            PlugIn.ShowOwned(FindForm());
        }
    }
}
