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

        public void Error(Exception ex)
        {
            Ecrire("Erreur", ex.Message, ex);
        }

        protected void Ecrire(string niveau, string message, Exception ex)
        {
            lock (_Verrou)
                File.AppendAllText(Fichier, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} : {2}{3}{4}", DateTime.Now, niveau, message,
                    ex == null ? "" : Environment.NewLine + ex, Environment.NewLine));
        }
    }
}
