using System;
using System.IO;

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

        private readonly object _Verrou = new object();
        public string Fichier { get; }

        public ULog(string Fichier)
        {
            this.Fichier = Fichier;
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

        public void Error(Exception ex)
        {
            Ecrire("Erreur", ex.Message, ex);
        }

        public void Error(string message, Exception ex)
        {
            Ecrire("Erreur", message, ex);
        }

        /// <summary>
        /// Le journal d'audit NF525
        /// </summary>
        public AuditNF525 NF525 { get; } = new AuditNF525();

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
    /// Le journal d'audit des fonctions de l'éditeur (NF525)
    /// </summary>
    public class AuditNF525
    {
        public void AuditFonctionEditeur(FonctionEditeurAuditNF525 Fonction, string Texte)
        {
            throw new NotImplementedException("Sale documents printed on a ticket printer");
        }
    }
}
