/*
 * Pairs a purchase-currency checkbox with a currency list that is filled from the monnaies table
 * when the handle is first created. _Codes runs parallel to the list items. Choix keeps the chosen
 * code even before the list is filled, and EvChangement fires when the box toggles or the chosen
 * code changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LienSGBDM;
using RepGestionBase;

namespace FicheStock
{
    /// <summary>
    /// Les prix en monnaie d'achat : la case les demande, la liste choisit la monnaie (table monnaies)
    /// </summary>
    public class MonnaiesAchat : Control
    {
        private readonly CheckBox _Case = new CheckBox { Text = "Prix en monnaie d'achat", Dock = DockStyle.Left, Width = 170 };
        private readonly ComboBox _Liste = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        /// <summary>
        /// no_monnaies of each list item, at the same index.
        /// </summary>
        private readonly List<string> _Codes = new List<string>();
        private string _Choix = "";

        /// <summary>
        /// Levé quand la case ou la monnaie change
        /// </summary>
        public event EventHandler EvChangement;

        public bool Check
        {
            get { return _Case.Checked; }
            set { _Case.Checked = value; }
        }

        /// <summary>
        /// La monnaie choisie (no_monnaies)
        /// </summary>
        public string Choix
        {
            get { return _Choix; }
            set
            {
                // Before the list is filled, IndexOf returns -1 and nothing is selected, but
                // Changer still stores the code so that loading can select it later.
                _Liste.SelectedIndex = _Codes.IndexOf(value);
                Changer(value);
            }
        }

        public MonnaiesAchat()
        {
            Controls.Add(_Liste);
            Controls.Add(_Case);
            _Case.CheckedChanged += (sender, e) => EvChangement?.Invoke(this, e);
            // If the selection is cleared (index -1), the current choice is kept.
            _Liste.SelectedIndexChanged += (sender, e) => Changer(_Liste.SelectedIndex < 0 ? _Choix : _Codes[_Liste.SelectedIndex]);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The handle can be created again, and this guard keeps the currencies from being
            // loaded twice.
            if (_Codes.Count > 0)
                return;
            new ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion).SQLReader("SELECT no_monnaies, symbole FROM monnaies ORDER BY no_monnaies", r =>
            {
                _Codes.Add(r.DataReader.GetString(0));
                _Liste.Items.Add(r.DataReader.GetString(0) + " (" + r.DataReader.GetString(1) + ")");
            });
            // An empty table selects nothing. A stored code that is not found falls back to the
            // first currency, and the resulting SelectedIndexChanged calls Changer, so the choice
            // becomes that code and EvChangement fires.
            _Liste.SelectedIndex = _Codes.Count == 0 ? -1 : Math.Max(0, _Codes.IndexOf(_Choix));
        }

        private void Changer(string Choix)
        {
            // Setting the same code again raises no event.
            if (Choix == _Choix)
                return;
            _Choix = Choix;
            EvChangement?.Invoke(this, EventArgs.Empty);
        }
    }
}
