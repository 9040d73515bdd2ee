using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AvForm;
using LienSGBDM;
using logger;
using RepCommon.Constantes;
using RepGestionBase;
using RepGestionBase.Replication;

namespace AvTextBox
{
    /// <summary>
    /// Un champ de recherche sur une table de référence (TableToUse) : on y tape le libellé
    /// ou le numéro d'une ligne, ou on la choisit dans la liste (bouton « ... »). Choix est le
    /// numéro (no_&lt;table&gt;) de la ligne trouvée.
    /// </summary>
    public class AvRechFile : UserControl
    {
        /// <summary>
        /// La table cherchée : RC_CATEGORIEn, RC_NIVEAUn et TypeNiveaun sont les lignes de
        /// type n des tables categorie et niveau
        /// </summary>
        public enum table
        {
            MC_COLLECTION_MODELE,
            RC_SOUS_FAMILLE,
            RC_MARQUE,
            RC_SAISON,
            RC_ETIQUETTE,
            RC_GRILLE_TAILLE,
            RC_CATEGORIE1,
            RC_CATEGORIE2,
            RC_CATEGORIE3,
            RC_CATEGORIE4,
            RC_NIVEAU1,
            RC_NIVEAU2,
            RC_NIVEAU3,
            RC_NIVEAU4,
            MC_GROUPE_TAXE,
            RC_PAYS,
            TypeNiveau1,
            TypeNiveau2,
            TypeNiveau3,
            TypeNiveau4,
            TypeCollection,
            Saison
        }

        private readonly TextBox _Texte = new TextBox { Dock = DockStyle.Fill, Name = "texte" };
        private readonly Button _Liste = new Button { Text = "...", Dock = DockStyle.Right, Width = 24, Name = "liste" };
        private string _Choix;
        private string _Condition = "";
        private VCtrlHotSpot _Bulle;

        public table TableToUse { get; set; }
        public Size FormSize { get; set; }
        public string IgnoreRef { get; set; }

        /// <summary>
        /// Un libellé inconnu crée une ligne de la table (qui a une séquence)
        /// </summary>
        public bool ModeCreation { get; set; }

        public int MaxLength
        {
            get { return _Texte.MaxLength; }
            set { _Texte.MaxLength = value; }
        }

        public AvRechFile()
        {
            Size = new Size(152, 23);
            Controls.Add(_Texte);
            Controls.Add(_Liste);
            _Texte.TextChanged += (sender, e) => _Choix = null;
            _Liste.Click += (sender, e) => Choisir();
        }

        public override string Text
        {
            get { return _Texte.Text; }
            set { _Texte.Text = value; }
        }

        /// <summary>
        /// Le numéro de la ligne choisie, vide sans ligne
        /// </summary>
        public string Choix
        {
            get
            {
                CheckMustExist();
                return _Choix ?? "";
            }
            set
            {
                _Texte.Text = string.IsNullOrEmpty(value) ? "" : Lignes("no_{0}::text = '" + value.Replace("'", "''") + "'").Select(l => l[1]).DefaultIfEmpty(value).First();
                _Choix = string.IsNullOrEmpty(value) ? null : value;
            }
        }

        /// <summary>
        /// Une condition SQL de plus sur les lignes proposées (« AND ... »)
        /// </summary>
        public void SetSQLAddCondition(string Condition)
        {
            _Condition = Condition;
        }

        /// <summary>
        /// Choisit la ligne de ce numéro (aucune pour null)
        /// </summary>
        public long? NextGenChoix
        {
            set
            {
                _Texte.Text = value == null ? "" : Lignes("no_{0} = " + value).Select(l => l[1]).DefaultIfEmpty(value.ToString()).First();
                _Choix = value?.ToString();
            }
        }

