using System.Collections.Generic;
using System.Globalization;
using RepGestionBase;
using RepGestionBase.Replication;
using RepMetier;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Un modèle (table modele) et ses critères (lignes critmod)
    /// </summary>
    public partial class MetierModele : CMetier
    {
        private class Ref_Modele : TRefTable
        {
            public Ref_Modele()
                : base("modele")
            {
            }
        }

        private class Ref_CritMod : TRefTable
        {
            public Ref_CritMod()
                : base("critmod")
            {
            }
        }

        private TClassTables _Modele;
        private TClassTables _CritMods;
        private long? _NewNo_Grille_Taille;
        private Dictionary<long, long> _Tailles = new Dictionary<long, long>();

        private MetierModele()
        {
            // This is the priority used when AffecteUnePhotoATousLesCriteres sends its updates.
            RepPriorities = RepCommon.Constantes.RepPriorities.UTILISATEUR;
        }

        protected override TClassTable[] NewClass(TClassTable Parent, ContexteCMetier ContexteCMetier)
        {
            _Modele = new TClassTables(Parent, new Ref_Modele(), ContexteCMetier);
            // critmod rows hang under the modele table. The returned order puts modele before
            // critmod.
            _CritMods = new TClassTables(_Modele, new Ref_CritMod(), ContexteCMetier);
            return new TClassTable[] { _Modele, _CritMods };
        }

        /// <summary>
        /// Charge le modèle et ses critères
        /// </summary>
        public static MetierModele LoadFromModele(ContexteMetier Contexte, string No_Modele)
        {
            MetierModele modele = new MetierModele();
            // Parsing first means the WHERE text only ever holds digits. Non-numeric input throws
            // FormatException.
            long no = long.Parse(No_Modele, CultureInfo.InvariantCulture);
            modele.Load(Contexte, new ChampWhere("modele", "no_modele = " + no));
            // ORDER BY no_critmod gives _Liste the critères in numeric order.
            modele.Load(Contexte, new ChampWhere("critmod", "no_modele = " + no + " ORDER BY no_critmod"));
            // This must follow the critmod load, since it walks _CritMods.Lignes.
            modele.ChargerCritMods(Contexte, no);
            return modele;
        }

        /// <summary>
        /// La grille de tailles du modèle (la nouvelle une fois changée)
        /// </summary>
        public long? GetModeleGrilleTaille()
        {
            return (long?)_Modele["no_grille_taille"];
        }

        /// <summary>
        /// La grille de tailles que donne ChangeGrilleTaille, sinon celle du modèle
        /// </summary>
        public long? GetModeleleNewNo_Grille_Taille()
        {
            return _NewNo_Grille_Taille ?? GetModeleGrilleTaille();
        }

        /// <summary>
        /// Change la grille de tailles du modèle : Tailles donne la taille (no_libtaille) de la
        /// nouvelle grille qui remplace chaque taille de l'ancienne
        /// </summary>
        public void ChangeGrilleTaille(long No_Grille_Taille, Dictionary<long, long> Tailles)
        {
            // The dictionary is kept by reference; ModificationGrille reads it later.
            _NewNo_Grille_Taille = No_Grille_Taille;
            _Tailles = Tailles;
            _Modele["no_grille_taille"] = No_Grille_Taille;
        }

        /// <summary>
        /// Les modifications qui donnent au modèle No_Modele la grille No_Grille_Taille : sa
        /// grille, et la taille de chacun de ses articles selon la correspondance de ChangeGrilleTaille
        /// </summary>
        public Instruction ModificationGrille(ContexteMetier Contexte, long No_Grille_Taille, long No_Modele)
        {
            InstructionBloc bloc = new InstructionBloc();
            bloc.Instructions.Add(new InstructionUpdate("modele", new[] { new Field("no_grille_taille", No_Grille_Taille) }, No_Modele.ToString(CultureInfo.InvariantCulture)));
            // Only articles with a taille are read. One whose taille has no entry keeps it. With
            // Tailles {10→20}, taille 10 becomes 20 and taille 11 is unchanged.
            Contexte.SQLReader("SELECT a.no_article, a.no_libtaille FROM article AS a JOIN critmod AS c ON (c.no_critmod = a.no_critmod) WHERE a.no_libtaille IS NOT NULL AND c.no_modele = " + No_Modele, r =>
            {
                if (_Tailles.TryGetValue(r.DataReader.GetInt64(1), out long taille))
                    bloc.Instructions.Add(new InstructionUpdate("article", new[] { new Field("no_libtaille", taille) }, r.DataReader.GetInt64(0).ToString(CultureInfo.InvariantCulture)));
            });
            // The block is returned, not sent; sending is up to the caller.
            return bloc;
        }
    }
}
