/*
 * Gives an enum value's display text: its field's [Description] text, or its name when the field
 * has none or is not found, then passed through Translate.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using LoadResources;

namespace TemplateObjet.API
{
    public static class EnumDescription
    {
        /// <summary>
        /// Le texte [Description] d'une valeur, sinon son nom
        /// </summary>
        public static string ReturnDescription(Enum Valeur)
        {
            DescriptionAttribute description = Valeur.GetType().GetField(Valeur.ToString())?.GetCustomAttribute<DescriptionAttribute>();
            return (description?.Description ?? Valeur.ToString()).Translate();
        }
    }
}
