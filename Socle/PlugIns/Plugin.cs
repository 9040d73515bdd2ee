using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TemplateObjet.ParamsControl;

namespace PlugIns
{
    /// <summary>
    /// Une entrée qu'un plug-in ajoute à Polaris
    /// </summary>
    public class PluginEntry
    {
    }

    /// <summary>
    /// Un plug-in : une classe d'un assemblage chargé, trouvée au démarrage
    /// </summary>
    public abstract class Plugin
    {
        /// <summary>
        /// Déclare les catégories et les réglages du plug-in
        /// </summary>
        public virtual void SetParamsList(ParamsSet Params)
        {
        }

        protected abstract string GetName();

        protected abstract int GetPriority();

        protected abstract PluginEntry[] GetEntries();

        /// <summary>
        /// Les plug-ins des assemblages donnés, par priorité
        /// </summary>
        public static List<Plugin> Trouver(IEnumerable<Assembly> Assemblages)
        {
            return Assemblages.SelectMany(a => a.GetTypes())
                .Where(t => typeof(Plugin).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (Plugin)Activator.CreateInstance(t))
                .OrderBy(p => p.GetPriority())
                .ToList();
        }
    }
}
