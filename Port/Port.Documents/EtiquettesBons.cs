using System.Collections.Generic;
using System.Linq;
using EditionsSpec.TravailPrepare;
using ImpressionDirect;
using ImpressionDirect.PlanchesEtiquettes;
using RepGestionBase;

namespace Port.Documents
{
    /// <summary>
    /// Les étiquettes d'articles sur l'imprimante Eltron : Print(ctx, OptionBons) : celles déjà
    /// calculées d'une préparation, celles d'un article (Qte fois), ou celles des lignes de
    /// mouvements (Qte fois chacune si Qte est donnée) ; par étiquette, le modèle, la
    /// déclinaison et la taille, le prix et le code barre de l'article ; le modèle seul sur
    /// une étiquette intercalaire
    /// </summary>
    public class EtiquettesBons : DocumentEtiquette
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            OptionBons options = (OptionBons)Args[0];
            // Labels already computed in options take precedence. In Article mode, each article
            // number gets options.Qte labels. Otherwise the movement lines go through
            // PlancheGenerator, where an empty ForcedQty (Qte of 0 or below) forces no quantity.
            List<InfoEtiquetteEltron> etiquettes = options.EtiquetteDataLoaded
                ?? (options.Mode == OptionBons.Modes.Article
                    ? InfoEtiquetteEltron.Charger(Source, options.Ligne.Select(no => new KeyValuePair<long, int>(long.Parse(no), options.Qte)))
                    : PlancheGenerator.ObtainEtiquettes(Source, options.TypeMvt, null, options.Ligne, new ParamsEtiqEdit { ForcedQty = options.Qte > 0 ? options.Qte.ToString() : "" }));
            foreach (InfoEtiquetteEltron etiquette in etiquettes)
            {
                Nouvelle();
                TexteEtiquette(20, 10, 3, (etiquette.CodeModele + " " + etiquette.Libelle).Trim());
                // A separator label carries only the model line and is printed once. The other
                // fields are not written.
                if (etiquette.Intercalaire)
                {
                    Imprimer(1);
                    continue;
                }
                TexteEtiquette(20, 45, 2, (etiquette.Critere + " " + etiquette.Taille).Trim());
                TexteEtiquette(20, 75, 4, Periode.Montant(etiquette.Prix));
                CodeBarre(20, 115, etiquette.NoArticle.ToString());
                Imprimer(etiquette.Quantite);
            }
        }
    }
}
