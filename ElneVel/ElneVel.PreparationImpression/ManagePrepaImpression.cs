/*
 * Describes a prepared print and writes log rows for actions taken on prepared prints.
 * ParamsImpression carries the number, print type, parameters XML, label, total and page count.
 * Log turns each one into a logprepaimpression insert stamped with the current user, the base and
 * the current time, and sends them together. The two description helpers read the first item of a
 * row's value array and return the description of the matching enum value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DesignProgress;
using LienSGBDM;
using Parametre;
using RepCommon.Constantes;
using RepGestionBase.Replication;
using TemplateObjet.API;

namespace ElneVel.PreparationImpression
{
    /// <summary>
    /// Une préparation d'impression et ce qu'elle imprime
    /// </summary>
    public class ParamsImpression
    {
        public string NoPrepaImpression { get; }
        public TypeImpression typeImpression { get; }
        public string XmlParams { get; }
        public string Libelle { get; }
        public int NbTotal { get; }
        public int NbPages { get; }

        /// <summary>
        /// Imprimante and Commentaire are accepted but not stored in any property.
        /// </summary>
        public ParamsImpression(string NoPrepaImpression, TypeImpression typeImpression, string XmlParams, string Libelle, int NbTotal, int NbPages, string Imprimante, string Commentaire)
        {
            this.NoPrepaImpression = NoPrepaImpression;
            this.typeImpression = typeImpression;
            this.XmlParams = XmlParams;
            this.Libelle = Libelle;
            this.NbTotal = NbTotal;
            this.NbPages = NbPages;
        }
    }

    public static class ManagePrepaImpression
    {
        /// <summary>
        /// La description du type d'impression (procStyle)
        /// </summary>
        public static string PTypeImpression(object Donnee)
        {
            // Donnee must be an object array whose first item converts to an int; that int is cast
            // to TypeImpression before its description is looked up.
            return EnumDescription.ReturnDescription((TypeImpression)Convert.ToInt32(((object[])Donnee)[0]));
        }

        /// <summary>
        /// La description du statut : 0 imprimé, 1 à imprimer (procStyle)
        /// </summary>
        public static string PStatutImpression(object Donnee)
        {
            return EnumDescription.ReturnDescription((StatutImpression)Convert.ToInt32(((object[])Donnee)[0]));
        }

        /// <summary>
        /// Trace l'action de l'utilisateur sur chaque préparation (table logprepaimpression)
        /// </summary>
        public static void Log(Traitment Source, TypeAction Action, IEnumerable<ParamsImpression> Prepas, string BaseSchema)
        {
            Instructions traces = new Instructions();
            // One insert per prepared print. The action is the same for all of them, and only the
            // page count is logged, not the total.
            traces.AddRange(Prepas.Select(p => new InstructionInsert("logprepaimpression", new[]
            {
                new Field("no_prepaimpression", p.NoPrepaImpression), new Field("action", (int)Action),
                new Field("typeimpression", (int)p.typeImpression), new Field("libelle", p.Libelle), new Field("nbpages", p.NbPages),
                new Field("code_utilisateur", CurrentUser.Params.Code_Utilisateur), new Field("base", BaseSchema), new Field("datelog", DateTime.Now)
            })));
            // A ContexteFrontEnd is built on the given Traitment so the batch goes out with user
            // priority.
            new ContexteFrontEnd(Source).Envoyer(traces, RepPriorities.UTILISATEUR);
        }
    }
}
