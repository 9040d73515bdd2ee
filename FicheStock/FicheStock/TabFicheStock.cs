/*
 * Stock sheet control. Picking a model filters the critmod browse. Once the list is rebuilt, its
 * first criterion is selected and EvEventInfo carries the model label. Any change of criterion,
 * store, follow-up mode or tab calls Notifier, which tells each TabForm about the new context and
 * refills the articles for the labels tab. Closing the host form closes every TabForm, including
 * any that float.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using AvForm.FormFlottante;
using AvTextBox;
using LienSGBDM;
using norteRo.Metier.Mouvement;
using RepGestionBase;

namespace FicheStock
{
    /// <summary>
    /// La fiche stock : un modèle et ses critères, le magasin (ou tous) et le mode de suivi ;
    /// ses onglets (Détail) suivent le critère choisi et ces choix. Un double-clic sur un onglet
    /// le fait flotter dans sa fenêtre.
    /// </summary>
    public class TabFicheStock : UserControl
    {
        /// <summary>
        /// Carries the displayed model's label with EvEventInfo.
        /// </summary>
        public class EventInfo : EventArgs
        {
            /// <summary>
            /// Le libellé du modèle
            /// </summary>
            public string InfoCurrentModele { get; }

            public EventInfo(string InfoCurrentModele)
            {
                this.InfoCurrentModele = InfoCurrentModele;
            }
        }

        private readonly ComboBox _Modeles = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Left, Width = 260 };
        /// <summary>
        /// no_modele of each _Modeles item, at the same index.
        /// </summary>
        private readonly List<long> _NoModeles = new List<long>();
        private readonly TabControl _Onglets = new TabControl { Dock = DockStyle.Fill, Name = "onglets" };
        /// <summary>
        /// Only TabForm tabs go here. The labels tab is not in this list, so Notifier never calls
        /// it.
        /// </summary>
        private readonly List<TabForm> _TabForms = new List<TabForm>();
        private readonly Etiquette.EditEtiquette _Etiquettes = new Etiquette.EditEtiquette();
        private readonly ComboBox _Articles = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top, Name = "articles" };
        /// <summary>
        /// no_article of each _Articles item, at the same index.
        /// </summary>
        private readonly List<long> _NoArticles = new List<long>();

        /// <summary>
        /// Levé quand la fiche montre un autre modèle
        /// </summary>
        public event EventHandler<EventInfo> EvEventInfo;

        public AvMagasin CurrentMagasin { get; } = new AvMagasin { Dock = DockStyle.Left, Width = 330 };

        /// <summary>
        /// Le mode de suivi (MetierModele.ModeleSuivi)
        /// </summary>
        public ComboBox vModeleSuivie { get; } = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Left };

        /// <summary>
        /// Les critères du modèle
        /// </summary>
        public Browse.Browse BrowseCritmod { get; } = new Browse.Browse { Dock = DockStyle.Top, Height = 110, ActiveLecture = false, SqlAddTable = "critmod AS c", SqlChampDeReference = "c.no_critmod" };

        public TabFicheStock()
        {
            BrowseCritmod.Columns.AddRange(new[] { new Browse.BrowseColumnHeader { Text = "Critère", ChampSQL = "c.libelle", Width = 300 } });
            vModeleSuivie.Items.AddRange(new object[] { MetierModele.ModeleSuivi.Magasin, MetierModele.ModeleSuivi.Saison, MetierModele.ModeleSuivi.Collection });
            vModeleSuivie.SelectedIndex = 0;
            // Starts on the current user's store.
            CurrentMagasin.Choix = Parametre.CurrentUser.Params.No_Magasin;
            Panel choix = new Panel { Dock = DockStyle.Top, Height = 24 };
            choix.Controls.AddRange(new Control[] { vModeleSuivie, CurrentMagasin, _Modeles });
            // In WinForms the control added last docks first, so the choice bar sits at the top,
            // the criteria browse goes below it, and the tabs fill the rest.
            Controls.AddRange(new Control[] { _Onglets, BrowseCritmod, choix });
            AjouterOnglet(new Detail());
            TabPage etiquettes = new TabPage("Étiquettes");
            _Etiquettes.Dock = DockStyle.Fill;
            etiquettes.Controls.AddRange(new Control[] { _Etiquettes, _Articles });
            _Onglets.TabPages.Add(etiquettes);
            // Loads the labels of the chosen article, passing its number as invariant-culture
            // text.
            _Articles.SelectedIndexChanged += (sender, e) => _Etiquettes.ChangeToModele(_NoArticles[_Articles.SelectedIndex].ToString(CultureInfo.InvariantCulture));

            _Modeles.SelectedIndexChanged += (sender, e) =>
            {
                // Filters the criteria on the chosen model's number, and GeneListe then rebuilds
                // the list.
                BrowseCritmod.SqlAddWhere = "c.no_modele = " + _NoModeles[_Modeles.SelectedIndex];
                BrowseCritmod.GeneListe();
            };
            BrowseCritmod.ApresConstructionListe += (sender, e) =>
            {
                // After each rebuild the first criterion is selected and listeners receive the
                // model label.
                BrowseCritmod.Selected = 0;
                EvEventInfo?.Invoke(this, new EventInfo(_Modeles.Text));
            };
            BrowseCritmod.SelectedIndexChanged += (sender, e) => Notifier();
            CurrentMagasin.DataChanged += (sender, e) => Notifier();
            vModeleSuivie.SelectedIndexChanged += (sender, e) => Notifier();
            _Onglets.SelectedIndexChanged += (sender, e) => Notifier();
            // Floats the TabForm on the selected tab. The labels tab holds none, so
            // double-clicking it does nothing.
            _Onglets.MouseDoubleClick += (sender, e) => _Onglets.SelectedTab.Controls.OfType<TabForm>().FirstOrDefault()?.Flotter();
        }

        /// <summary>
        /// Les critères choisis (no_critmod)
        /// </summary>
        public string[] GetNoCritmods()
        {
            // Returns the reference field (c.no_critmod) of each multi-selected row as
            // invariant-culture text.
            return BrowseCritmod.GetMultiSelect().Select(i => Convert.ToString(BrowseCritmod.GetChampDeReference(i), CultureInfo.InvariantCulture)).ToArray();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Closing the host form closes each TabForm, including any floating in its own window.
            FindForm().FormClosed += (sender, fermeture) => _TabForms.ForEach(onglet => onglet.Fermer());
            _Etiquettes.Init(FindForm());
            // Models are ordered by label and then by number, and a null label is shown as empty
            // text.
            new ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion).SQLReader("SELECT no_modele, libelle FROM modele ORDER BY libelle, no_modele", r =>
            {
                _NoModeles.Add(r.DataReader.GetInt64(0));
                _Modeles.Items.Add(r.DataReader.IsDBNull(1) ? "" : r.DataReader.GetString(1));
            });
            // Selecting the first model raises SelectedIndexChanged, which loads its criteria.
            if (_Modeles.Items.Count > 0)
                _Modeles.SelectedIndex = 0;
        }

        private void AjouterOnglet(TabForm Onglet)
        {
            TabPage page = new TabPage(Onglet.Titre);
            Onglet.Dock = DockStyle.Fill;
            page.Controls.Add(Onglet);
            _Onglets.TabPages.Add(page);
            _TabForms.Add(Onglet);
            // Applies the user's comfort settings to the new tab.
            Onglet.UpdateIU(Parametre.CurrentUser.ConfortParams);
        }

        /// <summary>
        /// Dit aux onglets que le contexte a changé ; un onglet est visible s'il est la page courante ou s'il flotte
        /// </summary>
        private void Notifier()
        {
            // With no criterion selected, the tabs are not told and the article list is not
            // refreshed.
            if (BrowseCritmod.Selected < 0)
                return;
            foreach (TabForm onglet in _TabForms)
                onglet.ContextControlChanged(this, !(onglet.Parent is TabPage page) || page == _Onglets.SelectedTab);
            ListerArticles();
        }

        /// <summary>
        /// Les articles (tailles) du critère choisi, dans le magasin choisi (ou tous), pour l'onglet Étiquettes
        /// </summary>
        private void ListerArticles()
        {
            // Clears both parallel lists together so that their indexes stay aligned.
            _Articles.Items.Clear();
            _NoArticles.Clear();
            new ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion).SQLReader(string.Format(
                "SELECT a.no_article, coalesce(lt.libelle, '') || ' - ' || a.no_magasin FROM article AS a LEFT JOIN libtaille AS lt USING (no_libtaille) WHERE a.no_critmod = {0}{1} ORDER BY lt.ordre, a.no_magasin",
                GetNoCritmods()[0], CurrentMagasin.Checked ? "" : " AND a.no_magasin = '" + CurrentMagasin.Choix.Replace("'", "''") + "'"), r =>
                {
                    _NoArticles.Add(r.DataReader.GetInt64(0));
                    _Articles.Items.Add(r.DataReader.GetString(1));
                });
        }
    }
}
