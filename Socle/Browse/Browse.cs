using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using LienSGBDM;
using Listes;
using Npgsql;

namespace Browse
{
    /// <summary>
    /// Une colonne de liste lue en base : ChampSQL est son expression dans le SELECT
    /// </summary>
    public partial class BrowseColumnHeader : BColumnHeader
    {
        public string ChampSQL { get; set; } = "";
        public bool AutoGt { get; set; }
    }

    public enum FormatHeaderType
    {
        /// <summary>
        /// Un magasin : son code, pris dans la table magasin de l'alias donné
        /// </summary>
        Mag,
        /// <summary>
        /// La colonne garde le format de sa conception
        /// </summary>
        ExceptionFormatHeader,
        /// <summary>
        /// Prix de vente d'un article (alias de l'article, de la monnaie) : la colonne garde le format de sa conception
        /// </summary>
        FormatHeaderKarch,
        /// <summary>
        /// Le libellé d'un critère
        /// </summary>
        CriteresLibelle,
        /// <summary>
        /// Un niveau 1 à 4 d'un critère : la colonne prend le libellé de ce niveau (réglages)
        /// </summary>
        CriteresTypeModeleNiv1,
        CriteresTypeModeleNiv2,
        CriteresTypeModeleNiv3,
        CriteresTypeModeleNiv4
    }

    public static class AutoFormat
    {
        /// <summary>
        /// Donne à la colonne l'expression et le format de son type, sur l'alias de table donné
        /// </summary>
        public static void ForceFormat(BColumnHeader col, FormatHeaderType pTypeFormatage, params string[] alias)
        {
            string prefixe = alias.Length > 0 && alias[0] != "" ? alias[0] + "." : "";
            void Champ(string Colonne)
            {
                if (col is BrowseColumnHeader colSQL)
                    colSQL.ChampSQL = prefixe + Colonne;
            }
            switch (pTypeFormatage)
            {
                case FormatHeaderType.Mag:
                    Champ("no_magasin");
                    col.FormatChamp = RepCommon.ColumnCasing.Code;
                    break;
                case FormatHeaderType.CriteresLibelle:
                    Champ("libelle");
                    col.FormatChamp = RepCommon.ColumnCasing.Normal;
                    break;
                case FormatHeaderType.CriteresTypeModeleNiv1:
                case FormatHeaderType.CriteresTypeModeleNiv2:
                case FormatHeaderType.CriteresTypeModeleNiv3:
                case FormatHeaderType.CriteresTypeModeleNiv4:
                    int niveau = pTypeFormatage - FormatHeaderType.CriteresLibelle;
                    TemplateObjet.ParamsControl.LocalComportement comportement = Parametre.CurrentUser.Params.LocalComportement;
                    Champ("no_niveau" + niveau);
                    col.Text = RepCommon.FormatString.Style(new[] { comportement.Niveau1, comportement.Niveau2, comportement.Niveau3, comportement.Niveau4 }[niveau - 1]);
                    col.FormatChamp = RepCommon.ColumnCasing.Recherche;
                    break;
            }
        }
    }

    /// <summary>
    /// Une liste remplie par une requête :
    /// SELECT &lt;ChampSQL des colonnes&gt;, &lt;SqlChampDeReference&gt;, &lt;SqlAddColSelect&gt; FROM &lt;SqlAddTable&gt;
    /// WHERE &lt;SqlAddWhere&gt;, dans l'ordre de la première colonne.
    /// Chaque ligne garde ses valeurs brutes ; celles d'une colonne mise en forme par procStyle
    /// sont rangées dans un object[] dont [0] est la valeur brute.
    /// </summary>
    public partial class Browse : BListView
    {
        public string SqlAddTable { get; set; } = "";
        public string SqlAddWhere { get; set; } = "";
        public string SqlChampDeReference { get; set; } = "";
        public string SqlAddColSelect { get; set; } = "";
        public string SQLLien { get; set; }

        /// <summary>
        /// Faux pour une liste remplie par le code : elle ne lit rien à son affichage
        /// </summary>
        public bool ActiveLecture { get; set; } = true;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (ActiveLecture && SqlAddTable != "")
                GeneListe();
        }

        public string Requete()
        {
            IEnumerable<string> champs = Columns.Select(c => (c as BrowseColumnHeader)?.ChampSQL is string champ && champ != "" ? champ : "NULL")
                .Concat(new[] { SqlChampDeReference == "" ? "NULL" : SqlChampDeReference });
            if (SqlAddColSelect != "")
                champs = champs.Concat(new[] { SqlAddColSelect });
            return string.Format("SELECT {0} FROM {1}{2}{3} ORDER BY 1", string.Join(", ", champs), SqlAddTable, SqlAddWhere.Trim() == "" ? "" : " WHERE " + SqlAddWhere,
                ActiveGroupeBy && SqlManualGroupBy != "" ? " GROUP BY " + SqlManualGroupBy : "");
        }

        /// <summary>
        /// Relit la liste en tâche de fond, puis l'affiche sur le fil de l'interface
        /// </summary>
        public void GeneListe()
        {
            if (CreeGT)
            {
                GeneListeGT();
                return;
            }
            Task.Run(() => Lire()).ContinueWith(lecture => BeginInvoke((Action)(() =>
            {
                if (lecture.Exception != null)
                    MessageBox.Show(this, lecture.Exception.InnerException.Message, "Polaris", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    Remplir(lecture.Result);
            })));
        }

        /// <summary>
        /// Relit et affiche la liste tout de suite
        /// </summary>
        public void GeneListeNonThread()
        {
            Remplir(Lire());
        }

        private List<BListViewItem> Lire()
        {
            List<BListViewItem> lignes = new List<BListViewItem>();
            using (NpgsqlConnection connexion = new NpgsqlConnection(SGBDM.ListeConnexions.ChaineDeConnexion))
            {
                connexion.Open();
                using (NpgsqlCommand commande = new NpgsqlCommand(Requete(), connexion))
                using (NpgsqlDataReader lecteur = commande.ExecuteReader())
                    while (lecteur.Read())
                    {
                        BListViewItem ligne = new BListViewItem { data = new BListViewModule[lecteur.FieldCount] };
                        for (int i = 0; i < lecteur.FieldCount; i++)
                        {
                            object valeur = lecteur.IsDBNull(i) ? null : lecteur.GetValue(i);
                            ligne.data[i].donnee = i < Columns.Count && Columns[i].procStyle != null ? new object[] { valeur } : valeur;
                        }
                        lignes.Add(ligne);
                    }
            }
            return lignes;
        }

        private void Remplir(List<BListViewItem> lignes)
        {
            Remplacer(lignes);
            OnApresConstructionListe();
        }
    }
}
