/*
 * Registers the Port plugin's settings: a category tree under Magasins, with a print-plugin branch
 * holding serial, USB and parallel options, plus one user-level list parameter. It also gives the
 * plugin its name and priority and contributes no entries.
 */
using PlugIns;
using LoadResources;
using TemplateObjet.ParamsControl;

namespace Port
{
	public class PluginParametrage : Plugin
	{
		public override void SetParamsList(ParamsSet Params)
		{
			base.SetParamsList(Params);
			// Categories are added parents first: each later call names an earlier key as its
			// first argument. This gives Magasins, then OptionsVente and OptionPluginImpression
			// beneath it, then the three port-type option categories under OptionPluginImpression.
			Params.AddCategory(new ParamCategory("", "Magasins", LoadPack.Translate("Gestion des ventes"), "paramMagasin"));
			Params.AddCategory(new ParamCategory("Magasins", "OptionsVente", 0, LoadPack.Translate("Options de ventes"), ""));
			Params.AddCategory(new ParamCategory("Magasins", "OptionPluginImpression", 0, LoadPack.Translate("Plugin d'impression"), ""));
			Params.AddCategory(new ParamCategory("OptionPluginImpression", "OptionsRS232", 0, LoadPack.Translate("Option pour impression série(RS232)"), ""));
			Params.AddCategory(new ParamCategory("OptionPluginImpression", "OptionsUSB", 0, LoadPack.Translate("Option pour impression USB"), ""));
			Params.AddCategory(new ParamCategory("OptionPluginImpression", "OptionsLPT", 0, LoadPack.Translate("Option pour impression LTP"), ""));
			Params.AddParam(new Param
			("optionsprint", "optionsprintdeclinaisonmodele",
					LoadPack.Translate("Options de déclinaison"),
					ParamType.LISTBOX,
					Port.Params.ModesAffichageCritere.Affiche, ParamLocation.UTILISATEUR,
					LoadPack.Translate("Options de déclinaison")
			)
			);
		}

		protected override string GetName()
		{
			return "Port";
		}

		protected override int GetPriority()
		{
			return 10000;
		}

		/// <summary>
		/// Returns an empty array, so the plugin contributes only settings.
		/// </summary>
		protected override PluginEntry[] GetEntries()
		{
			return new PluginEntry[] { };
		}
	}
}
