using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Listes
{
    public partial struct BListViewModule
    {
        /// <summary>
        /// La case de la cellule d'une colonne à cases (BColumnHeader.CheckBox)
        /// </summary>
        public CheckState Check;

        /// <summary>
        /// Le style de la cellule : à partir de 2, StyleCase[Apparence - 2]
        /// </summary>
        public int Apparence;
    }

    public partial class BColumnHeader
    {
        /// <summary>
        /// L'éditeur de la colonne, ControlSaisies[TypeSaisie] ; 0 est l'éditeur de texte
        /// </summary>
        public int TypeSaisie { get; set; }

        /// <summary>
        /// La colonne se modifie (avec l'éditeur de texte quand TypeSaisie vaut 0)
        /// </summary>
        public bool ColonneEdit { get; set; }

        /// <summary>
        /// Une case par ligne (BListViewModule.Check), qu'un clic coche ou décoche
        /// </summary>
        public bool CheckBox { get; set; }

        public ContentAlignment CheckAlign { get; set; }
        public int ImageIndex { get; set; }
    }

    /// <summary>
    /// Une cellule à modifier : Valide = false refuse la modification
    /// </summary>
    public class EventArgsEdit : EventArgs
    {
        public BColumnHeader Column { get; }
        public int Ligne { get; }
        public int Colonne { get; }
        public bool Valide { get; set; } = true;

        public EventArgsEdit(BColumnHeader Column, int Ligne, int Colonne)
        {
            this.Column = Column;
            this.Ligne = Ligne;
            this.Colonne = Colonne;
        }
    }

    /// <summary>
    /// Des lignes dont la case d'une colonne vient de changer
    /// </summary>
    public class EventArgsCheckBox : EventArgs
    {
        public List<BListViewItem> Items { get; }
        public BColumnHeader Column { get; }

        public EventArgsCheckBox(List<BListViewItem> Items, BColumnHeader Column)
        {
            this.Items = Items;
            this.Column = Column;
        }
    }

    /// <summary>
    /// L'éditeur d'une cellule, posé sur elle : Entrée valide, Échap annule. Celui-ci est
    /// l'éditeur de texte ; les autres (Browse.AvR*) en dérivent.
    /// </summary>
    public class ControlSaisie : UserControl
    {
        private readonly Control _Saisie;

        internal event Action Valide;
        internal event Action Annule;

        public ControlSaisie()
            : this(new TextBox())
        {
        }

        /// <summary>
        /// Saisie remplit l'éditeur ; les touches de Clavier (Saisie par défaut) le valident ou l'annulent
        /// </summary>
        protected ControlSaisie(Control Saisie, Control Clavier = null)
        {
            _Saisie = Saisie;
            Saisie.Dock = DockStyle.Fill;
            Controls.Add(Saisie);
            (Clavier ?? Saisie).KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                    Valide?.Invoke();
                else if (e.KeyCode == Keys.Escape)
                    Annule?.Invoke();
            };
        }

        public override string Text
        {
            get { return _Saisie.Text; }
            set { _Saisie.Text = value; }
        }

        /// <summary>
        /// Vrai si la saisie est acceptable
        /// </summary>
        public virtual bool OnValidating()
        {
            return true;
        }

        /// <summary>
        /// Prépare l'éditeur avec la valeur de la cellule et son texte
        /// </summary>
        public virtual void Editer(object Donnee, string Texte)
        {
            Text = Texte;
        }

        /// <summary>
        /// La valeur saisie, rangée dans la cellule
        /// </summary>
        public virtual object Valeur
        {
            get { return Text; }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            _Saisie.Focus();
        }
    }

    /// <summary>
    /// La modification des cellules : un double-clic (ou F2, ou EditPremiereCase) ouvre
    /// l'éditeur de la colonne sur la cellule, ou coche une colonne à cases ; Entrée, un clic dans la liste ou une autre
    /// édition le valide (ValideChampSaisie) ; un clic sur une colonne à cases la coche
    /// (EvCheckBoxChange). CanEditLine peut interdire une ligne. Invalidate redessine les
    /// lignes depuis leurs données.
    /// </summary>
    public partial class BListView
    {
        public delegate void PEdit(object sender, EventArgsEdit e);

        public event PEdit ValideChampSaisie;
        public event PEdit CanEditLine;
        public event EventHandler<EventArgsCheckBox> EvCheckBoxChange;

        private ControlSaisie _Saisie;
        private int _LigneSaisie;
        private int _ColonneSaisie;

        /// <summary>
        /// Les éditeurs des colonnes ; le premier est l'éditeur de texte
        /// </summary>
        public List<ControlSaisie> ControlSaisies { get; } = new List<ControlSaisie> { new ControlSaisie() };

        /// <summary>
        /// La colonne qu'édite EditPremiereCase
        /// </summary>
        public int ColSelect { get; set; }

        /// <summary>
        /// La valeur de référence de la ligne courante, null sans ligne
        /// </summary>
        public object ChampDeReference
        {
            get { return Selected < 0 ? null : GetChampDeReference(Items[Selected]); }
        }

        public object GetChampDeReference(int Ligne)
        {
            return GetChampDeReference(Items[Ligne]);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            Vue.MouseDown += (sender, e) => Terminer();
            Vue.MouseDoubleClick += (sender, e) => Cellule(e.Location, Editer);
            Vue.MouseClick += (sender, e) => Cellule(e.Location, (ligne, colonne) =>
            {
                if (Columns[colonne].CheckBox)
                    Cocher(ligne, colonne);
            });
            Vue.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.F2)
                    EditPremiereCase();
            };
        }

        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);
            Redessiner();
        }

        private void Cellule(Point Point, Action<int, int> Action)
        {
            ListViewHitTestInfo cellule = Vue.HitTest(Point);
            if (cellule.Item != null && cellule.SubItem != null)
                Action(cellule.Item.Index, Columns.Where(c => !c.NonVisible).ElementAt(cellule.Item.SubItems.IndexOf(cellule.SubItem)).Index);
        }

        /// <summary>
        /// Ouvre l'éditeur de la colonne ColSelect sur la ligne courante ; une colonne à cases
        /// est cochée ou décochée
        /// </summary>
        public void EditPremiereCase()
        {
            if (Selected < 0 || ColSelect >= Columns.Count)
                return;
            if (Columns[ColSelect].CheckBox)
            {
                if (Terminer())
                    Cocher(Selected, ColSelect);
            }
            else
                Editer(Selected, ColSelect);
        }

        private bool Modifiable(int Ligne, int Colonne)
        {
            EventArgsEdit e = new EventArgsEdit(Columns[Colonne], Ligne, Colonne);
            CanEditLine?.Invoke(this, e);
            return e.Valide;
        }

        private void Editer(int Ligne, int Colonne)
        {
            BColumnHeader colonne = Columns[Colonne];
            if (!Terminer() || Ligne >= Items.Count || colonne.NonVisible || !(colonne.ColonneEdit || colonne.TypeSaisie > 0) || !Modifiable(Ligne, Colonne))
                return;
            ControlSaisie saisie = ControlSaisies[colonne.TypeSaisie];
            int visible = Columns.Where(c => !c.NonVisible).ToList().IndexOf(colonne);
            Rectangle cellule = Vue.Items[Ligne].SubItems[visible].Bounds;
            saisie.Bounds = new Rectangle(Vue.Left + cellule.X, Vue.Top + cellule.Y, Vue.Columns[visible].Width, Math.Max(cellule.Height, 22));
            object donnee = Items[Ligne].data[Colonne].donnee;
            saisie.Editer(donnee, colonne.Afficher(donnee));
            saisie.Valide -= ValiderSaisie;
            saisie.Valide += ValiderSaisie;
            saisie.Annule -= AnnuleSaisie;
            saisie.Annule += AnnuleSaisie;
            _Saisie = saisie;
            _LigneSaisie = Ligne;
            _ColonneSaisie = Colonne;
            Controls.Add(saisie);
            saisie.BringToFront();
            saisie.Focus();
        }

        private void ValiderSaisie()
        {
            Terminer();
        }

        /// <summary>
        /// Valide l'édition en cours : faux si l'éditeur ou ValideChampSaisie la refuse
        /// (l'éditeur reste ouvert)
        /// </summary>
        private bool Terminer()
        {
            if (_Saisie == null)
                return true;
            EventArgsEdit e = new EventArgsEdit(Columns[_ColonneSaisie], _LigneSaisie, _ColonneSaisie);
            if (!_Saisie.OnValidating())
                return false;
            ValideChampSaisie?.Invoke(this, e);
            if (!e.Valide)
                return false;
            object valeur = _Saisie.Valeur;
            AnnuleSaisie();
            ApresSaisie(e.Ligne, e.Colonne, valeur);
            return true;
        }

        /// <summary>
        /// Ferme l'éditeur sans rien changer
        /// </summary>
        public void AnnuleSaisie()
        {
            if (_Saisie == null)
                return;
            Controls.Remove(_Saisie);
            _Saisie = null;
            Vue.Focus();
        }

        private void Cocher(int Ligne, int Colonne)
        {
            if (!Modifiable(Ligne, Colonne))
                return;
            BListViewItem item = Items[Ligne];
            item.data[Colonne].Check = item.data[Colonne].Check == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            EvCheckBoxChange?.Invoke(this, new EventArgsCheckBox(new List<BListViewItem> { item }, Columns[Colonne]));
            ApresSaisie(Ligne, Colonne, item.data[Colonne].donnee);
        }

        /// <summary>
        /// Range la valeur validée dans la cellule et redessine
        /// </summary>
        protected virtual void ApresSaisie(int Ligne, int Colonne, object Valeur)
        {
            Items[Ligne].data[Colonne].donnee = Valeur;
            Redessiner();
        }

        partial void Decorer(ListViewItem Vue, BListViewItem Ligne, List<BColumnHeader> Visibles);

        /// <summary>
        /// Les cases à cocher de la ligne, et le style de sa première cellule qui en a un
        /// </summary>
        partial void Decorer(ListViewItem Vue, BListViewItem Ligne, List<BColumnHeader> Visibles)
        {
            for (int i = 0; i < Visibles.Count; i++)
                if (Visibles[i].CheckBox && Visibles[i].Index < Ligne.data.Length)
                    Vue.SubItems[i].Text = Ligne.data[Visibles[i].Index].Check == CheckState.Checked ? "✔" : "";
            BStyle style = Ligne.data.Select(d => d.Apparence - 2).Where(a => a >= 0 && a < StyleCase.Count).Select(a => StyleCase[a]).FirstOrDefault();
            if (style != null)
            {
                Vue.BackColor = style.BackColor;
                Vue.ForeColor = style.ForeColor;
            }
        }
    }
}
