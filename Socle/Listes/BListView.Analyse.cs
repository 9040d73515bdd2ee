using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Parametre;

namespace Listes
{
    public partial struct BListViewModule
    {
        public object Donnee
        {
            get { return donnee; }
            set { donnee = value; }
        }

        /// <summary>
        /// La valeur et son texte (object[]), null si la cellule est vide
        /// </summary>
        public object Donnees => donnee;

        /// <summary>
        /// Le texte de la cellule (libellé d'une ligne)
        /// </summary>
        public string Text
        {
            get { return donnee as string; }
            set { donnee = value; }
        }
    }

    public partial class BListViewItem
    {
        /// <summary>
        /// Le style de la ligne (couleurs d'analyse), sinon les couleurs alternées de la liste
        /// </summary>
        public BStyle Style { get; set; }
    }

    public partial class BColumnHeader
    {
        public ContentAlignment ColAlign { get; set; } = ContentAlignment.MiddleLeft;
        public bool AutoTrie { get; set; }
    }

    public delegate void PEventAddColonneTaille(object sender, BrowseEventColonnneTaille e);

    public class BrowseEventColonnneTaille : EventArgs
    {
        /// <summary>
        /// La colonne de taille qui va être ajoutée
        /// </summary>
        public BColumnHeader ColonneTaille { get; }

        public BrowseEventColonnneTaille(BColumnHeader ColonneTaille)
        {
            this.ColonneTaille = ColonneTaille;
        }
    }

    public partial class BListView
    {
        private int _MiseAJour;
        private bool _HScrollVisible;
        private bool _Largeurs;

        public bool ActiveSelection { get; set; } = true;
        public bool FenetrePop { get; set; }
        public bool LigneColorFix { get; set; }
        public string NomDeSauveGarde { get; set; }
        public int DistanceAvecleBord => 2;
        public int HauteurScrollBarH => SystemInformation.HorizontalScrollBarHeight;

        /// <summary>
        /// Colonnes (De à A) que colore le style d'une ligne
        /// </summary>
        internal (int De, int A) ColonnesStyle { get; set; } = (0, int.MaxValue);

        /// <summary>
        /// Levé quand la barre de défilement horizontale apparaît ou disparaît
        /// </summary>
        public event EventHandler ChangeVisibleHScrollbar;
        /// <summary>
        /// Levé quand les largeurs de colonnes enregistrées sous NomDeSauveGarde ont été remises
        /// </summary>
        public event EventHandler ApresRestaureColonnes;

        /// <summary>
        /// Une valeur lue (entier, décimal, vide) en entier ; vide vaut 0
        /// </summary>
        public static long ConvertEntier(object Valeur)
        {
            return Valeur == null || Valeur is DBNull ? 0 : Convert.ToInt64(Valeur);
        }

        /// <summary>
        /// Suspend l'affichage pendant les changements de colonnes et de lignes
        /// </summary>
        public void BeginUpdate()
        {
            _MiseAJour++;
            Vue.BeginUpdate();
        }

        /// <summary>
        /// Affiche les colonnes et les lignes telles que les changements les ont laissées
        /// </summary>
        public void EndUpdate()
        {
            if (--_MiseAJour == 0)
                Redessiner();
            Vue.EndUpdate();
        }

        /// <summary>
        /// Vrai si les colonnes visibles sont plus larges que la liste
        /// </summary>
        public bool IsHScrollVisible()
        {
            return Columns.Where(c => !c.NonVisible).Sum(c => c.Width) > Vue.ClientSize.Width;
        }

