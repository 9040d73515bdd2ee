/*
 * Shows stock movements in a multi-select browse and opens a label toolbox for the selected ones.
 * The toolbox starts hidden and is docked on the right. The Étiquettes button reads the reference
 * number of each selected row and passes these numbers, as reception movements, to the toolbox's
 * Init with this form. It then makes the toolbox visible.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using norteRo.Metier.Mouvement;

namespace ElneVel.LocalControls
{
    /// <summary>
    /// La liste des mouvements de stock (réceptions fournisseur, entmvt) ; sa boîte à outils
    /// « Étiquettes » édite les étiquettes des mouvements choisis
    /// </summary>
    public class ListeMouvements : AvForm.VForm
    {
        /// <summary>
        /// Rows come from entmvt, are keyed on no_entmvt and are limited to flag_type values below
        /// 63.
        /// </summary>
        private readonly Browse.Browse _Mouvements = new Browse.Browse
        {
            Name = "mouvements", Dock = DockStyle.Fill, MultiSelect = true,
            SqlAddTable = "entmvt AS e", SqlChampDeReference = "e.no_entmvt", SqlAddWhere = "e.flag_type < 63"
        };
        private readonly EtiquettesEditControl _Etiquettes = new EtiquettesEditControl { Name = "etiquettes", Dock = DockStyle.Right, Visible = false };

        public ListeMouvements()
        {
            Text = "Mouvements de stock";
            ClientSize = new Size(900, 560);
            _Mouvements.Columns.AddRange(new Listes.BColumnHeader[]
            {
                new Browse.BrowseColumnHeader { Text = "N° mouvement", ChampSQL = "e.no_entmvt", Width = 90 },
                new Browse.BrowseColumnHeader { Text = "Libellé", ChampSQL = "e.libelle", Width = 200 },
                new Browse.BrowseColumnHeader { Text = "Date", ChampSQL = "e.date_ent", Width = 90, FormatChamp = RepCommon.ColumnCasing.Date },
                new Browse.BrowseColumnHeader { Text = "Magasin", ChampSQL = "e.no_magasin", Width = 70 }
            });
            Button etiquettes = new Button { Text = "Étiquettes", Name = "boutonetiquettes", Dock = DockStyle.Bottom };
            etiquettes.Click += (sender, e) =>
            {
                // Each selected row's reference value (no_entmvt) is turned into text; with no
                // selection, the array is empty.
                _Etiquettes.Init(MetierMvt.TypeRealMvt.ReceptionFournisseur, this,
                    _Mouvements.GetMultiSelect().Select(i => _Mouvements.GetChampDeReference(i).ToString()).ToArray());
                _Etiquettes.Visible = true;
            };
            IntegratedToolbox = _Etiquettes;
            Controls.AddRange(new Control[] { _Mouvements, _Etiquettes, etiquettes });
        }
    }
}
