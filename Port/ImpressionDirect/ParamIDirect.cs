/*
 * Reads the workstation user's direct-printing settings into a new Options object, and offers a
 * dialog for choosing a label printer from the imprimante table. OptionIDirect reads
 * CurrentUser.Params again on every access, so callers always see the current values and nothing
 * is cached. The dialog loads every printer once, in its constructor. It keeps each printer's
 * label and XML side by side. Only when OK is pressed is the chosen printer's XML turned into
 * Port, so Libelle and Port stay null after a cancel.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LienSGBDM;
using Parametre;
using Port;

namespace ImpressionDirect
{
    /// <summary>
    /// Les réglages d'impression directe de l'utilisateur du poste
    /// </summary>
    public static class ParamIDirect
    {
        /// <summary>
        /// A plain snapshot of two settings, filled only by OptionIDirect.
        /// </summary>
        public class Options
        {
            /// <summary>
            /// Les étiquettes partent sur l'imprimante Eltron (réglage ParamsEltronBon)
            /// </summary>
            public bool EltronBon;

            /// <summary>
            /// Le port de l'imprimante Eltron (réglage ParamsPortEltron, XML de SerialiseurOption) ;
            /// sans réglage, un port de type Aucun
            /// </summary>
            public TOptionPort PortEltron;
        }

        /// <summary>
        /// Each read builds a new Options from the current user's parameters, so a changed setting
        /// shows up on the next access.
        /// </summary>
        public static Options OptionIDirect
        {
            get
            {
                // If LoadFromXML gives null for the stored string, the null-conditional falls
                // through to a newly built TOptionPort, so PortEltron is never null.
                return new Options
                {
                    EltronBon = CurrentUser.Params.GetBool("ParamsEltronBon"),
                    PortEltron = SerialiseurOption.LoadFromXML(CurrentUser.Params.GetString("ParamsPortEltron"))?.OptionPort ?? new TOptionPort()
                };
            }
        }
    }
}

namespace Parametrage.PortUI
{
    /// <summary>
    /// Le choix d'une imprimante d'étiquettes parmi celles du poste (table imprimante)
    /// </summary>
    public class SelectionImprimantes : AvForm.VForm
    {
        private readonly ListBox _Liste = new ListBox { Dock = DockStyle.Fill };
        /// <summary>
        /// The pairs are stored in the same order as the ListBox items, so a list index picks the
        /// matching paramsxml.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _Imprimantes = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Set only when OK is pressed with a row selected; it stays null after Annuler.
        /// </summary>
        public global::Port.TOptionPort Port { get; private set; }
        public string Libelle { get; private set; }

        public SelectionImprimantes()
        {
            Text = "Choix de l'imprimante";
            ClientSize = new Size(320, 240);
            StartPosition = FormStartPosition.CenterParent;
            // The query runs synchronously while the form is built, and rows arrive sorted by
            // libelle. The callback appends one pair per row.
            new RepGestionBase.ContexteMetier(SGBDM.ListeConnexions.ChaineDeConnexion).SQLReader("SELECT libelle, paramsxml FROM imprimante ORDER BY libelle",
                r => _Imprimantes.Add(new KeyValuePair<string, string>(r.DataReader.GetString(0), r.DataReader.GetString(1))));
            foreach (KeyValuePair<string, string> imprimante in _Imprimantes)
                _Liste.Items.Add(imprimante.Key);
            FlowLayoutPanel boutons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            Button annuler = new Button { Text = "Annuler", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK" };
            ok.Click += (sender, e) =>
            {
                // The OK button has no DialogResult of its own, so with nothing selected the click
                // returns and the dialog stays open.
                if (_Liste.SelectedIndex < 0)
                    return;
                Libelle = _Imprimantes[_Liste.SelectedIndex].Key;
                // The XML is parsed only for the chosen printer, at the moment OK is pressed.
                Port = SerialiseurOption.LoadFromXMLWithError(_Imprimantes[_Liste.SelectedIndex].Value).OptionPort;
                DialogResult = DialogResult.OK;
            };
            // With right-to-left flow, the first control added sits rightmost, so Annuler appears
            // to the right of OK.
            boutons.Controls.AddRange(new Control[] { annuler, ok });
            Controls.Add(_Liste);
            Controls.Add(boutons);
            // Enter triggers OK's handler and Escape closes the dialog as cancelled.
            AcceptButton = ok;
            CancelButton = annuler;
        }
    }
}
