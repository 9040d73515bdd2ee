/*
 * Holds option objects passed to printing. OptionBons carries label-printing settings, with
 * factories that copy fields from a prepared print job or a sheet configuration. OptionCheque
 * holds the fields of a cheque.
 */
using EditionsSpec.Etiquettes;
using EditionsSpec.TravailPrepare;
using norteRo.Metier.Mouvement;
using System;
using System.Collections.Generic;
using Filters;

namespace Port
{
	public class OptionBons
	{
		public enum Modes { Article, Mouvements };
		public MetierMvt.TypeRealMvt TypeMvt = MetierMvt.TypeRealMvt.Vente;
		public int Qte;
		public Modes Mode = Modes.Mouvements;
		public string No_Etiquette = "";
		public string PrintToEtqNo = "";
		public string NoFiltreMarque = "";
		public List<string> Ligne;
		public List<InfoEtiquetteEltron> EtiquetteDataLoaded;
		public string XmlFilter = "";
		public SortEtiquettesStock[] SortingEtiquettesStock;
		public SortEtiquettesStock[] IntercalaireEtiquettesStock;
		public bool Intercalaire = false;

		/// <summary>
		/// Copies only the loaded label data and the movement type; every other field keeps its
		/// default, for example Mode stays Mouvements.
		/// </summary>
		public static OptionBons CreateFromTravailImpressionPreparee(TravailImpressionPreparee Travail)
		{
			OptionBons result = new OptionBons()
			{
				EtiquetteDataLoaded = Travail.EltronData,
				TypeMvt = Travail.TypeMvt,
			};
			return result;
		}

		/// <summary>
		/// Intercalaire is true only when the GenererIntercalaire bit is set in CalculOptions,
		/// whatever other bits are also set.
		/// </summary>
		public static OptionBons CreateFromConfigurationPlanche(ConfigurationPlanche Planche)
		{
			OptionBons result = new OptionBons()
			{
				SortingEtiquettesStock = Planche.SortingStock,
				IntercalaireEtiquettesStock = Planche.EtiquettesIntercalairesStock,
				TypeMvt = Planche.TypeMvt,
				XmlFilter = Planche.XMLFilter,
				Intercalaire = (Planche.CalculOptions & CalculOptions.GenererIntercalaire) == CalculOptions.GenererIntercalaire,
			};
			return result;
		}
	}

	public class OptionCheque
	{
		public System.DateTime Date;
		public string Ville;
		public string OrdreCheque;
		public decimal Montant;
	}
}
