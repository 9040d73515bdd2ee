using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using LienSGBDM;
using Listes;
using Npgsql;
using RepGestionBase;

namespace Browse
{
    /// <summary>
    /// Reçoit chaque ligne lue d'une grille de tailles : TmpTableColAdd donne la colonne de la taille
    /// d'ordre k + 1 (null si elle n'en a pas), items les lignes de la liste, Item la première
    /// </summary>
    public delegate void PTransformeGT(IDataReader Reader, int l, BrowseColumnHeader[] TmpTableColAdd, BListViewItemCollection items, BListViewItem Item);

    public partial class BrowseColumnHeader
    {
        public bool ColorFix { get; set; }
        public bool VideSiDouble { get; set; }
    }

    /// <summary>
    /// Grille de tailles (CreeGT) : après les colonnes déclarées, une colonne par taille que donne
    /// SELECT SqlChampGT FROM SqlTableGT WHERE SqlWhereGT ORDER BY SqlOrderGT ; la requête de la liste
    /// (regroupée par SqlManualGroupBy si ActiveGroupeBy) fait une ligne de référence, et procGT
    /// répartit chaque ligne lue dans les colonnes de tailles
    /// </summary>
    public partial class Browse
    {
        private int _NbColonnesDeclarees = -1;
        private int _LectureGT;
        private readonly object _VerrouGT = new object();

        public bool CreeGT { get; set; }
        public PTransformeGT procGT { get; set; }
        public bool ActiveGroupeBy { get; set; }
        public string SqlManualGroupBy { get; set; } = "";
        public string SqlTableGT { get; set; } = "";
        public string SqlWhereGT { get; set; } = "";
        public string SqlChampGT { get; set; } = "";
        public string SqlOrderGT { get; set; } = "";
        public string SqlNoGT { get; set; } = "";
        public string SqlDispoGT { get; set; } = "";
        public string SqlADispoGT { get; set; } = "";

        /// <summary>
        /// Levé avant l'ajout de chaque colonne de taille
        /// </summary>
        public event PEventAddColonneTaille AvantAddColonneTaille;

        /// <summary>
        /// Lit les tailles en tâche de fond, en fait les colonnes sur le fil de l'interface, puis lit
        /// la grille en tâche de fond ; seule la dernière lecture demandée est affichée
        /// </summary>
        private void GeneListeGT()
        {
            // Each call takes a new number. A read whose number is no longer the latest is
            // dropped, so only the last request reaches the screen even when older reads finish
            // later.
            int lecture = ++_LectureGT;
            // ContinueWith also runs when the read fails, so Erreur reports it. BeginInvoke moves
            // the rest onto the interface thread, which owns Columns and Items.
            Task.Run(() => LireTailles()).ContinueWith(tailles => BeginInvoke((Action)(() =>
            {
                if (lecture != _LectureGT || Erreur(tailles))
                    return;
                BrowseColumnHeader[] colonnesTailles = AjouterTailles(tailles.Result);
                Task.Run(() => LireGT(colonnesTailles)).ContinueWith(lignes => BeginInvoke((Action)(() =>
                {
                    if (lecture != _LectureGT || Erreur(lignes))
                        return;
                    Items.Clear();
                    Items.AddRange(lignes.Result);
                    OnApresConstructionListe();
                    Redessiner();
                })));
            })));
        }

        /// <summary>
        /// Shows the first inner exception of a failed read. Returns true when the read failed.
        /// </summary>
        private bool Erreur(Task lecture)
        {
            if (lecture.Exception != null)
                MessageBox.Show(this, lecture.Exception.InnerException.Message, "Polaris", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return lecture.Exception != null;
        }

        /// <summary>
        /// Les tailles de la grille (libellé, ordre), au plus NombreMaxTaille
        /// </summary>
        private List<KeyValuePair<string, int>> LireTailles()
        {
            List<KeyValuePair<string, int>> tailles = new List<KeyValuePair<string, int>>();
            int max = Parametre.CurrentUser.Params.LocalComportement.NombreMaxTaille;
            // A blank SqlWhereGT leaves out the WHERE clause. Column 0 is the label and column 1
            // is the order, which must convert to an int.
            new ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion).SQLReader(string.Format("SELECT {0}, {1} FROM {2}{3} ORDER BY {1} LIMIT {4}", SqlChampGT, SqlOrderGT, SqlTableGT,
                SqlWhereGT.Trim() == "" ? "" : " WHERE " + SqlWhereGT, max), r => tailles.Add(new KeyValuePair<string, int>(Convert.ToString(r.DataReader.GetValue(0)), Convert.ToInt32(r.DataReader.GetValue(1)))));
            return tailles;
        }

        /// <summary>
        /// Remplace les colonnes de tailles ; rend pour chaque ordre k + 1 sa colonne
        /// </summary>
        private BrowseColumnHeader[] AjouterTailles(List<KeyValuePair<string, int>> Tailles)
        {
            // The first call records how many columns were declared. Later calls remove only the
            // size columns added after them.
            if (_NbColonnesDeclarees < 0)
                _NbColonnesDeclarees = Columns.Count;
            Columns.RemoveRange(_NbColonnesDeclarees, Columns.Count - _NbColonnesDeclarees);
            // The array's length is the highest order, so order k sits at k - 1. With orders 1, 2
            // and 4 the length is 4 and slot 2 stays null. An order of 0 or less throws. A
            // repeated order adds both columns, but the array keeps the last one.
            BrowseColumnHeader[] colonnesTailles = new BrowseColumnHeader[Tailles.Count == 0 ? 0 : Tailles.Max(t => t.Value)];
            foreach (KeyValuePair<string, int> taille in Tailles)
            {
                // Index is set to the column's future place, because Columns.Add does not set it.
                BrowseColumnHeader colonne = new BrowseColumnHeader { Text = taille.Key, Index = Columns.Count, ListView = this };
                AvantAddColonneTaille?.Invoke(this, new BrowseEventColonnneTaille(colonne));
                Columns.Add(colonne);
                colonnesTailles[taille.Value - 1] = colonne;
            }
            return colonnesTailles;
        }

        /// <summary>
        /// Lit la grille : la première ligne lue fait la ligne de référence, procGT reçoit chaque ligne lue
        /// </summary>
        private BListViewItemCollection LireGT(BrowseColumnHeader[] ColonnesTailles)
        {
            BListViewItemCollection lignes = new BListViewItemCollection();
            // Serialises reads that overlapping calls run in the background.
            lock (_VerrouGT)
                using (NpgsqlConnection connexion = new NpgsqlConnection(SGBDM.ListeConnexions.ChaineDeConnexion))
                {
                    connexion.Open();
                    using (NpgsqlCommand commande = new NpgsqlCommand(Requete(), connexion))
                    using (NpgsqlDataReader lecteur = commande.ExecuteReader())
                        for (int l = 0; lecteur.Read(); l++)
                        {
                            // Only the first row read fills the reference line, with one cell per
                            // query field. procGT still receives every row, the first included.
                            if (lignes.Count == 0)
                            {
                                BListViewItem ligne = new BListViewItem { data = new BListViewModule[lecteur.FieldCount] };
                                for (int i = 0; i < lecteur.FieldCount; i++)
                                    ligne.data[i].donnee = lecteur.IsDBNull(i) ? null : lecteur.GetValue(i);
                                lignes.Add(ligne);
                            }
                            procGT(lecteur, l, ColonnesTailles, lignes, lignes[0]);
                        }
                }
            return lignes;
        }
    }
}
