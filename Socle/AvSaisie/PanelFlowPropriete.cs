/*
 * Provides one entry line for a model or criterion property: a checkbox plus an input control
 * whose kind comes from the user's settings. The input stays disabled until the box is checked,
 * and actif reports that box. GetChamp names the column to write, and GetValue turns the input
 * into text according to the control's type. isMod records whether the property belongs to a model
 * or to a criterion.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Parametre;
using VegaControl;
using TypePropriete = TemplateObjet.ParamsControl.LocalComportement.TypePropriete;

namespace AvSaisie
{
    /// <summary>
    /// Une propriété d'un modèle (colonne propriete&lt;no&gt; de modele) ou d'un critère (de
    /// critmod) : cochée, sa valeur est à écrire. Sa saisie suit son type (réglage
    /// ParamsModTypePropriete&lt;no&gt; ou ParamsCritTypePropriete&lt;no&gt;).
    /// </summary>
    public class PanelFlowPropriete : VPanelFlow
    {
        private readonly CheckBox _Coche;
        private readonly Control _Saisie;
        private readonly byte _No;

        public PanelFlowPropriete(bool usemodele, byte no)
        {
            isMod = usemodele;
            _No = no;
            Name = (usemodele ? "proprieteModele" : "proprieteCritere") + no;
            // The settings key is a prefix plus the number, so model property 3 reads
            // ParamsModTypePropriete3 and criterion property 3 reads ParamsCritTypePropriete3.
            TypePropriete type = (TypePropriete)CurrentUser.Params.GetInt32((usemodele ? "ParamsModTypePropriete" : "ParamsCritTypePropriete") + no);
            _Coche = new CheckBox { Text = string.Format(usemodele ? "Propriété {0} du modèle" : "Propriété {0} du critère", no), Left = 3, Top = 6, Width = 140, Name = "coche" };
            switch (type)
            {
                case TypePropriete.PINumerique:
                case TypePropriete.PINumeriqueInt:
                    // PINumerique allows two decimals and PINumeriqueInt allows none. Both accept
                    // values from -999999999 to 999999999.
                    _Saisie = new NumericUpDown { DecimalPlaces = type == TypePropriete.PINumerique ? 2 : 0, Minimum = -999999999, Maximum = 999999999 };
                    break;
                case TypePropriete.PIDate:
                    _Saisie = new DateTimePicker { Format = DateTimePickerFormat.Short };
                    break;
                case TypePropriete.PICheck:
                    _Saisie = new CheckBox();
                    break;
                // Any other property type is entered as free text.
                default:
                    _Saisie = new TextBox();
                    break;
            }
            _Saisie.Name = "saisie";
            _Saisie.SetBounds(146, 4, 149, 21);
            // The input starts disabled, and the handler below keeps it enabled only while the
            // checkbox is checked.
            _Saisie.Enabled = false;
            _Coche.CheckedChanged += (sender, e) => _Saisie.Enabled = _Coche.Checked;
            Controls.Add(_Coche);
            Controls.Add(_Saisie);
        }

        public bool actif
        {
            get { return _Coche.Checked; }
        }

        public bool isMod { get; }

        public string GetChamp()
        {
            // The column has the property number as its suffix, so number 3 gives "propriete3".
            return "propriete" + _No;
        }

        /// <summary>
        /// La valeur saisie, en texte : nombre en notation invariante, date aaaa-mm-jj, case 1 ou 0
        /// </summary>
        public object GetValue()
        {
            // The switch follows the control built in the constructor. Numbers always use '.' as
            // the decimal point, and a PICheck box gives "1" or "0".
            switch (_Saisie)
            {
                case NumericUpDown nombre:
                    return nombre.Value.ToString(NumberFormatInfo.InvariantInfo);
                case DateTimePicker date:
                    return date.Value.ToString("yyyy-MM-dd");
                case CheckBox coche:
                    return coche.Checked ? "1" : "0";
                default:
                    return _Saisie.Text;
            }
        }
    }
}
