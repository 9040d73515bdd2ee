/*
 * Lets the user pick a store from the magasin table or tick "all stores", and raises DataChanged
 * when either choice changes. The store codes are loaded only once, when the control's handle is
 * first created. _Codes lists them in the same order as the combo box items. _Choix holds the
 * chosen code on its own, so Choix can be set before the list is loaded and is applied once it is.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LienSGBDM;
using RepGestionBase;

namespace AvTextBox
{
    /// <summary>
    /// Le choix d'un magasin (table magasin), ou de tous les magasins
    /// </summary>
    public class AvMagasin : Control
    {
        private readonly ComboBox _Liste = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        private readonly CheckBox _Tous = new CheckBox { Text = "Tous les magasins", Dock = DockStyle.Right, Width = 130 };
        /// <summary>
        /// Index i of _Codes is the code of combo item i. The SelectedIndexChanged handler relies
        /// on this to turn a selected index into a code.
        /// </summary>
        private readonly List<string> _Codes = new List<string>();
        private string _Choix = "";
        private bool _Chargement;

        /// <summary>
        /// Levé quand le magasin choisi ou la case « Tous les magasins » change
        /// </summary>
        public event EventHandler DataChanged;

        /// <summary>
        /// Vrai pour tous les magasins
        /// </summary>
        public bool Checked
        {
            get { return _Tous.Checked; }
            set { _Tous.Checked = value; }
        }

        /// <summary>
        /// Le code (no_magasin) du magasin choisi
        /// </summary>
        public string Choix
        {
            get { return _Choix; }
            set
            {
                _Choix = value;
                // IndexOf gives -1 for an unknown code or an empty list, which clears the
                // selection. For a known code, the handler sees that the code equals _Choix and
                // returns, so setting Choix from code does not raise DataChanged.
                _Liste.SelectedIndex = _Codes.IndexOf(value);
            }
        }

        public AvMagasin()
        {
            Height = 21;
            Controls.Add(_Liste);
            Controls.Add(_Tous);
            _Tous.CheckedChanged += (sender, e) =>
            {
                // Ticking "all stores" disables the list but keeps _Choix.
                _Liste.Enabled = !_Tous.Checked;
                DataChanged?.Invoke(this, e);
            };
            _Liste.SelectedIndexChanged += (sender, e) =>
            {
                // No event is raised during loading, when nothing is selected, or when the
                // selection still matches the stored choice.
                if (_Chargement || _Liste.SelectedIndex < 0 || _Codes[_Liste.SelectedIndex] == _Choix)
                    return;
                _Choix = _Codes[_Liste.SelectedIndex];
                DataChanged?.Invoke(this, e);
            };
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Once the codes are loaded, a recreated handle does not query the table again or add
            // duplicate items.
            if (_Codes.Count > 0)
                return;
            _Chargement = true;
            new ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion).SQLReader("SELECT no_magasin, libelle FROM magasin ORDER BY no_magasin", r =>
            {
                _Codes.Add(r.DataReader.GetString(0));
                // Each item reads "code - label", and a null label gives "code - ".
                _Liste.Items.Add(r.DataReader.GetString(0) + " - " + (r.DataReader.IsDBNull(1) ? "" : r.DataReader.GetString(1)));
            });
            // This restores a Choix that was set before the list existed, and _Chargement keeps
            // this change silent.
            _Liste.SelectedIndex = _Codes.IndexOf(_Choix);
            _Chargement = false;
        }
    }
}
