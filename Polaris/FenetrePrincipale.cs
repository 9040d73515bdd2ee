/*
 * Builds the main window, whose menu opens the work screens. Each screen item creates a new window
 * owned by this one, so clicking an item again opens another copy. The title shows the store
 * number and the user code, and closing this window closes every window it owns.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using AvForm;
using ElneVel.PreparationImpression;

namespace Polaris
{
    /// <summary>
    /// Fenêtre principale : son menu ouvre les écrans de Polaris
    /// </summary>
    public class FenetrePrincipale : VForm
    {
        public FenetrePrincipale(string CodeUtilisateur, string NoMagasin)
        {
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem fichier = new ToolStripMenuItem("Fichier");
            fichier.DropDownItems.Add("Quitter", null, (sender, e) => Close());
            menu.Items.Add(fichier);
            ToolStripMenuItem ecrans = new ToolStripMenuItem("Écrans");
            ecrans.DropDownItems.Add("Préparations d'impression", null, (sender, e) => new PrepasImpression().Show(this));
            ecrans.DropDownItems.Add("Fiche stock", null, (sender, e) =>
            {
                // Fiche stock has no window of its own, so its TabFicheStock control is docked to
                // fill a plain 1000×640 VForm.
                VForm fiche = new VForm { Text = "Fiche stock", ClientSize = new System.Drawing.Size(1000, 640) };
                fiche.Controls.Add(new FicheStock.TabFicheStock { Dock = DockStyle.Fill });
                fiche.Show(this);
            });
            ecrans.DropDownItems.Add("Mouvements de stock", null, (sender, e) => new ElneVel.LocalControls.ListeMouvements().Show(this));
            ecrans.DropDownItems.Add("Modification massive des modèles", null, (sender, e) => new FicheStock.Masse.ModificationMassif().Show(this));
            ecrans.DropDownItems.Add("Modèle", null, (sender, e) => new FicheStock.Modele.FicheModele().Show(this));
            menu.Items.Add(ecrans);
            // MainMenuStrip marks this strip as the form's main menu, and Controls.Add is still
            // needed so that it is displayed.
            MainMenuStrip = menu;
            Controls.Add(menu);
            Text = string.Format("Polaris - magasin {0} - utilisateur {1}", NoMagasin, CodeUtilisateur);
            ClientSize = new System.Drawing.Size(800, 500);
            StartPosition = FormStartPosition.CenterScreen;
            // Les écrans ouverts se ferment avec la fenêtre principale (Mono ne le fait pas de lui-même)
            FormClosing += (sender, e) => OwnedForms.ToList().ForEach(ecran => ecran.Close());
        }
    }
}
