/*
 * Maps Polaris error codes to French message templates: Texte fills a known template with its
 * arguments, and an unknown code gets a generic "Erreur" text instead of failing. The enum names
 * the editor functions that the NF525 audit records.
 */
using System.Collections.Generic;

namespace logger
{
    /// <summary>
    /// Les numéros d'erreur de Polaris et leur texte
    /// </summary>
    public static class UErr
    {
        public const int _TOptionPort_EstPas_InitPortFormat = 16777262;
        public const int _Erreur_Impossible_Port_Deja_Utilise = 16777275;
        public const int _Document_Introuvable = 16777301;
        public const int _Saisie_Obligatoire = 150994945;
        public const int _Format_Etiquette_Obligatoire = 0x020000A2;
        public const int _Valeur_Inconnue = 150994946;
        public const int _Filtre_Sans_Modele = 150995091;
        public const int _Grilles_Taille_Differentes = 150995089;
        public const int _Criteres_En_Double = 150994972;
        public const int _Creation_Critere_Impossible = 150995023;

        /// <summary>
        /// Templates with {0} or {1} need at least that many arguments, or string.Format throws a
        /// FormatException.
        /// </summary>
        private static readonly Dictionary<int, string> _Textes = new Dictionary<int, string>
        {
            { _TOptionPort_EstPas_InitPortFormat, "Les options données ne conviennent pas au port {0}" },
            { _Erreur_Impossible_Port_Deja_Utilise, "Impossible d'ouvrir le port : il est absent ou déjà utilisé" },
            { _Document_Introuvable, "{0} {1} introuvable" },
            { _Saisie_Obligatoire, "Cette information est obligatoire" },
            { _Format_Etiquette_Obligatoire, "Choisissez un format d'étiquette" },
            { _Valeur_Inconnue, "Cette valeur n'existe pas : choisissez-la dans la liste" },
            { _Filtre_Sans_Modele, "Le filtre ne sélectionne aucun modèle" },
            { _Grilles_Taille_Differentes, "Les modèles du filtre n'ont pas tous la même grille de tailles" },
            { _Criteres_En_Double, "Deux critères du modèle ont les mêmes niveaux" },
            { _Creation_Critere_Impossible, "Impossible de créer le critère" },
        };

        /// <summary>
        /// Le texte de l'erreur, avec ses arguments
        /// </summary>
        public static string Texte(int Code, object[] Args)
        {
            // Args must not be null. With no arguments the template is returned unformatted.
            // Example: _Document_Introuvable with {"Ticket", "12"} gives "Ticket 12 introuvable".
            // Unknown code 5 with {"a", "b"} gives "Erreur 5 : a, b".
            return _Textes.TryGetValue(Code, out string texte)
                ? (Args.Length > 0 ? string.Format(texte, Args) : texte)
                : string.Format("Erreur {0}{1}", Code, Args.Length > 0 ? " : " + string.Join(", ", Args) : "");
        }
    }

    /// <summary>
    /// Les fonctions de l'éditeur tracées pour la NF525
    /// </summary>
    public enum FonctionEditeurAuditNF525
    {
        /// <summary>
        /// AuditNF525 stores this name, via ToString, in the fonction column, so renaming a member
        /// changes the stored text.
        /// </summary>
        Ticket
    }
}
