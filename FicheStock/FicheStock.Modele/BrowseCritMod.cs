/*
 * Shows a model's criteria as an editable grid whose cells are always rebuilt from the criterion
 * objects. colonne adds one column per property enabled in the user parameters and records each
 * property number in _Proprietes. Cellules uses those numbers to fill the columns from index 9
 * onward, in the same order, so it expects the nine fixed columns to come first. The extra last
 * cell of each row holds the criterion itself. GeneListeNonThread and AddLigne build rows through
 * Cellules, and ApresSaisie rebuilds an edited row from its criterion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Browse;
using LienSGBDM;
using Listes;
using norteRo.Metier.Mouvement;
using Parametre;
using RepGestionBase;
using TypePropriete = TemplateObjet.ParamsControl.LocalComportement.TypePropriete;

namespace FicheStock.Modele
{
    /// <summary>
    /// La liste modifiable des critères d'un modèle (Liste) : libellé, niveaux 1 à 4, collection,
    /// saison, prix différents, zonage, puis une colonne par propriété employée. Chaque ligne
    /// garde son critère en référence et se redessine depuis lui après une saisie.
    /// </summary>
    internal class BrowseCritMod : Browse.Browse
    {
        /// <summary>
        /// Property numbers in column order: entry i maps to grid column 9 + i.
        /// </summary>
        private readonly List<byte> _Proprietes = new List<byte>();

        public List<MetierModele.CritMod> Liste { get; set; } = new List<MetierModele.CritMod>();
        public int NBColonne { get; set; }
        public bool SaisieBox { get; set; }

        /// <summary>
        /// Ajoute une colonne par propriété de critère employée (ParamsCritUsePropriete), avec
        /// l'éditeur de son type (ParamsCritTypePropriete) ; un menu propose les valeurs déjà données
        /// </summary>
        public void colonne()
        {
            // Checks properties 1 to 40. A value of -1 for ParamsCritUsePropriete followed by the
            // number leaves that property out.
            for (byte no = 1; no <= 40; no++)
            {
                if (CurrentUser.Params.GetInt32("ParamsCritUsePropriete" + no) == -1)
                    continue;
                BColumnHeader col = new BColumnHeader { Text = "Propriété " + no, ColonneEdit = true };
                TypePropriete type = (TypePropriete)CurrentUser.Params.GetInt32("ParamsCritTypePropriete" + no);
                switch (type)
                {
                    case TypePropriete.PINumerique:
                    case TypePropriete.PINumeriqueInt:
                        // Two decimals for PINumerique, none for PINumeriqueInt.
                        Editeur(col, new AvRControlNumerique(type == TypePropriete.PINumerique ? 2 : 0));
                        break;
                    case TypePropriete.PIDate:
                        Editeur(col, new AvRControlDate());
                        break;
                    case TypePropriete.PITexte:
                        Editeur(col, new ControlSaisie());
                        break;
                    case TypePropriete.PIMenuContext:
                        AvRComboBox menu = new AvRComboBox();
                        // The menu offers the distinct, non-empty values already stored in that
                        // property's critmod column, sorted. They are loaded once, when the column
                        // is built.
                        menu.ComboBox.Items.AddRange(new ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion)
                            .SqlList<string>(string.Format("SELECT DISTINCT propriete{0} FROM critmod WHERE propriete{0} <> '' ORDER BY 1", no)).ToArray());
                        Editeur(col, menu);
                        break;
                    case TypePropriete.PICheck:
                        // Checkbox columns get no editor. Cellules checks the cell when the stored
                        // value is the string 1.
                        col.CheckBox = true;
                        col.ColonneEdit = false;
                        break;
                }
                // Recorded for every enabled property. A type that matches no case still gets an
                // editable column, but no TypeSaisie is set for it here.
                _Proprietes.Add(no);
                Columns.AddRange(new[] { col });
            }
        }

        private void Editeur(BColumnHeader Colonne, ControlSaisie Saisie)
        {
            // The editor's index in ControlSaisies becomes the column's TypeSaisie, so editors
            // must only ever be appended: the first one added gets 0.
            ControlSaisies.Add(Saisie);
            Colonne.TypeSaisie = ControlSaisies.Count - 1;
        }

        /// <summary>
        /// Le libellé d'une valeur { numéro, libellé }
        /// </summary>
        public string FormatColumns(object Donnee)
        {
            // For a pair { number, label }, returns the label as text. A single value or a
            // non-array gives an empty string.
            return Donnee is object[] valeurs && valeurs.Length > 1 ? Convert.ToString(valeurs[1]) : "";
        }

        private BListViewModule[] Cellules(MetierModele.CritMod CritMod)
        {
            // One cell per column plus one extra last cell, which carries the criterion object
            // itself.
            BListViewModule[] data = new BListViewModule[Columns.Count + 1];
            string[] niveaux = { CritMod.Niveau1, CritMod.Niveau2, CritMod.Niveau3, CritMod.Niveau4 };
            data[0].donnee = CritMod.Libelle;
            // Columns 1 to 4 hold { number, label } pairs for the four levels, read from
            // no_niveau1 to no_niveau4.
            for (int n = 1; n <= 4; n++)
                data[n].donnee = new[] { CritMod["no_niveau" + n], niveaux[n - 1] };
            data[5].donnee = new[] { CritMod["no_collection"], CritMod.CollectionLib };
            data[6].donnee = new[] { CritMod["no_saison"], CritMod.SaisonLib };
            // Checked only when prixdif holds the boolean true; any other value, null included,
            // leaves the cell unchecked.
            data[7].Check = true.Equals(CritMod["prixdif"]) ? CheckState.Checked : CheckState.Unchecked;
            data[8].donnee = CritMod["zonage"];
            for (int i = 0; i < _Proprietes.Count; i++)
            {
                data[9 + i].donnee = CritMod["propriete" + _Proprietes[i]];
                // Every property cell gets a check state, and only the string 1 checks it.
                data[9 + i].Check = "1".Equals(data[9 + i].donnee) ? CheckState.Checked : CheckState.Unchecked;
            }
            data[Columns.Count].donnee = CritMod;
            return data;
        }

        /// <summary>
        /// Affiche une ligne par critère de Liste ; Selected, s'il est donné, redevient la ligne courante
        /// </summary>
        public void GeneListeNonThread(int Selected = -1)
        {
            // Replaces all rows at once, then runs the post-build hook. Selected is restored only
            // when it is 0 or more.
            Remplacer(Liste.Select(c => new BListViewItem { data = Cellules(c) }).ToList());
            OnApresConstructionListe();
            if (Selected >= 0)
                this.Selected = Selected;
        }

        /// <summary>
        /// Ajoute la ligne d'un critère
        /// </summary>
        public BListViewItem AddLigne(object CritMod)
        {
            BListViewItem item = new BListViewItem { data = Cellules((MetierModele.CritMod)CritMod) };
            // Rebuilds the whole row list with the new row at the end, through the same Remplacer
            // call as a full rebuild.
            Remplacer(Items.Concat(new[] { item }).ToList());
            return item;
        }

        protected override void ApresSaisie(int Ligne, int Colonne, object Valeur)
        {
            // After a cell edit, the row is rebuilt from the criterion it references, so labels
            // and checks come from the object and not from the typed value. The grid is then
            // redrawn.
            Items[Ligne].data = Cellules((MetierModele.CritMod)GetChampDeReference(Ligne));
            Redessiner();
        }
    }
}
