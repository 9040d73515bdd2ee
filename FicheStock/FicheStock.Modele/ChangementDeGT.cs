/*
 * Lets the user swap a model's size grid for another one by giving each size of the current grid a
 * replacement size from the new grid. The constructor reads the current grid's sizes and every
 * other grid once. Picking a grid rebuilds one row per old size, with the size of the same rank
 * preselected. Validation needs a grid and a size on every row. It then hands the new grid number
 * and an old-to-new size map to MetierModele.ChangeGrilleTaille and closes the dialog.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AvForm;
using LienSGBDM;
using logger;
using norteRo.Metier.Mouvement;
using RepGestionBase;
using VegaControl.Templates;

namespace FicheStock.Modele
{
    /// <summary>
    /// Le changement de grille de tailles d'un modèle : chaque taille de sa grille reçoit une
    /// taille de la nouvelle grille. Validé, le changement est donné au MetierModele
    /// (ChangeGrilleTaille) ; l'appelant l'applique (readonlymode, seul mode employé).
    /// </summary>
    internal class ChangementDeGT : VForm
    {
        private readonly MetierModele _MetierModele;
        private readonly ComboBox _Grilles = new ComboBox { Name = "grilles", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(12, 50), Width = 300 };
        private readonly Panel _Tailles = new Panel { Name = "tailles", AutoScroll = true, Location = new Point(12, 80), Size = new Size(330, 250) };
        /// <summary>
        /// Rows of [no_libtaille, libelle] for the current grid, in ordre order. Index i matches
        /// the i-th size combo in _Tailles, and Valider depends on that pairing.
        /// </summary>
        private readonly List<string[]> _Anciennes;
        /// <summary>
        /// The grids other than the current one, in the same order as the _Grilles items, so
        /// _Grilles.SelectedIndex indexes straight into this list.
        /// </summary>
        private List<string[]> _GrillesListe;
        /// <summary>
        /// Sizes of the chosen grid, parallel to the items of every row combo. The list stays empty
        /// while no grid is chosen.
        /// </summary>
        private List<string[]> _Nouvelles = new List<string[]>();

        public ChangementDeGT(MetierModele metierModele, bool readonlymode, List<long> noCritmods)
        {
            _MetierModele = metierModele;
            // A model without a grid gives 0, so the old size list queries grid 0 and the
            // other-grid list excludes only number 0.
            long ancienne = metierModele.GetModeleGrilleTaille() ?? 0;
            _Anciennes = Lire("SELECT no_libtaille, libelle FROM libtaille WHERE no_grille_taille = " + ancienne + " ORDER BY ordre");
            _GrillesListe = Lire("SELECT no_grille_taille, libelle FROM grille_taille WHERE no_grille_taille <> " + ancienne + " ORDER BY libelle");
            Text = "Changement de grille de tailles";
            ClientSize = new Size(356, 380);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // The current grid's label comes from a separate query and falls back to an empty
            // string when no row matches.
            Label entete = new Label
            {
                Location = new Point(12, 9),
                Size = new Size(330, 36),
                Text = string.Format("Grille actuelle : {0} ({1} critère(s)). Nouvelle grille et taille remplaçant chaque taille :",
                    Lire("SELECT no_grille_taille, libelle FROM grille_taille WHERE no_grille_taille = " + ancienne).Select(g => g[1]).FirstOrDefault() ?? "", noCritmods.Count)
            };
            _Grilles.Items.AddRange(_GrillesListe.Select(g => g[1]).ToArray());
            _Grilles.SelectedIndexChanged += (sender, e) => AfficherTailles();
            VButtonTemplate valider = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Valider, Name = "valider", Location = new Point(186, 345) };
            VButtonTemplate annuler = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Annuler, Location = new Point(267, 345) };
            valider.Click += (sender, e) => Valider();
            annuler.Click += (sender, e) => Close();
            Controls.AddRange(new Control[] { entete, _Grilles, _Tailles, valider, annuler });
            AcceptButton = valider;
            CancelButton = annuler;
            // No grid is chosen yet, so every row is built with an empty size list.
            AfficherTailles();
        }

        /// <summary>
        /// Runs the query and returns each row as two strings. Column 0 is read as a 64-bit integer
        /// and turned into text, and column 1 becomes "" when it is null. Every query passed in
        /// must put a bigint number first.
        /// </summary>
        private static List<string[]> Lire(string Sql)
        {
            List<string[]> lignes = new List<string[]>();
            new ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion).SQLReader(Sql, r => lignes.Add(new[] { r.DataReader.GetInt64(0).ToString(), r.DataReader.IsDBNull(1) ? "" : r.DataReader.GetString(1) }));
            return lignes;
        }

        /// <summary>
        /// Une ligne par taille de l'ancienne grille, avec la liste des tailles de la nouvelle ;
        /// la taille de même rang est proposée
        /// </summary>
        private void AfficherTailles()
        {
            _Nouvelles = _Grilles.SelectedIndex < 0 ? new List<string[]>()
                : Lire("SELECT no_libtaille, libelle FROM libtaille WHERE no_grille_taille = " + _GrillesListe[_Grilles.SelectedIndex][0] + " ORDER BY ordre");
            // Removes the previous grid's rows before rebuilding, so Valider only sees combos for
            // the grid chosen now.
            _Tailles.Controls.Clear();
            for (int i = 0; i < _Anciennes.Count; i++)
            {
                ComboBox nouvelle = new ComboBox { Name = "taille" + i, DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(150, i * 27) };
                nouvelle.Items.AddRange(_Nouvelles.Select(t => t[1]).ToArray());
                // Example: the old grid has 5 sizes and the new one has 3. Rows 0 to 2 get the
                // sizes of the same rank, while rows 3 and 4 start empty and block validation
                // until the user fills them.
                nouvelle.SelectedIndex = i < _Nouvelles.Count ? i : -1;
                _Tailles.Controls.Add(new Label { Text = _Anciennes[i][1], Location = new Point(0, i * 27 + 3) });
                _Tailles.Controls.Add(nouvelle);
            }
        }

        private void Valider()
        {
            // Labels and combos were added in alternation, and OfType keeps the combos in that
            // order, so choix[i] belongs to _Anciennes[i].
            List<ComboBox> choix = _Tailles.Controls.OfType<ComboBox>().ToList();
            if (_Grilles.SelectedIndex < 0 || choix.Any(c => c.SelectedIndex < 0))
            {
                // Highlights the grid list if it is empty, or else the first row with no size,
                // with the mandatory-input error, and saves nothing.
                new VCtrlHotSpot(_Grilles.SelectedIndex < 0 ? (Control)_Grilles : choix.First(c => c.SelectedIndex < 0), UErr._Saisie_Obligatoire);
                return;
            }
            Dictionary<long, long> tailles = new Dictionary<long, long>();
            for (int i = 0; i < _Anciennes.Count; i++)
                tailles[long.Parse(_Anciennes[i][0])] = long.Parse(_Nouvelles[choix[i].SelectedIndex][0]);
            _MetierModele.ChangeGrilleTaille(long.Parse(_GrillesListe[_Grilles.SelectedIndex][0]), tailles);
            Close();
        }
    }
}
