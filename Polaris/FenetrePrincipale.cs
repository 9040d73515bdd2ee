using System;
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
            ecrans.DropDownItems.Add("Modification massive des modèles", null, (sender, e) => new FicheStock.Masse.ModificationMassif().Show(this));
            ecrans.DropDownItems.Add("Modèle", null, (sender, e) => new FicheStock.Modele.FicheModele().Show(this));
            menu.Items.Add(ecrans);
            MainMenuStrip = menu;
            Controls.Add(menu);
            Text = string.Format("Polaris - magasin {0} - utilisateur {1}", NoMagasin, CodeUtilisateur);
            ClientSize = new System.Drawing.Size(800, 500);
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
