using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Polaris.Tests
{
    /// <summary>
    /// Les tests qui démarrent le poste (réglages, droits, écrans) partagent son état : un à la fois
    /// </summary>
    [CollectionDefinition("Poste", DisableParallelization = true)]
    public class Poste
    {
        /// <summary>
        /// Fait tourner les messages de l'interface jusqu'à ce que la condition soit vraie
        /// </summary>
        public static void Attendre(Func<bool> condition)
        {
            // This is at most 200 rounds of 50 ms, about 10 s. Each round pumps messages so that
            // UI timers and handlers run on this thread. The final Assert fails if the condition
            // never became true.
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Le texte de la dernière boîte de message à laquelle RepondreOK a répondu
        /// </summary>
        public static string DernierMessage;

        /// <summary>
        /// Only one answer waits at a time; a new RepondreOK disposes the previous timer.
        /// </summary>
        static System.Windows.Forms.Timer Attente;

        /// <summary>
        /// Répond OK (ou la réponse donnée) à la prochaine boîte de message ; remplace une attente
        /// précédente restée sans boîte
        /// </summary>
        public static void RepondreOK(DialogResult Reponse = DialogResult.OK)
        {
            DernierMessage = null;
            Attente?.Dispose();
            System.Windows.Forms.Timer minuterie = Attente = new System.Windows.Forms.Timer { Interval = 200 };
            minuterie.Tick += (sender, e) =>
            {
                // The box's form type and its text field are private, so they are found by name
                // and read through reflection.
                Form boite = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (boite == null)
                    return;
                // The timer is disposed first so that it answers only one box. Setting
                // DialogResult closes that box.
                minuterie.Dispose();
                DernierMessage = (string)boite.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(boite);
                boite.DialogResult = Reponse;
            };
            minuterie.Start();
        }
    }
}
