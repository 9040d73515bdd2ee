/*
 * Keeps a model template as JSON text in one "tmpmodele" row. The constructor is private, so
 * instances come from LoadFromTmpModele, which fills the row through NewClass. The modele property
 * deserialises the column once and caches the result. A pre-save handler writes the cached object
 * back as JSON and stamps the dates.
 */
using System;
using System.Collections.Generic;
using RepGestionBase;
using RepGestionSQL;
using RepMetier;
using Newtonsoft.Json;
using RepGestionBase.Replication;

using TemplateObjet;
using norteRo.Metier.BaseSetup;

namespace norteRo.Metier.Mouvement
{
    public class MetierTmpModele : CMetier
    {
        #region Implementation interne
        private class Ref_TmpModele : TRefTable
        {
            public Ref_TmpModele()
                : base("tmpmodele")
            {
                EvConstruction += (sender, e) => { };
            }
        }
        #endregion

        #region MetierData du modele

        /// <summary>
        /// Plain data serialised whole into the "modele" column; the nullable numbers stay null
        /// when they are not set.
        /// </summary>
        public class Modele : SerializableJSON<Modele>
        {
            public string CodeModele { get; set; }
            public long? NoClassification { get; set; }
            public long? NoCategorie1 { get; set; }
            public long? NoCategorie2 { get; set; }
            public long? NoCategorie3 { get; set; }
            public long? NoCategorie4 { get; set; }
            public long? NoNiveau1 { get; set; }
            public long? NoNiveau2 { get; set; }
            public long? NoNiveau3 { get; set; }
            public long? NoNiveau4 { get; set; }
            public long? NoSaison { get; set; }
            public long? NoCollection { get; set; }
            public string Modlibelle { get; set; }
            public string CritLibelle { get; set; }
            public string[] ModPropriete { get; set; }
            public string[] CritPropriete { get; set; }
        }
        #endregion

        #region Membres privés
        private TClassTable _TmpModele;
        private Modele _modele;
        #endregion

        #region Constructeur
        private MetierTmpModele()
            : base()
        {
            TransactionClient = false;
            RepPriorities = RepCommon.Constantes.RepPriorities.UTILISATEUR;
            // Runs before each save; because it reads the modele property, saving after unreadable
            // or empty JSON writes the JSON of an empty Modele to the column.
            EvAvantSauvegarde += (sender, e) =>
            {
                // convertir le modele dans le format JSON
                _TmpModele["modele"] = modele.ToJSON();

                _TmpModele["dateModification"] = DateTime.Now;
                // dateinsert is set only when the row is being created, while dateModification is
                // refreshed on every save.
                if (e.Metier.IsCreation())
                    _TmpModele["dateinsert"] = DateTime.Now;
            };
        }
        #endregion

        #region Propriétes
        public long? NoTmpModele { get { return (long?)_TmpModele["no_tmpmodele"]; } }
        public Modele modele
        {
            get
            {
                // After the first read the cached object is returned, so later changes to the
                // "modele" column are not picked up.
                if (_modele == null)
                {
                    if (_TmpModele["modele"] == null || (string)_TmpModele["modele"] == "")
                        _modele = new Modele();
                    else
                    {
                        try
                        {
                            _modele = Modele.LoadFromJSON((string)_TmpModele["modele"]);
                        }
                        catch
                        {
                            // Invalid JSON is silently replaced by an empty Modele, which the next
                            // save writes back over the stored text.
                            _modele = new Modele();
                        }
                    }
                }
                return _modele;
            }
        }

        public DateTime? DateInsert { get { return (DateTime?)_TmpModele["dateinsert"]; } }
        public DateTime? DateModification { get { return (DateTime?)_TmpModele["dateModification"]; } }
        public string GroupInsert { get { return (string)_TmpModele["groupinsert"]; } }
        public long? NoCritMod { get { return (long?)_TmpModele["no_critmod"]; } set { _TmpModele["no_critmod"] = value; } }
        #endregion

        #region Méthodes public
        protected override TClassTable[] NewClass(TClassTable Parent, CMetier.ContexteCMetier ContexteCMetier)
        {
            // Keeps the created row in _TmpModele; every property reads through it, so they are
            // usable only after NewClass has run during Load.
            _TmpModele = new TClassTables(Parent, new Ref_TmpModele(), ContexteCMetier);
            return new TClassTable[] { _TmpModele };
        }

        /// <summary>
        /// Charger un tmpModele a partir de la base
        /// </summary>
        /// <returns>Renvoie la classe chargé</returns>
        public static MetierTmpModele LoadFromTmpModele(ContexteMetier Contexte, long No_TmpModele)
        {
            MetierTmpModele Result = new MetierTmpModele();
            // The number is formatted into the filter text, for example 42 gives
            // "tmpmodele.no_tmpmodele = 42".
            Result.Load(Contexte, new ChampWhere("tmpmodele", string.Format("tmpmodele.no_tmpmodele = {0}", No_TmpModele)));
            return Result;
        }
        #endregion

        #region Méthodes protégées
        public override List<int> ListCheckData(ContexteMetier ContexteMetier)
        {
            // No data checks apply, so the list of check codes is always empty.
            return new List<int>();
        }

        #endregion
    }
}
