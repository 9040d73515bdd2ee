using System;
using piu_Systeme.Utilitaire;
using piu_Ventes;
using Port.Params;
using RepGestionBase;

namespace Port.Documents
{
    /// <summary>
    /// Les étiquettes d'adresse des clients : Print(ctx, OptionClients) : une étiquette (Qte
    /// exemplaires) par membre des cartes choisies, par code postal si demandé, sinon par nom
    /// </summary>
    public class EtiquetteClient : DocumentEtiquette
    {
        /// <summary>
        /// Args[0] is an OptionClients, and IN_No_Carte is placed as is inside the IN list.
        /// no_membre ends the ORDER BY so members with the same name keep a fixed order.
        /// </summary>
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            OptionClients options = (OptionClients)Args[0];
            foreach (Ligne membre in Ligne.Lire(Source, "SELECT * FROM membre WHERE no_membre IN (SELECT no_membre FROM carte WHERE no_carte IN (" + options.IN_No_Carte + ")) ORDER BY "
                + (options.TrieCodePostal ? "codepostal, " : "") + "nom, prenom, no_membre"))
            {
                Nouvelle();
                // Text lines sit 35 dots apart, starting at y = 10. A null name or first name is
                // concatenated as empty.
                TexteEtiquette(20, 10, 3, (membre.Val<string>("nom") + " " + membre.Val<string>("prenom")).StylePrenom());
                TexteEtiquette(20, 45, 3, membre.Val<string>("adresse1"));
                TexteEtiquette(20, 80, 3, membre.Val<string>("adresse2"));
                TexteEtiquette(20, 115, 3, membre.Val<string>("codepostal") + " " + (membre.Val<string>("ville") ?? "").ToUpper());
                // A single P command prints Qte copies of each member's label.
                Imprimer(options.Qte);
            }
        }
    }

    /// <summary>
    /// L'étiquette d'une carte pré-payée du magasin : Print(ctx, no_cpcarte) : valeur, validité, code barre
    /// </summary>
    public class EtiquetteCarteInterne : DocumentEtiquette
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            // Args[0] is the prepaid card number as a string.
            MetierCPCarte carte = MetierCPCarte.Charger(Source, long.Parse((string)Args[0]));
            Nouvelle();
            TexteEtiquette(20, 10, 3, "Carte pré-payée " + Periode.Montant(carte.GetCPCarteValeur()));
            TexteEtiquette(20, 45, 2, string.Format("Valable du {0:dd/MM/yyyy}", carte.GetCPCarteDateDepart())
                + (carte.GetCPCarteDateValidite().HasValue ? string.Format(" au {0:dd/MM/yyyy}", carte.GetCPCarteDateValidite()) : ""));
            CodeBarre(20, 75, carte.GetCodeCode());
            Imprimer(1);
        }
    }

    /// <summary>
    /// Les étiquettes d'une saisie par code barre : Print(ctx, OptionSaisieBarre) : par article,
    /// autant que sa quantité, le modèle et la déclinaison comme le règle OptionsEdition, et son code barre
    /// </summary>
    public class EtiquettesSaisie : DocumentEtiquette
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            foreach (Saisie.Article article in Saisie.Lire(Source, (OptionSaisieBarre)Args[0]))
            {
                Nouvelle();
                // A hidden model code or label is null and joins as empty; the Trim removes the
                // stray space. A null variant line is skipped.
                TexteEtiquette(20, 10, 3, string.Join(" ", article.Textes[0], article.Textes[1]).Trim());
                TexteEtiquette(20, 45, 2, article.Textes[2]);
                CodeBarre(20, 75, article.No.ToString());
                Imprimer(article.Qte);
            }
        }
    }

    /// <summary>
    /// Le test de l'imprimante d'étiquettes : un texte, la date et un code barre
    /// </summary>
    public class TestImpressionEltron : DocumentEtiquette
    {
        protected override void Ecrire(ContexteMetier Source, object[] Args)
        {
            Nouvelle();
            TexteEtiquette(20, 10, 3, "TEST D'IMPRESSION");
            TexteEtiquette(20, 45, 2, string.Format("{0:dd/MM/yyyy HH:mm}", DateTime.Now));
            CodeBarre(20, 75, "0123456789");
            Imprimer(1);
        }
    }
}
