using System;
using System.IO;
using System.Windows.Forms;
using RepCommon.Constantes;
using RepGestionBase;
using RepGestionBase.Replication;

namespace logger
{
    /// <summary>
    /// Un journal : chaque message est ajouté, daté, à son fichier
    /// </summary>
    public class ULog
    {
        /// <summary>
        /// Le journal de l'application, Polaris.log dans le dossier temporaire
        /// </summary>
        public static ULog AppLog { get; } = new ULog(Path.Combine(Path.GetTempPath(), "Polaris.log"));

        private static readonly object _Verrou = new object();
        public string Fichier { get; }

        public ULog(string Fichier)
        {
            this.Fichier = Fichier;
        }

        /// <summary>
        /// Le journal d'un contexte : son audit NF525 va dans la base du contexte
        /// </summary>
        public ULog(string Fichier, ContexteMetier ContexteMetier)
            : this(Fichier)
        {
            NF525 = new AuditNF525(ContexteMetier);
        }

        public void Info(string message)
        {
            Ecrire("Info", message, null);
        }

        public void Warning(Exception ex, string message)
        {
            Ecrire("Avertissement", message, ex);
        }

        public void Warning(string message, Exception ex)
        {
            Ecrire("Avertissement", message, ex);
        }

        /// <summary>
        /// Journalise l'erreur ; celle de l'utilisateur (UEG_Exception) lui est aussi dite quand le
        /// programme a une fenêtre ouverte (Exemple.exe n'en a pas : il ne fait que journaliser)
        /// </summary>
        public void Error(Exception ex)
        {
            Ecrire("Erreur", ex.Message, ex);
            if (ex is UEG_Exception && Application.OpenForms.Count > 0)
                MessageBox.Show(ex.Message, "Polaris", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void Error(string message, Exception ex)
        {
            Ecrire("Erreur", message, ex);
        }

        /// <summary>
        /// Le journal d'audit NF525
        /// </summary>
        public AuditNF525 NF525 { get; }

        private void Ecrire(string niveau, string message, Exception ex)
        {
            lock (_Verrou)
                File.AppendAllText(Fichier, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} : {2}{3}{4}", DateTime.Now, niveau, message,
                    ex == null ? "" : Environment.NewLine + ex, Environment.NewLine));
        }
    }
}

namespace logger
{
    /// <summary>
    /// Le journal d'audit des fonctions de l'éditeur (NF525) : une ligne datée de la
    /// table auditnf525 par fonction utilisée, avec l'utilisateur et le magasin du poste
    /// </summary>
    public class AuditNF525
    {
        private readonly ContexteMetier _Contexte;

        public AuditNF525(ContexteMetier ContexteMetier)
        {
            _Contexte = ContexteMetier;
        }

        public void AuditFonctionEditeur(FonctionEditeurAuditNF525 Fonction, string Texte)
        {
            _Contexte.Envoyer(new InstructionInsert("auditnf525", new[] {
                new Field("fonction", Fonction.ToString()), new Field("texte", Texte),
                new Field("code_utilisateur", _Contexte.UserParams?.Code_Utilisateur), new Field("no_magasin", _Contexte.UserParams?.No_Magasin) }),
                RepPriorities.High);
        }
    }
}
