/*
 * Adds a "Modeles" category of user-level parameters: labels for 4 categories and 4 levels, 60
 * model-property selectors and 40 criterion-property selectors. The property selectors default to
 * -1. The plugin is named FicheStock and lists no entries.
 */
using LoadResources;
using PlugIns;
using TemplateObjet.ParamsControl;

namespace FicheStock
{
    /// <summary>
    /// Les réglages des modèles et des critères : libellés des catégories et des niveaux,
    /// propriétés employées (-1 : aucune par défaut) et leur type (LocalComportement.TypePropriete)
    /// </summary>
    public class PluginModeles : Plugin
    {
        public override void SetParamsList(ParamsSet Params)
        {
            base.SetParamsList(Params);
            Params.AddCategory(new ParamCategory("", "Modeles", LoadPack.Translate("Modèles et critères"), ""));
            // Makes the keys ParamsCategorie1 to 4 and ParamsNiveau1 to 4, whose default labels
            // read, for example, "Catégorie 2" and "Niveau 2".
            for (int i = 1; i <= 4; i++)
            {
                Ajouter(Params, "ParamsCategorie" + i, LoadPack.StringFormat("Libellé de la catégorie {0}", i), ParamType.TEXTBOX, LoadPack.StringFormat("Catégorie {0}", i));
                Ajouter(Params, "ParamsNiveau" + i, LoadPack.StringFormat("Libellé du niveau {0}", i), ParamType.TEXTBOX, LoadPack.StringFormat("Niveau {0}", i));
            }
            for (int i = 1; i <= 60; i++)
                Ajouter(Params, "ParamsModUsePropriete" + i, LoadPack.StringFormat("Propriété {0} du modèle employée", i), ParamType.LISTBOX, -1);
            for (int i = 1; i <= 40; i++)
                Ajouter(Params, "ParamsCritUsePropriete" + i, LoadPack.StringFormat("Propriété {0} du critère employée", i), ParamType.LISTBOX, -1);
        }

        /// <summary>
        /// Each parameter is filed under "Modeles" at user level, and its label is passed both as
        /// the label and as the last argument.
        /// </summary>
        private static void Ajouter(ParamsSet Params, string Cle, string Libelle, ParamType Type, object Defaut)
        {
            Params.AddParam(new Param("Modeles", Cle, Libelle, Type, Defaut, ParamLocation.UTILISATEUR, Libelle));
        }

        protected override string GetName()
        {
            return "FicheStock";
        }

        protected override int GetPriority()
        {
            return 10000;
        }

        protected override PluginEntry[] GetEntries()
        {
            // The plugin adds no entries, only parameters.
            return new PluginEntry[] { };
        }
    }
}
