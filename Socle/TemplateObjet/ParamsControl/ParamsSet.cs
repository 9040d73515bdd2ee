/*
 * Holds the declarations for a settings tree. ParamCategory entries name a Parent and a Key, and
 * each Param names its Category as a string and carries its type, default value and storage
 * location. ParamsSet only appends to its two public lists, in call order. It checks neither for
 * duplicate keys nor that a named parent or category exists, so whatever reads the lists must cope
 * with gaps and repeats.
 */
using System.Collections.Generic;

namespace TemplateObjet.ParamsControl
{
    public enum ParamType
    {
        LISTBOX,
        TEXTBOX
    }

    /// <summary>
    /// Où la valeur d'un réglage est gardée
    /// </summary>
    public enum ParamLocation
    {
        UTILISATEUR
    }

    /// <summary>
    /// Une catégorie de l'arbre des réglages
    /// </summary>
    public class ParamCategory
    {
        public string Parent { get; }
        public string Key { get; }
        public int Order { get; }
        public string Label { get; }
        public string Icon { get; }

        /// <summary>
        /// The short form passes an Order of 0, so every category built this way has the same Order
        /// and ties with the others.
        /// </summary>
        public ParamCategory(string Parent, string Key, string Label, string Icon)
            : this(Parent, Key, 0, Label, Icon)
        {
        }

        public ParamCategory(string Parent, string Key, int Order, string Label, string Icon)
        {
            this.Parent = Parent;
            this.Key = Key;
            this.Order = Order;
            this.Label = Label;
            this.Icon = Icon;
        }
    }

    /// <summary>
    /// Un réglage déclaré, avec sa valeur par défaut
    /// </summary>
    public class Param
    {
        public string Category { get; }
        public string Key { get; }
        public string Label { get; }
        public ParamType Type { get; }
        /// <summary>
        /// DefaultValue is typed object, so nothing here makes its runtime type agree with Type.
        /// </summary>
        public object DefaultValue { get; }
        public ParamLocation Location { get; }
        public string Description { get; }

        public Param(string Category, string Key, string Label, ParamType Type, object DefaultValue, ParamLocation Location, string Description)
        {
            this.Category = Category;
            this.Key = Key;
            this.Label = Label;
            this.Type = Type;
            this.DefaultValue = DefaultValue;
            this.Location = Location;
            this.Description = Description;
        }
    }

    /// <summary>
    /// Les catégories et les réglages que déclarent les plug-ins
    /// </summary>
    public class ParamsSet
    {
        public List<ParamCategory> Categories { get; } = new List<ParamCategory>();
        public List<Param> Params { get; } = new List<Param>();

        public void AddCategory(ParamCategory Category)
        {
            // A category with a Key already in the list is still added, so both entries are kept.
            Categories.Add(Category);
        }

        public void AddParam(Param Param)
        {
            Params.Add(Param);
        }
    }
}
