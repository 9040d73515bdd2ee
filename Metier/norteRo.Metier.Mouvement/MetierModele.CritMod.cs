using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RepCommon;
using RepGestionBase;
using RepGestionBase.Replication;
using RepMetier;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Les critères du modèle : chacun désigné par son MagicNumber
    /// </summary>
    public partial class MetierModele
    {
        /// <summary>
        /// Un critère : sa ligne critmod et les libellés de ses niveaux, collection et saison
        /// </summary>
        public class CritMod
        {
            /// <summary>
            /// Every setter below writes into this row, and the saved critmod takes its values from
            /// it.
            /// </summary>
            internal readonly TClassTable Ligne;

            /// <summary>
            /// Libellés des niveaux 1 à 4, de la collection (5) et de la saison (6)
            /// </summary>
            internal readonly string[] Libelles = { "", "", "", "", "", "", "" };

            internal CritMod(TClassTable Ligne)
            {
                this.Ligne = Ligne;
            }

            public MagicNumber MagicCritMod { get { return Ligne.MagicNumber; } }
            /// <summary>
            /// A null quarantaine value reads as 0.
            /// </summary>
            public TypeQuarantaine Quarantaine { get { return (TypeQuarantaine)Convert.ToInt32(Ligne["quarantaine"] ?? 0); } }
            public string Libelle { get { return Convert.ToString(Ligne["libelle"]); } }
            public string Niveau1 { get { return Libelles[1]; } }
            public string Niveau2 { get { return Libelles[2]; } }
            public string Niveau3 { get { return Libelles[3]; } }
            public string Niveau4 { get { return Libelles[4]; } }
            public string CollectionLib { get { return Libelles[5]; } }
            public string SaisonLib { get { return Libelles[6]; } }
            public long No_SequencePhoto { get { return Convert.ToInt64(Ligne["no_sequencephoto"] ?? 0L); } }

            /// <summary>
            /// La valeur d'une colonne de critmod
            /// </summary>
            public object this[string Colonne] { get { return Ligne[Colonne]; } }

            /// <summary>
            /// La propriété no (colonne propriete&lt;no&gt;) ; Libre : saisie en texte libre
            /// (libellé, mémo, menu), enregistrée telle quelle comme les autres
            /// </summary>
            public void SetPropriete(byte no, string Valeur, bool Libre = false)
            {
                // The column name comes from no: no = 3 writes propriete3.
                Ligne["propriete" + no] = Valeur;
            }
        }

        private readonly List<CritMod> _Liste = new List<CritMod>();

        private void ChargerCritMods(ContexteMetier Contexte, long No_Modele)
        {
            Dictionary<long, string[]> libelles = new Dictionary<long, string[]>();
            // The empty second column makes columns 1 to 7 fill Libelles 0 to 6. Index 0 stays
            // empty, niveaux go to 1–4, collection to 5 and saison to 6. A null join gives "".
            Contexte.SQLReader("SELECT c.no_critmod, '', n1.libelle, n2.libelle, n3.libelle, n4.libelle, co.libelle, s.libelle FROM critmod AS c "
                + "LEFT JOIN niveau AS n1 ON (n1.no_niveau = c.no_niveau1) LEFT JOIN niveau AS n2 ON (n2.no_niveau = c.no_niveau2) "
                + "LEFT JOIN niveau AS n3 ON (n3.no_niveau = c.no_niveau3) LEFT JOIN niveau AS n4 ON (n4.no_niveau = c.no_niveau4) "
                + "LEFT JOIN collection AS co ON (co.no_collection = c.no_collection) LEFT JOIN saison AS s ON (s.no_saison = c.no_saison) WHERE c.no_modele = " + No_Modele,
                r => libelles[r.DataReader.GetInt64(0)] = Enumerable.Range(1, 7).Select(i => r.DataReader.IsDBNull(i) ? "" : r.DataReader.GetString(i)).ToArray());
            // These rows were loaded with the same no_modele filter, so each finds its labels. A
            // row missing from libelles would throw KeyNotFoundException.
            foreach (TClassTable ligne in _CritMods.Lignes)
            {
                CritMod critMod = new CritMod(ligne);
                // Libelles is a readonly field, so the labels are copied into its array rather
                // than replacing it.
                libelles[Convert.ToInt64(ligne["no_critmod"])].CopyTo(critMod.Libelles, 0);
                _Liste.Add(critMod);
            }
        }

        private CritMod Trouver(MagicNumber Magic)
        {
            // First throws InvalidOperationException when no critère has this MagicNumber,
            // including one already removed by DeleteCritMod.
            return _Liste.First(c => c.MagicCritMod == Magic);
        }

        /// <summary>
        /// Les critères du modèle, ceux déjà en quarantaine compris (la liste ne les laisse ni modifier
        /// ni supprimer), hors ceux supprimés depuis le chargement ; la liste suit les ajouts et suppressions
        /// </summary>
        public List<CritMod> GetCritMods()
        {
            // This returns the live list, not a copy, so callers see later changes and can change
            // it themselves.
            return _Liste;
        }

        public CritMod GetCritMod(MagicNumber Magic)
        {
            return Trouver(Magic);
        }

        /// <summary>
        /// Un nouveau critère du modèle, créé à la sauvegarde
        /// </summary>
        public MagicNumber AddCritMod()
        {
            TClassTable ligne = _CritMods.NouvelleLigne();
            ligne["no_modele"] = _Modele["no_modele"];
            _Liste.Add(new CritMod(ligne));
            return ligne.MagicNumber;
        }

        /// <summary>
        /// Supprime le critère : oublié s'il n'est pas encore en base, sinon mis en quarantaine
        /// à la sauvegarde
        /// </summary>
        public void DeleteCritMod(MagicNumber Magic)
        {
            CritMod critMod = Trouver(Magic);
            // The critère leaves _Liste in both cases. A row not yet in base is dropped from
            // _CritMods so nothing is inserted. Any other row stays there to be saved flagged, and
            // CheckDoublon still counts it.
            _Liste.Remove(critMod);
            if (critMod.Ligne.IsCreation)
                _CritMods.Lignes.Remove(critMod.Ligne);
            else
                critMod.Ligne["quarantaine"] = (int)TypeQuarantaine.Quarantaine;
        }

        public bool GetCritModIsCreation(MagicNumber Magic)
        {
            return Trouver(Magic).Ligne.IsCreation;
        }

        /// <summary>
        /// Le niveau 1 à 4 du critère : son numéro et son libellé
        /// </summary>
        public void SetCritModNiveau(MagicNumber Magic, int Niveau, long No, string Libelle)
        {
            CritMod critMod = Trouver(Magic);
            critMod.Ligne["no_niveau" + Niveau] = No;
            // Niveau must be 1 to 4 because it is both the column suffix and the Libelles index. 5
            // or 6 would overwrite the collection or saison label.
            critMod.Libelles[Niveau] = Libelle;
        }

        public void SetCritModCollection(MagicNumber Magic, long No, string Libelle)
        {
            Trouver(Magic).Ligne["no_collection"] = No;
            Trouver(Magic).Libelles[5] = Libelle;
        }

        public void SetCritModSaison(MagicNumber Magic, long No, string Libelle)
        {
            Trouver(Magic).Ligne["no_saison"] = No;
            Trouver(Magic).Libelles[6] = Libelle;
        }

        public void SetCritModLibelle(MagicNumber Magic, string Libelle)
        {
            Trouver(Magic).Ligne["libelle"] = Libelle;
        }

        public void SetCritModZonage(MagicNumber Magic, string Zonage)
        {
            Trouver(Magic).Ligne["zonage"] = Zonage;
        }

        public void SetCritModQuarantaine(MagicNumber Magic, TypeQuarantaine Quarantaine)
        {
            Trouver(Magic).Ligne["quarantaine"] = (int)Quarantaine;
        }

        /// <summary>
        /// Le critère a des prix différents selon la taille
        /// </summary>
        public void SetCritModPrixDif(MagicNumber Magic, bool PrixDif)
        {
            Trouver(Magic).Ligne["prixdif"] = PrixDif;
        }

        public void SetCritModNoSequencePhoto(MagicNumber Magic, string No_SequencePhoto)
        {
            // long.Parse throws FormatException on empty or non-numeric text.
            Trouver(Magic).Ligne["no_sequencephoto"] = long.Parse(No_SequencePhoto, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// La saison du critère, vide sans saison
        /// </summary>
        public string GetCritModNoSaison(MagicNumber Magic)
        {
            // A null no_saison gives an empty string.
            return Convert.ToString(Trouver(Magic).Ligne["no_saison"], CultureInfo.InvariantCulture);
        }

        public string GetCritModNoCollection(MagicNumber Magic)
        {
            return Convert.ToString(Trouver(Magic).Ligne["no_collection"], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Vrai si deux critères du modèle (supprimés compris) ont les mêmes niveaux 1 à 4
        /// </summary>
        public bool CheckDoublon()
        {
            // The key joins the four niveau numbers with "|". For example, levels 12, 7 and two
            // empty ones give "12|7||". Critères with identical empty levels therefore count as
            // duplicates.
            return _CritMods.Lignes.GroupBy(l => string.Join("|", Enumerable.Range(1, 4).Select(n => Convert.ToString(l["no_niveau" + n], CultureInfo.InvariantCulture))))
                .Any(g => g.Count() > 1);
        }

        /// <summary>
        /// Donne la séquence de photos aux autres critères du modèle ; ceux déjà en base la
        /// reçoivent tout de suite
        /// </summary>
        public void AffecteUnePhotoATousLesCriteres(ContexteMetier Contexte, long No_SequencePhoto, MagicNumber Magic)
        {
            Instructions instructions = new Instructions();
            // The critère Magic is skipped; every other one in _Liste gets the value in memory.
            foreach (CritMod critMod in _Liste.Where(c => c.MagicCritMod != Magic))
            {
                critMod.Ligne["no_sequencephoto"] = No_SequencePhoto;
                // A row not yet in base keeps the value only in memory until it is saved. Existing
                // rows are updated at once by no_critmod.
                if (!critMod.Ligne.IsCreation)
                    instructions.Add(new InstructionUpdate("critmod", new[] { new Field("no_sequencephoto", No_SequencePhoto) }, Convert.ToString(critMod.Ligne["no_critmod"], CultureInfo.InvariantCulture)));
            }
            // Nothing is sent when every other critère is still new.
            if (instructions.Count == 0)
                return;
            Contexte.Envoyer(instructions, RepPriorities);
        }
    }
}
