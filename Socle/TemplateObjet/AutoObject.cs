using System;

namespace TemplateObjet
{
    /// <summary>
    /// Objet de réglage, enregistrable en XML
    /// </summary>
    [Serializable]
    public class AutoObject
    {
    }

    /// <summary>
    /// La classe d'options d'une valeur d'énumération
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class OptionAttribut : Attribute
    {
        public Type Type { get; }

        public OptionAttribut(Type Type)
        {
            this.Type = Type;
        }
    }
}
