using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DesignProgress;
using Npgsql;
using RepClient;
using RepCommon.Constantes;
using RepGestionBase;
using RepGestionBase.Replication;

namespace LienSGBDM
{
    /// <summary>
    /// La base du poste
    /// </summary>
    public class ListeConnexions
    {
        public string ChaineDeConnexion { get; }

        /// <summary>
        /// Le nom de la base
        /// </summary>
        public string BaseSchema { get; }

        public ListeConnexions(string ChaineDeConnexion)
        {
            this.ChaineDeConnexion = ChaineDeConnexion;
            BaseSchema = new NpgsqlConnectionStringBuilder(ChaineDeConnexion).Database;
        }
    }

    /// <summary>
    /// Les droits de l'utilisateur connecté
    /// </summary>
    public class Droits
    {
        private readonly HashSet<string> _Droits;

        public Droits(IEnumerable<string> Droits)
        {
            _Droits = new HashSet<string>(Droits);
        }

        public bool ContainsAll(params string[] Droits)
        {
            return Droits.All(_Droits.Contains);
        }
    }

    /// <summary>
    /// Ce que le réplicateur sait de l'utilisateur connecté
    /// </summary>
    public partial class ConnexionReplicateur
    {
        public Droits CurrentRights { get; }

        public ConnexionReplicateur(Droits CurrentRights)
        {
            this.CurrentRights = CurrentRights;
        }
    }

    /// <summary>
    /// Le lien du poste avec la base et le réplicateur
    /// </summary>
    public static class SGBDM
    {
        public static ListeConnexions ListeConnexions { get; private set; }
        public static ConnexionReplicateur Replicateur { get; private set; }

        /// <summary>
        /// Connecte le poste à la base, avec les droits de l'utilisateur (table droitutilisateur)
        /// </summary>
        public static void Connecter(string ChaineDeConnexion, string CodeUtilisateur)
        {
            List<string> droits = new List<string>();
            new ContexteMetier(ChaineDeConnexion).SQLReader(string.Format("SELECT droit FROM droitutilisateur WHERE code_utilisateur = '{0}'",
                CodeUtilisateur.Replace("'", "''")), r => droits.Add(r.DataReader.GetString(0)));
            ListeConnexions = new ListeConnexions(ChaineDeConnexion);
            Replicateur = new ConnexionReplicateur(new Droits(droits));
        }

        public static RepMessage SendToReplicateur(Traitment Traitment, Instruction Instruction)
        {
            return new ContexteFrontEnd(Traitment).SendToReplicateur(Instruction, RepPriorities.UTILISATEUR);
        }

        public static RepMessage SendToReplicateur(Traitment Traitment, Instructions Instructions)
        {
            return new ContexteFrontEnd(Traitment).SendToReplicateur(Instructions, RepPriorities.UTILISATEUR);
        }

        /// <summary>
        /// Fait proc en tâche de fond avec un contexte sur la base, puis, s'il a réussi,
        /// apresSucces sur le fil de la fenêtre ; une erreur est affichée, ou seulement
        /// journalisée sans AfficheErreur
        /// </summary>
        public static void Action(Control owner, Action<ContexteFrontEnd> proc, Action<Traitment> apresSucces = null, object ContextDatas = null, bool AfficheErreur = true)
        {
            Traitment traitment = new Traitment();
            traitment.TraitmentProc += (source, stats) => proc(new ContexteFrontEnd(source));
            traitment.TraitmentComplete += (Traitment source, Exception erreur, ref bool traitee) =>
            {
                if (erreur == null)
                    apresSucces?.Invoke(source);
                else if (!AfficheErreur)
                {
                    traitee = true;
                    logger.ULog.AppLog.Error(erreur);
                }
            };
            traitment.BeginExecute(owner.FindForm() ?? (Form)owner, ContextDatas);
        }
    }

    /// <summary>
    /// Le contexte métier du poste, dans un traitement
    /// </summary>
    public class ContexteFrontEnd : ContexteMetier
    {
        public Traitment ProgressTraitment { get; }

        public ContexteFrontEnd(Traitment ProgressTraitment)
            : base(SGBDM.ListeConnexions.ChaineDeConnexion)
        {
            this.ProgressTraitment = ProgressTraitment;
        }
    }
}
