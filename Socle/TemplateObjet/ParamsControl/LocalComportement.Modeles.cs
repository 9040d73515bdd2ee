/*
 * Exposes the model and criteria settings as read-only properties over the _Valeurs store given to
 * the LocalComportement constructor. Each getter queries _Valeurs again on every read, and this
 * class keeps no copy. The U* getters return the int usage code of a level, and the others return
 * its label text.
 */
namespace TemplateObjet.ParamsControl
{
    /// <summary>
    /// Les catégories des modèles, les niveaux, la saison, la collection et la sous-famille
    /// des critères : leur libellé, et leur usage (-1 caché, 0 facultatif, 1 obligatoire)
    /// </summary>
    public partial class LocalComportement
    {
        /// <summary>
        /// Le type d'une propriété de modèle ou de critère (réglages ParamsModTypePropriete*,
        /// ParamsCritTypePropriete*)
        /// </summary>
        public enum TypePropriete
        {
            /// <summary>
            /// Members take the implicit values 0 to 7 in declaration order, so inserting or
            /// reordering a member changes the number behind each one wherever a TypePropriete is
            /// stored or cast as an int.
            /// </summary>
            PITexte,
            PINumerique,
            PINumeriqueInt,
            PIDate,
            PICheck,
            PILibellé,
            PIMemofiche,
            PIMenuContext
        }

        /// <summary>
        /// Each key is "Params" plus the property name, written by hand, so the compiler does not
        /// catch a mistyped key.
        /// </summary>
        public int UCategorie1 { get { return _Valeurs.GetInt32("ParamsUCategorie1"); } }
        public int UCategorie2 { get { return _Valeurs.GetInt32("ParamsUCategorie2"); } }
        public int UCategorie3 { get { return _Valeurs.GetInt32("ParamsUCategorie3"); } }
        public int UCategorie4 { get { return _Valeurs.GetInt32("ParamsUCategorie4"); } }
        public int UNiveau1 { get { return _Valeurs.GetInt32("ParamsUNiveau1"); } }
        public int UNiveau2 { get { return _Valeurs.GetInt32("ParamsUNiveau2"); } }
        public int UNiveau3 { get { return _Valeurs.GetInt32("ParamsUNiveau3"); } }
        public int UNiveau4 { get { return _Valeurs.GetInt32("ParamsUNiveau4"); } }
        public int USaison { get { return _Valeurs.GetInt32("ParamsUSaison"); } }
        public int UCollection { get { return _Valeurs.GetInt32("ParamsUCollection"); } }
        public int USous_Famille { get { return _Valeurs.GetInt32("ParamsUSous_Famille"); } }
        /// <summary>
        /// The labels pair with the usage codes above by name: Categorie1 goes with UCategorie1,
        /// Niveau1 with UNiveau1, and so on.
        /// </summary>
        public string Categorie1 { get { return _Valeurs.GetString("ParamsCategorie1"); } }
        public string Categorie2 { get { return _Valeurs.GetString("ParamsCategorie2"); } }
        public string Categorie3 { get { return _Valeurs.GetString("ParamsCategorie3"); } }
        public string Categorie4 { get { return _Valeurs.GetString("ParamsCategorie4"); } }
        public string Niveau1 { get { return _Valeurs.GetString("ParamsNiveau1"); } }
        public string Niveau2 { get { return _Valeurs.GetString("ParamsNiveau2"); } }
        public string Niveau3 { get { return _Valeurs.GetString("ParamsNiveau3"); } }
        public string Niveau4 { get { return _Valeurs.GetString("ParamsNiveau4"); } }

        /// <summary>
        /// Le libellé des critères : 1 obligatoire
        /// </summary>
        public int ULibCritere { get { return _Valeurs.GetInt32("ParamsULibCritere"); } }
    }
}