        /// <summary>
        /// Remet les largeurs de colonnes enregistrées sous NomDeSauveGarde (confort de l'utilisateur) ;
        /// une largeur que l'utilisateur change y est enregistrée
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (string.IsNullOrEmpty(NomDeSauveGarde) || _Largeurs)
                return;
            _Largeurs = true;
            string[] largeurs = ((string)CurrentUser.ConfortParams.GetParam("Colonnes", NomDeSauveGarde, "")).Split(';');
            for (int i = 0; i < Columns.Count && i < largeurs.Length; i++)
                if (int.TryParse(largeurs[i], out int largeur))
                    Columns[i].Width = largeur;
            Vue.ColumnWidthChanged += (sender, changement) =>
            {
                if (_Remplissage)
                    return;
                Columns.Where(c => !c.NonVisible).ElementAt(changement.ColumnIndex).Width = Vue.Columns[changement.ColumnIndex].Width;
                CurrentUser.ConfortParams.SetParam("Colonnes", NomDeSauveGarde, string.Join(";", Columns.Select(c => c.Width)));
            };
            Redessiner();
            ApresRestaureColonnes?.Invoke(this, e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (IsHScrollVisible() == _HScrollVisible)
                return;
            _HScrollVisible = !_HScrollVisible;
            ChangeVisibleHScrollbar?.Invoke(this, e);
        }

        /// <summary>
        /// Aligne les colonnes, colore les lignes qui ont un style ; sans sélection active, rien n'est sélectionné
        /// </summary>
        private void Habiller(List<BColumnHeader> Visibles)
        {
            for (int i = 1; i < Visibles.Count; i++)
                Vue.Columns[i].TextAlign = Visibles[i].ColAlign == ContentAlignment.MiddleRight ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            for (int i = 0; i < Items.Count; i++)
            {
                ListViewItem vue = Vue.Items[i];
                vue.Selected &= ActiveSelection;
                BStyle style = Items[i].Style;
                if (style == null)
                    continue;
                vue.UseItemStyleForSubItems = false;
                for (int c = 0; c < Visibles.Count; c++)
                    if (Visibles[c].Index >= ColonnesStyle.De && Visibles[c].Index <= ColonnesStyle.A)
                    {
                        vue.SubItems[c].BackColor = style.BackColor;
                        vue.SubItems[c].ForeColor = style.ForeColor;
                        vue.SubItems[c].Font = style.Font ?? Font;
                    }
            }
        }
    }

    /// <summary>
    /// Les couleurs des lignes d'analyse d'une liste (fiche stock)
    /// </summary>
    public class CouleurAnalyse
    {
        public enum InfoCouleur
        {
            StockDepart, CommandesFournisseur, CommandesInternes_pos, CommandesInternes_neg, Receptions, TransfertEntree, TransfertSortie,
            TransitEntree, TransitSortie, Ventes, VentesSansStock, Stocks, StockRotation, VentesRotation, StocksAlertes, StocksMin
        }

        private static readonly int[] Couleurs = { 0xEEEEEE, 0xFFF5C8, 0xFFE6C8, 0xFFE6C8, 0xDCF5DC, 0xDCE8FF, 0xDCE8FF, 0xEAE2FF, 0xEAE2FF,
            0xFFDCDC, 0xFFECEC, 0xFFFFFF, 0xF3F3D2, 0xF3F3D2, 0xFFD8B0, 0xDCFAFA };
        private readonly Dictionary<InfoCouleur, BStyle> _Styles = new Dictionary<InfoCouleur, BStyle>();

        /// <summary>
        /// Prépare un style par ligne d'analyse, qui colore les colonnes De à A de la liste
        /// </summary>
        public void InitList(BListView Liste, int De, int A)
        {
            Liste.ColonnesStyle = (De, A);
            foreach (InfoCouleur info in Enum.GetValues(typeof(InfoCouleur)))
                _Styles[info] = new BStyle { BackColor = Color.FromArgb(Couleurs[(int)info] | unchecked((int)0xFF000000)), ForeColor = Color.Black,
                    Font = info == InfoCouleur.Stocks ? new Font(Liste.Font, FontStyle.Bold) : null };
        }

        public void AffectCouleur(BListViewItem Item, InfoCouleur Info)
        {
            Item.Style = _Styles[Info];
        }
    }

    /// <summary>
    /// Un pourcentage (0,25 = 25 %)
    /// </summary>
    public struct TPourcent
    {
        private readonly double _Valeur;

        public TPourcent(double Valeur)
        {
            _Valeur = Valeur;
        }

        public override string ToString()
        {
            return (_Valeur * 100).ToString("0.0", LoadResources.LoadPack.CurrentCulture) + " %";
        }
    }
}
