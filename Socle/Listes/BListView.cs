/*
 * Keeps a list's rows as arrays of cells and its columns as BColumnHeader objects, and shows them
 * in an inner WinForms ListView in details view. Redessiner rebuilds that view from Items and the
 * visible columns through Remplacer, and both AddRange and a change of NonVisible call it. Rows
 * are matched across rebuilds by a reference value kept in the cell just after the last column, so
 * selection, check marks and focus follow the same rows. While the view is refilled, _Remplissage
 * stops its selection and check events from being passed on. MultiSelect ties multi-selection to
 * row check boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RepCommon;

namespace Listes
{
    /// <summary>
    /// Met en forme la valeur d'une cellule pour l'affichage
    /// </summary>
    public delegate string PStyle(object Donnee);

    /// <summary>
    /// Une cellule d'une ligne
    /// </summary>
    public partial struct BListViewModule
    {
        /// <summary>
        /// The raw value of the cell; Afficher turns it into the displayed text.
        /// </summary>
        public object donnee;
    }

    /// <summary>
    /// Une ligne : une cellule par colonne, puis la valeur de référence et les valeurs ajoutées
    /// </summary>
    public partial class BListViewItem
    {
        /// <summary>
        /// Indexed by BColumnHeader.Index, not by display position; the cell at Columns.Count holds
        /// the reference value used by Reference and GetChampDeReference.
        /// </summary>
        public BListViewModule[] data;
    }

    public class BListViewItemCollection : List<BListViewItem>
    {
    }

    public class EventBrowseArgs : EventArgs
    {
        public BListViewItemCollection Items { get; }

        public EventBrowseArgs(BListViewItemCollection Items)
        {
            this.Items = Items;
        }
    }

    public delegate void EventBrowse(object sender, EventBrowseArgs e);

    /// <summary>
    /// Une colonne d'une liste
    /// </summary>
    public partial class BColumnHeader : Component
    {
        private bool _NonVisible;

        /// <summary>
        /// La place de la colonne dans Columns, qu'elle soit visible ou non
        /// </summary>
        public int Index { get; internal set; } = -1;
        public string Text { get; set; } = "";
        public int Width { get; set; } = 75;
        public string InfoToolTip { get; set; } = "";
        /// <summary>
        /// When set, takes priority over FormatChamp in Afficher.
        /// </summary>
        public PStyle procStyle { get; set; }
        public ColumnCasing FormatChamp { get; set; }
        /// <summary>
        /// Set by BColumnHeaderCollection.AddRange; while it is null, changing NonVisible does not
        /// redraw.
        /// </summary>
        public BListView ListView { get; set; }
        public Font ColFont { get; set; }
        public Color ColForeColor { get; set; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
        public Font SFont { get; set; }
        public object IconPackImg { get; set; }
        public Rectangle MargeColumn { get; set; }

        public bool NonVisible
        {
            get { return _NonVisible; }
            set
            {
                _NonVisible = value;
                // The set of visible columns decides which columns the inner view has, so any
                // change needs a full rebuild.
                ListView?.Redessiner();
            }
        }

        public void Cacher()
        {
            NonVisible = true;
        }

        public string Afficher(object Donnee)
        {
            return procStyle != null ? procStyle(Donnee) : ProcedureFormatage.Texte(Donnee, FormatChamp);
        }
    }

    public class BColumnHeaderCollection : List<BColumnHeader>
    {
        private readonly BListView _Liste;

        internal BColumnHeaderCollection(BListView Liste)
        {
            _Liste = Liste;
        }

        /// <summary>
        /// This hides List.AddRange instead of overriding it, so a call through a
        /// List&lt;BColumnHeader&gt; reference skips the numbering and the redraw. Index takes
        /// Count before each Add: adding two columns to three gives them 3 and 4. The redraw runs
        /// once, after the whole batch.
        /// </summary>
        public new void AddRange(IEnumerable<BColumnHeader> Colonnes)
        {
            foreach (BColumnHeader colonne in Colonnes)
            {
                colonne.Index = Count;
                colonne.ListView = _Liste;
                Add(colonne);
            }
            _Liste.Redessiner();
        }
    }

    /// <summary>
    /// La liste de Polaris : des colonnes et des lignes, affichées dans une ListView en détails.
    /// En multi-sélection, chaque ligne a une case à cocher.
    /// </summary>
    public partial class BListView : Control
    {
        public delegate void PSelectedIndexChanged(object sender, EventArgs e);

        /// <summary>
        /// La ligne courante a changé
        /// </summary>
        public event PSelectedIndexChanged SelectedIndexChanged;
        /// <summary>
        /// Les lignes sélectionnées ont changé
        /// </summary>
        public event EventHandler EvMultiSelectChange;
        /// <summary>
        /// La case d'une ligne a été cochée ou décochée
        /// </summary>
        public event EventHandler EvMultiSelectCheckChange;
        /// <summary>
        /// Levé une fois la liste remplie
        /// </summary>
        public event EventBrowse ApresConstructionListe;

        /// <summary>
        /// Shows only the visible columns, so a column's position here can differ from its Index;
        /// Cellule and Editer convert between the two.
        /// </summary>
        protected readonly ListView Vue = new ListView
        {
            View = View.Details,
            FullRowSelect = true,
            HideSelection = false,
            GridLines = true,
            Dock = DockStyle.Fill
        };
        /// <summary>
        /// True only inside Remplacer, so selection and check events fired while clearing and
        /// refilling the view are not forwarded.
        /// </summary>
        private bool _Remplissage;

        public BColumnHeaderCollection Columns { get; }
        public BListViewItemCollection Items { get; } = new BListViewItemCollection();

        public Color BackColor_ligne1 { get; set; } = SystemColors.Window;
        public Color BackColor_ligne2 { get; set; } = SystemColors.Window;
        public Color ForeColor_ligne1 { get; set; } = SystemColors.WindowText;
        public Color ForeColor_ligne2 { get; set; } = SystemColors.WindowText;
        public Control BClone { get; set; }
        public Control BCreer { get; set; }
        public Control BLien { get; set; }
        public Control BModifier { get; set; }
        public Control BSelect { get; set; }
        public Control BSupprimer { get; set; }
        public Color ColorDisable { get; set; }
        public Color ColorFondTotal { get; set; }
        public Color ColorGrille { get; set; }
        public Color ColorPreSelectFond { get; set; }
        public Color ColorSelectContour { get; set; }
        public Color ColorSelectFond { get; set; }
        public Color ColorTotal { get; set; }
        public string GuidBrowse { get; set; }
        public object LinkedTabForms { get; set; }
        public bool Metro { get; set; }
        public int SelectNiveauTree { get; set; }
        public bool SupportLocalization { get; set; }
        public int TailleHeader { get; set; }
        public int Tailleligne { get; set; }
        public int TailleSupHeader { get; set; }
        public BColumnHeader TreeColumn { get; set; }
        public string TypeFormSaisie { get; set; }

        public BListView()
        {
            Columns = new BColumnHeaderCollection(this);
            Controls.Add(Vue);
            Vue.SelectedIndexChanged += (sender, e) =>
            {
                if (_Remplissage)
                    return;
                SelectedIndexChanged?.Invoke(this, e);
                EvMultiSelectChange?.Invoke(this, e);
            };
            Vue.ItemChecked += (sender, e) =>
            {
                if (!_Remplissage)
                    EvMultiSelectCheckChange?.Invoke(this, e);
            };
        }

        public bool MultiSelect
        {
            get { return Vue.MultiSelect; }
            // Turning multi-selection on also adds a check box to every row; the getter reads
            // MultiSelect alone.
            set { Vue.MultiSelect = Vue.CheckBoxes = value; }
        }

        /// <summary>
        /// La ligne courante, -1 sans ligne
        /// </summary>
        public int Selected
        {
            // Prefers the focused item when it is also selected, otherwise the first selected
            // index: with rows 2 and 5 selected and focus on 5 this gives 5, with focus on an
            // unselected row 7 it gives 2.
            get { return Vue.SelectedIndices.Count > 0 ? Vue.FocusedItem?.Selected == true ? Vue.FocusedItem.Index : Vue.SelectedIndices[0] : -1; }
            set
            {
                // The selection is cleared first, so an out-of-range value leaves no row selected.
                Vue.SelectedIndices.Clear();
                if (value >= 0 && value < Vue.Items.Count)
                    Vue.Items[value].Selected = Vue.Items[value].Focused = true;
            }
        }

        /// <summary>
        /// Vrai si une ligne est sélectionnée ou cochée
        /// </summary>
        public bool SelectValide()
        {
            return Selected >= 0 || Vue.CheckedIndices.Count > 0;
        }

        /// <summary>
        /// Les lignes cochées, sinon les lignes sélectionnées
        /// </summary>
        public List<BListViewItem> GetMultiSelect()
        {
            // Checked rows win over selected ones; view indices map directly to Items because
            // Remplacer adds view rows in Items order.
            IEnumerable<int> indices = Vue.CheckedIndices.Count > 0 ? Vue.CheckedIndices.Cast<int>() : Vue.SelectedIndices.Cast<int>();
            return indices.Select(i => Items[i]).ToList();
        }

        /// <summary>
        /// La valeur de référence d'une ligne, rangée après ses colonnes
        /// </summary>
        public object GetChampDeReference(BListViewItem item)
        {
            // Reads the cell at index Columns.Count: with four columns, data[4].
            return item.data[Columns.Count].donnee;
        }

        /// <summary>
        /// Réaffiche colonnes visibles et lignes ; garde la sélection et les cases des lignes
        /// de même référence
        /// </summary>
        public void Redessiner()
        {
            // A copy is passed because Remplacer empties Items before adding the new rows; passing
            // Items itself would add from an already cleared list.
            Remplacer(Items.ToList());
        }

        /// <summary>
        /// Remplace les lignes et les affiche, en gardant la sélection et les cases des lignes
        /// de même référence
        /// </summary>
        protected void Remplacer(List<BListViewItem> Lignes)
        {
            // Selection, checks and focus are captured as reference values while Items still
            // matches the view; indices past the old Items count are ignored.
            HashSet<object> selection = new HashSet<object>(Vue.SelectedIndices.Cast<int>().Where(i => i < Items.Count).Select(i => Reference(Items[i])));
            HashSet<object> cochees = new HashSet<object>(Vue.CheckedIndices.Cast<int>().Where(i => i < Items.Count).Select(i => Reference(Items[i])));
            object courante = Vue.FocusedItem != null && Vue.FocusedItem.Index < Items.Count ? Reference(Items[Vue.FocusedItem.Index]) : null;
            Items.Clear();
            Items.AddRange(Lignes);
            List<BColumnHeader> visibles = Columns.Where(c => !c.NonVisible).ToList();
            // Set before the view is cleared; the finally block always resets it, even if
            // formatting throws.
            _Remplissage = true;
            Vue.BeginUpdate();
            try
            {
                Vue.Columns.Clear();
                Vue.Items.Clear();
                foreach (BColumnHeader colonne in visibles)
                    Vue.Columns.Add(colonne.Text, colonne.Width);
                for (int i = 0; i < Items.Count; i++)
                {
                    BListViewItem ligne = Items[i];
                    // Each visible column reads its own cell by Index; a row too short for a
                    // column shows Afficher(null) there.
                    ListViewItem vue = new ListViewItem(visibles.Select(c => c.Afficher(c.Index < ligne.data.Length ? ligne.data[c.Index].donnee : null)).ToArray())
                    {
                        // Even rows take the ligne1 colours and odd rows the ligne2 colours: the
                        // third row (i = 2) uses BackColor_ligne1.
                        BackColor = i % 2 == 0 ? BackColor_ligne1 : BackColor_ligne2,
                        ForeColor = i % 2 == 0 ? ForeColor_ligne1 : ForeColor_ligne2
                    };
                    // Runs after the alternating colours, so a cell style chosen there replaces
                    // them.
                    Decorer(vue, ligne, visibles);
                    Vue.Items.Add(vue);
                    object reference = Reference(ligne);
                    // Rows without a reference value stay unchecked, unselected and unfocused
                    // after the rebuild.
                    if (reference != null)
                    {
                        vue.Checked = cochees.Contains(reference);
                        vue.Selected = selection.Contains(reference);
                        // Equals also covers a null courante, which focuses nothing.
                        vue.Focused = Equals(reference, courante);
                    }
                }
                Habiller(visibles);
            }
            finally
            {
                // Ends the batch update even when building a row fails.
                Vue.EndUpdate();
                _Remplissage = false;
            }
        }

        protected void OnApresConstructionListe()
        {
            // Hands out the live Items collection, not a copy.
            ApresConstructionListe?.Invoke(this, new EventBrowseArgs(Items));
        }

        private object Reference(BListViewItem ligne)
        {
            // Returns null for a row with no cell after its columns, so such a row is never
            // restored as selected or checked.
            return ligne.data.Length > Columns.Count ? ligne.data[Columns.Count].donnee : null;
        }
    }
}
