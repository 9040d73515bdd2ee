/*
 * Shows whether a filter is set and lets the user edit it. Clicking opens FenetreFiltre, but only
 * for a FrontEndFilterComponent. The window rebuilds one row per stored condition. On Valider it
 * first counts matching rows through Compter, and applies the conditions only if that count
 * succeeds. It then runs the callback, which refreshes the button and raises SelectedFilter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Filters;

namespace ExtractionWindow
{
    /// <summary>
    /// Le bouton du filtre d'une fenêtre : il ouvre l'éditeur des conditions de son
    /// FrontEndFilterComponent et montre si un filtre est posé
    /// </summary>
    public class FiltreBouton : UserControl
    {
        public enum FilterButtonType
        {
            Normal
        }

        /// <summary>
        /// Docked to fill, so the whole user control is this button.
        /// </summary>
        private readonly Button _Bouton = new Button { Dock = DockStyle.Fill, Name = "bouton" };
        private FilterComponent _FilterComponent;

        public FilterButtonType ButtonType { get; set; }

        /// <summary>
        /// Levé quand l'utilisateur a validé un filtre
        /// </summary>
        public event EventHandler SelectedFilter;

        public FiltreBouton()
        {
            Controls.Add(_Bouton);
            // Does nothing for a plain FilterComponent; Afficher also disables the button in that
            // case.
            _Bouton.Click += (sender, e) =>
            {
                if (FilterComponent is FrontEndFilterComponent filtre)
                    new FenetreFiltre(filtre, () =>
                    {
                        // The button is refreshed before SelectedFilter fires, so handlers see the
                        // updated text and font.
                        Afficher();
                        SelectedFilter?.Invoke(this, EventArgs.Empty);
                    }).Show(FindForm());
            };
            // With no component yet, this shows "Aucun filtre" and a disabled button.
            Afficher();
        }

        /// <summary>
        /// Le filtre ; celui donné par une autre fenêtre (un simple FilterComponent) ne se modifie pas ici
        /// </summary>
        public FilterComponent FilterComponent
        {
            get { return _FilterComponent; }
            set
            {
                _FilterComponent = value;
                Afficher();
            }
        }

        public bool IsFiltre
        {
            // A null component, or an empty SQLFilter, counts as no filter.
            get { return !string.IsNullOrEmpty(FilterComponent?.SQLFilter); }
        }

        private void Afficher()
        {
            _Bouton.Text = IsFiltre ? "Filtre posé" : "Aucun filtre";
            _Bouton.Font = new Font(Font, IsFiltre ? FontStyle.Bold : FontStyle.Regular);
            // Only a FrontEndFilterComponent can be edited, so any other component, or null,
            // disables the button.
            _Bouton.Enabled = FilterComponent is FrontEndFilterComponent;
        }
    }

    /// <summary>
    /// L'éditeur d'un filtre : une ligne par condition (colonne, opérateur, valeur)
    /// </summary>
    internal class FenetreFiltre : Form
    {
        private readonly FrontEndFilterComponent _Filtre;
        private readonly List<string> _Champs;
        private readonly FlowLayoutPanel _Lignes = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true, WrapContents = false };
        private readonly Label _Resultat = new Label { Dock = DockStyle.Bottom, Height = 20, Name = "resultat" };

        public FenetreFiltre(FrontEndFilterComponent Filtre, Action Valide)
        {
            _Filtre = Filtre;
            // The column list comes from one database query when the window opens and is shared by
            // every row, including rows added later.
            _Champs = Filtre.Champs();
            Text = "Filtre";
            Name = "FenetreFiltre";
            ClientSize = new Size(520, 300);
            StartPosition = FormStartPosition.CenterParent;
            FlowLayoutPanel boutons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            Button valider = new Button { Text = "Valider", Name = "valider" };
            Button annuler = new Button { Text = "Annuler" };
            Button ajouter = new Button { Text = "Ajouter", Name = "ajouter" };
            // With right-to-left flow, the first control added ends up rightmost: annuler, then
            // valider, then ajouter.
            boutons.Controls.AddRange(new Control[] { annuler, valider, ajouter });
            Controls.Add(_Lignes);
            Controls.Add(_Resultat);
            Controls.Add(boutons);
            // Enter validates and Escape closes without applying anything.
            AcceptButton = valider;
            CancelButton = annuler;
            annuler.Click += (sender, e) => Close();
            ajouter.Click += (sender, e) => Ajouter(null);
            valider.Click += (sender, e) =>
            {
                // Each row is read through its child names "champ", "operateur" and "valeur". Rows
                // with no column chosen are dropped, so an empty row is simply ignored.
                List<ConditionFiltre> conditions = _Lignes.Controls.Cast<Control>().Select(ligne => new ConditionFiltre
                {
                    Champ = (string)((ComboBox)ligne.Controls["champ"]).SelectedItem,
                    Operateur = (string)((ComboBox)ligne.Controls["operateur"]).SelectedItem,
                    Valeur = ligne.Controls["valeur"].Text
                }).Where(c => c.Champ != null).ToList();
                // The count doubles as a check: if PostgreSQL rejects the conditions, the error
                // shows in the label, the window stays open and the filter is left unchanged.
                try
                {
                    _Resultat.Text = string.Format("{0} ligne(s)", _Filtre.Compter(conditions));
                }
                catch (Exception ex)
                {
                    _Resultat.Text = ex.Message;
                    return;
                }
                // Reached only after a successful count; this replaces the stored conditions and
                // the SQLFilter.
                _Filtre.Appliquer(conditions);
                Valide();
                Close();
            };
            foreach (ConditionFiltre condition in Filtre.Conditions)
                Ajouter(condition);
            // A filter with no conditions still opens with one blank row.
            if (Filtre.Conditions.Count == 0)
                Ajouter(null);
        }

        private void Ajouter(ConditionFiltre Condition)
        {
            FlowLayoutPanel ligne = new FlowLayoutPanel { Width = 490, Height = 30 };
            ComboBox champ = new ComboBox { Name = "champ", DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
            ComboBox operateur = new ComboBox { Name = "operateur", DropDownStyle = ComboBoxStyle.DropDownList, Width = 80 };
            TextBox valeur = new TextBox { Name = "valeur", Width = 150, Text = Condition?.Valeur ?? "" };
            Button retirer = new Button { Text = "X", Width = 30 };
            champ.Items.AddRange(_Champs.ToArray());
            operateur.Items.AddRange(ConditionFiltre.Operateurs);
            // With no condition, no column is selected, so the row stays ignored until the user
            // picks one.
            champ.SelectedItem = Condition?.Champ;
            // The operator defaults to "=".
            operateur.SelectedItem = Condition?.Operateur ?? "=";
            // Removing the row from _Lignes is enough, because validation reads only the rows
            // still in that panel.
            retirer.Click += (sender, e) => _Lignes.Controls.Remove(ligne);
            ligne.Controls.AddRange(new Control[] { champ, operateur, valeur, retirer });
            _Lignes.Controls.Add(ligne);
        }
    }
}