        /// <summary>
        /// Vrai si le texte désigne une ligne de la table (en ModeCreation, la crée s'il n'est pas
        /// vide) ; sinon, avec AfficheErreur, une bulle le dit sous le champ
        /// </summary>
        public bool CheckMustExist(bool AfficheErreur = false)
        {
            _Bulle?.Close();
            _Bulle = null;
            string texte = _Texte.Text.Trim().Replace("'", "''");
            string[] ligne = _Choix != null || texte == "" ? null
                : Lignes(string.Format("(no_{{0}}::text = '{0}' OR lower(libelle) = lower('{0}'))", texte)).OrderBy(l => l[0] != _Texte.Text.Trim()).FirstOrDefault();
            if (ligne != null)
            {
                _Texte.Text = ligne[1];
                _Choix = ligne[0];
            }
            if (_Choix == null && ModeCreation && texte != "")
                _Choix = Creer(_Texte.Text.Trim());
            if (_Choix == null && AfficheErreur)
                _Bulle = new VCtrlHotSpot(this, UErr._Valeur_Inconnue);
            return _Choix != null;
        }

        /// <summary>
        /// Les lignes { numéro, libellé } de la table que garde la condition ({0} : le nom de la table)
        /// </summary>
        private List<string[]> Lignes(string Condition)
        {
            string source = Source(out string type);
            List<string[]> lignes = new List<string[]>();
            new ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion).SQLReader(string.Format("SELECT no_{0}::text, coalesce(libelle, '') FROM {0} WHERE {1}{2} {3} ORDER BY 2",
                source, string.Format(Condition, source), type == null ? "" : " AND type = " + type, _Condition), r => lignes.Add(new[] { r.DataReader.GetString(0), r.DataReader.GetString(1) }));
            return lignes;
        }

        /// <summary>
        /// La table de TableToUse, et le type de ses lignes (null sans type)
        /// </summary>
        private string Source(out string Type)
        {
            string nom = TableToUse.ToString();
            Type = char.IsDigit(nom[nom.Length - 1]) ? nom.Substring(nom.Length - 1) : null;
            switch (TableToUse)
            {
                case table.MC_COLLECTION_MODELE:
                case table.TypeCollection:
                    return "collection";
                case table.Saison:
                    return "saison";
                case table.TypeNiveau1:
                case table.TypeNiveau2:
                case table.TypeNiveau3:
                case table.TypeNiveau4:
                    return "niveau";
                default:
                    return nom.Substring(3).TrimEnd('1', '2', '3', '4').ToLowerInvariant();
            }
        }

        /// <summary>
        /// Crée, par le réplicateur, la ligne de ce libellé ; rend son numéro
        /// </summary>
        private string Creer(string Libelle)
        {
            string source = Source(out string type);
            ContexteMetier contexte = new ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion);
            string no = contexte.SqlList<long>(string.Format("SELECT nextval(pg_get_serial_sequence('{0}', 'no_{0}'))", source))[0].ToString();
            List<Field> champs = new List<Field> { new Field("no_" + source, no), new Field("libelle", Libelle) };
            if (type != null)
                champs.Add(new Field("type", type));
            contexte.Envoyer(new InstructionInsert(source, champs.ToArray()), RepPriorities.UTILISATEUR);
            return no;
        }

        /// <summary>
        /// Ouvre la liste des lignes de la table ; un double-clic en choisit une
        /// </summary>
        private void Choisir()
        {
            List<string[]> lignes = Lignes("true");
            ListBox liste = new ListBox { Dock = DockStyle.Fill, Name = "lignes" };
            liste.Items.AddRange(lignes.Select(l => string.Format("{0} ({1})", l[1], l[0])).ToArray());
            Form fenetre = new Form { Text = "Choisir", Name = "ChoixRechFile", StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false, ClientSize = FormSize.IsEmpty ? new Size(300, 400) : FormSize };
            fenetre.Controls.Add(liste);
            liste.DoubleClick += (sender, e) =>
            {
                if (liste.SelectedIndex < 0)
                    return;
                _Texte.Text = lignes[liste.SelectedIndex][1];
                _Choix = lignes[liste.SelectedIndex][0];
                fenetre.Close();
            };
            fenetre.Show(FindForm());
        }
    }
}
