using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using LienSGBDM;
using Listes;
using Npgsql;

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
        /// Relit la grille en tâche de fond ; seule la dernière lecture demandée est affichée
        /// </summary>
        private void GeneListeGT()
        {
            int lecture = ++_LectureGT;
            Task.Run(() => LireGT()).ContinueWith(t => BeginInvoke((Action)(() =>
            {
                if (t.Exception != null)
                    MessageBox.Show(this, t.Exception.InnerException.Message, "Polaris", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else if (lecture == _LectureGT)
                {
                    Items.Clear();
                    Items.AddRange(t.Result);
                    OnApresConstructionListe();
                    Redessiner();
                }
            })));
        }

        private BListViewItemCollection LireGT()
        {
            BListViewItemCollection lignes = new BListViewItemCollection();
            lock (_VerrouGT)
                using (NpgsqlConnection connexion = new NpgsqlConnection(SGBDM.ListeConnexions.ChaineDeConnexion))
                {
                    connexion.Open();
                    if (_NbColonnesDeclarees < 0)
                        _NbColonnesDeclarees = Columns.Count;
                    Columns.RemoveRange(_NbColonnesDeclarees, Columns.Count - _NbColonnesDeclarees);
                    List<KeyValuePair<int, BrowseColumnHeader>> tailles = new List<KeyValuePair<int, BrowseColumnHeader>>();
                    int max = Parametre.CurrentUser.Params.LocalComportement.NombreMaxTaille;
                    using (NpgsqlCommand commande = new NpgsqlCommand(string.Format("SELECT {0}, {1} FROM {2}{3} ORDER BY {1}", SqlChampGT, SqlOrderGT, SqlTableGT,
                        SqlWhereGT.Trim() == "" ? "" : " WHERE " + SqlWhereGT), connexion))
                    using (NpgsqlDataReader lecteur = commande.ExecuteReader())
                        while (tailles.Count < max && lecteur.Read())
                        {
                            BrowseColumnHeader colonne = new BrowseColumnHeader { Text = Convert.ToString(lecteur.GetValue(0)), Index = Columns.Count, ListView = this };
                            AvantAddColonneTaille?.Invoke(this, new BrowseEventColonnneTaille(colonne));
                            Columns.Add(colonne);
                            tailles.Add(new KeyValuePair<int, BrowseColumnHeader>(Convert.ToInt32(lecteur.GetValue(1)), colonne));
                        }
                    BrowseColumnHeader[] colonnesTailles = new BrowseColumnHeader[tailles.Count == 0 ? 0 : tailles.Max(t => t.Key)];
                    foreach (KeyValuePair<int, BrowseColumnHeader> taille in tailles)
                        colonnesTailles[taille.Key - 1] = taille.Value;

                    using (NpgsqlCommand commande = new NpgsqlCommand(Requete(), connexion))
                    using (NpgsqlDataReader lecteur = commande.ExecuteReader())
                        for (int l = 0; lecteur.Read(); l++)
                        {
                            if (lignes.Count == 0)
                            {
                                BListViewItem ligne = new BListViewItem { data = new BListViewModule[lecteur.FieldCount] };
                                for (int i = Columns.Count; i < lecteur.FieldCount; i++)
                                    ligne.data[i].donnee = lecteur.IsDBNull(i) ? null : lecteur.GetValue(i);
                                lignes.Add(ligne);
                            }
                            procGT(lecteur, l, colonnesTailles, lignes, lignes[0]);
                        }
                }
            return lignes;
        }
    }
}
