/*
 * Lets a SerializableXml<T> object pass through TypeConverter-based code as XML text. A string
 * goes to T through LoadFromXMLWithError, and a T goes to string through ToXML. Any other source
 * or target type is left to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace TemplateObjet.ParamsControl.TypeParametre
{
    /// <summary>
    /// Convertit un réglage en son texte XML et retour
    /// </summary>
    public class TypeConverterXml<T> : TypeConverter where T : SerializableXml<T>
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // LoadFromXMLWithError throws InvalidDataException on XML it cannot read instead of
            // returning null, so a bad string reaches the caller of ConvertFrom as an exception.
            return value is string xml ? SerializableXml<T>.LoadFromXMLWithError(xml) : base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return destinationType == typeof(string) && value is T objet ? objet.ToXML() : base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
