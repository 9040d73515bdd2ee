using System;
using System.Globalization;
using AvTextBox;
using RepGestionBase.Replication;

namespace FicheStock.Modele
{
    /// <summary>
    /// Ce que l'écran d'un modèle donne à ses contrôles : la collection et la saison des
    /// nouveaux critères (ses champs), la vérification avant sauvegarde, les modifications
    /// </summary>
    internal class ParamModeleModif
    {
        public class EventArgsCritModModification : EventArgs
        {
            /// <summary>
            /// Le critère modifié, null pour la liste
            /// </summary>
            public MagicNumber MagicCritMod { get; }

            public EventArgsCritModModification()
            {
            }

            public EventArgsCritModModification(MagicNumber MagicCritMod)
            {
                this.MagicCritMod = MagicCritMod;
            }
        }

        public class EventArgsCritModCheckDatas : EventArgs
        {
            /// <summary>
            /// Mis à vrai par un contrôle dont les données sont fausses
            /// </summary>
            public bool CheckDatas { get; set; }
        }

        private readonly AvRechFile _Collection;
        private readonly AvRechFile _Saison;

        public event EventHandler<EventArgsCritModCheckDatas> EvCritModCheckDatas;
        public event EventHandler<EventArgsCritModModification> EvCritModModification;

        public ParamModeleModif(AvRechFile Collection, AvRechFile Saison)
        {
            _Collection = Collection;
            _Saison = Saison;
        }

        public long _No_Collection { get { return Numero(_Collection); } }
        public string _CollectionLib { get { return _Collection.Text; } }
        public long _No_Saison { get { return Numero(_Saison); } }
        public string _SaisonLib { get { return _Saison.Text; } }

        /// <summary>
        /// Returns 0 whenever Choix is not a plain integer in invariant culture: "42" gives 42,
        /// while null, "" or "4,2" give 0. Callers cannot tell an unset search from one that did
        /// not parse.
        /// </summary>
        private static long Numero(AvRechFile Recherche)
        {
            return long.TryParse(Recherche.Choix, NumberStyles.Integer, CultureInfo.InvariantCulture, out long no) ? no : 0;
        }

        public void OnEvCritModModification(EventArgsCritModModification e)
        {
            // Raising the event with no subscriber does nothing.
            EvCritModModification?.Invoke(this, e);
        }

        /// <summary>
        /// Vrai si aucun contrôle ne refuse les données
        /// </summary>
        public bool CheckDatas()
        {
            // A new args object is made on each call, so a refusal from an earlier check does not
            // carry over. Any handler setting CheckDatas makes the result false. With no
            // subscriber the result is true.
            EventArgsCritModCheckDatas e = new EventArgsCritModCheckDatas();
            EvCritModCheckDatas?.Invoke(this, e);
            return !e.CheckDatas;
        }
    }
}
