using System;
using System.IO;
using System.Xml.Serialization;

namespace TemplateObjet
{
    /// <summary>
    /// Objet enregistré en XML (XmlSerializer, racine au nom du type)
    /// </summary>
    public class SerializableXml<T> where T : SerializableXml<T>
    {
        public string ToXML()
        {
            using (StringWriter ecrivain = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(ecrivain, this);
                return ecrivain.ToString();
            }
        }

        /// <summary>
        /// L'objet lu, ou null si le XML ne le décrit pas
        /// </summary>
        public static T LoadFromXML(string xml)
        {
            try
            {
                return LoadFromXMLWithError(xml);
            }
            catch
            {
                return null;
            }
        }

        public static T LoadFromXMLWithError(string xml)
        {
            try
            {
                using (StringReader lecteur = new StringReader(xml))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(lecteur);
            }
            catch (Exception ex)
            {
                throw new InvalidDataException(string.Format("XML illisible pour {0} : {1}", typeof(T).Name, (ex.InnerException ?? ex).Message), ex);
            }
        }
    }
}
