/*
 * Four cell editors, each built on ControlSaisie around the input control it hands to the base
 * constructor. Editer loads a cell's stored value into that control, and Valeur gives back what
 * the cell receives. The search editor returns a pair { number, label }. The numeric editor falls
 * back to 0 when the stored value does not parse, and the date editor falls back to today.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using AvTextBox;
using Listes;

namespace Browse
{
    /// <summary>
    /// L'éditeur d'une cellule par un champ de recherche : la cellule reçoit { numéro, libellé }
    /// </summary>
    public class AvRControlSaisie : ControlSaisie
    {
        /// <summary>
        /// The search field; the base constructor also receives its child control named "texte".
        /// </summary>
        private readonly AvRechFile _Recherche;

        public AvRControlSaisie(AvRechFile Recherche)
            : base(Recherche, Recherche.Controls["texte"])
        {
            _Recherche = Recherche;
        }

        /// <summary>
        /// Le numéro de la ligne choisie
        /// </summary>
        public long ChoixNo
        {
            // Choix is parsed with the invariant culture, so an empty or non-numeric choice throws
            // a FormatException.
            get { return long.Parse(_Recherche.Choix, CultureInfo.InvariantCulture); }
        }

        public override bool OnValidating()
        {
            // Whether the cell can be left depends only on the search field's
            // CheckMustExist(true).
            return _Recherche.CheckMustExist(true);
        }

        public override object Valeur
        {
            // ChoixNo is evaluated first, so an unparsable choice throws before Text is read.
            get { return new object[] { ChoixNo, Text }; }
        }
    }

    /// <summary>
    /// L'éditeur d'une cellule numérique
    /// </summary>
    public class AvRControlNumerique : ControlSaisie
    {
        public AvNumerique AvNumerique { get; }

        public AvRControlNumerique(int Decimales)
            : this(new AvNumerique { DecimalPlaces = Decimales, Minimum = -999999999, Maximum = 999999999 })
        {
        }

        private AvRControlNumerique(AvNumerique Numerique)
            : base(Numerique)
        {
            AvNumerique = Numerique;
        }

        public override void Editer(object Donnee, string Texte)
        {
            // Donnee goes through an invariant string before parsing: 12.5m becomes "12.5" and
            // then 12.5, while null or "abc" gives 0.
            AvNumerique.Value = decimal.TryParse(Convert.ToString(Donnee, CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal valeur) ? valeur : 0;
        }

        public override object Valeur
        {
            get { return AvNumerique.Value; }
        }
    }

    /// <summary>
    /// L'éditeur d'une cellule date
    /// </summary>
    public class AvRControlDate : ControlSaisie
    {
        private readonly DateTimePicker _Date;

        public AvRControlDate()
            : this(new DateTimePicker { Format = DateTimePickerFormat.Short })
        {
        }

        private AvRControlDate(DateTimePicker Date)
            : base(Date)
        {
            _Date = Date;
        }

        public DateTime Value
        {
            // The getter drops the time of day, but the setter keeps whatever time it is given.
            get { return _Date.Value.Date; }
            set { _Date.Value = value; }
        }

        public override void Editer(object Donnee, string Texte)
        {
            // A DateTime in Donnee turns into an invariant string and parses back; null or
            // unparsable text gives DateTime.Today.
            Value = DateTime.TryParse(Convert.ToString(Donnee, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? date : DateTime.Today;
        }

        public override object Valeur
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// L'éditeur d'une cellule texte qui propose une liste de valeurs
    /// </summary>
    public class AvRComboBox : ControlSaisie
    {
        /// <summary>
        /// This editor does not override Editer or Valeur, so it keeps the base behaviour; the
        /// combo is exposed so callers can fill its items.
        /// </summary>
        public ComboBox ComboBox { get; }

        public AvRComboBox()
            : this(new ComboBox())
        {
        }

        private AvRComboBox(ComboBox ComboBox)
            : base(ComboBox)
        {
            this.ComboBox = ComboBox;
        }
    }
}
