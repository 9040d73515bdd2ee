using Newtonsoft.Json;

namespace TemplateObjet
{
    /// <summary>
    /// Objet enregistré en JSON
    /// </summary>
    public class SerializableJSON<T> where T : SerializableJSON<T>
    {
        public string ToJSON()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Lit l'objet ; un JSON illisible lève une exception
        /// </summary>
        public static T LoadFromJSON(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
