using System;
using System.Collections.Generic;
using System.Globalization;
using RepCommon.Constantes;
using RepGestionBase;
using RepGestionBase.Replication;

namespace TemplateObjet
{
    /// <summary>
    /// Les réglages de confort de l'interface d'un utilisateur, par section et clé
    /// (table confortutilisateur, no_confortutilisateur = utilisateur/section/clé)
    /// </summary>
    public class UserConfort
    {
        private readonly Dictionary<string, string> _Valeurs = new Dictionary<string, string>();
        private readonly string _ChaineDeConnexion;
        private readonly string _CodeUtilisateur;

        public UserConfort(string ChaineDeConnexion, string CodeUtilisateur)
        {
            _ChaineDeConnexion = ChaineDeConnexion;
            _CodeUtilisateur = CodeUtilisateur;
            new ContexteMetier(ChaineDeConnexion).SQLReader(string.Format("SELECT no_confortutilisateur, valeur FROM confortutilisateur WHERE split_part(no_confortutilisateur, '/', 1) = '{0}'",
                CodeUtilisateur.Replace("'", "''")), r => _Valeurs[r.DataReader.GetString(0)] = r.DataReader.GetString(1));
        }

        /// <summary>
        /// La valeur enregistrée, du type de la valeur par défaut, sinon la valeur par défaut
        /// </summary>
        public object GetParam(string Section, string Cle, object Defaut)
        {
            return _Valeurs.TryGetValue(Nom(Section, Cle), out string valeur) ? Convert.ChangeType(valeur, Defaut.GetType(), CultureInfo.InvariantCulture) : Defaut;
        }

        /// <summary>
        /// Enregistre la valeur par le réplicateur, si elle a changé
        /// </summary>
        public void SetParam(string Section, string Cle, object Valeur)
        {
            string nom = Nom(Section, Cle), texte = Convert.ToString(Valeur, CultureInfo.InvariantCulture);
            bool existe = _Valeurs.TryGetValue(nom, out string ancienne);
            if (existe && ancienne == texte)
                return;
            Instruction instruction = existe ? new InstructionUpdate("confortutilisateur", new[] { new Field("valeur", texte) }, nom)
                : (Instruction)new InstructionInsert("confortutilisateur", new[] { new Field("no_confortutilisateur", nom), new Field("valeur", texte) });
            new ContexteMetier(_ChaineDeConnexion).Envoyer(instruction, RepPriorities.UTILISATEUR);
            _Valeurs[nom] = texte;
        }

        private string Nom(string Section, string Cle)
        {
            return _CodeUtilisateur + "/" + Section + "/" + Cle;
        }
    }
}
