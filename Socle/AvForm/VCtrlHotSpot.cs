/*
 * Shows a numbered error message from logger.UErr in a small borderless window anchored under a
 * control. A click on the text or an 8-second timer calls Close. The window is owned by the
 * control's form when there is one.
 */
using System.Drawing;
using System.Windows.Forms;
using logger;

namespace AvForm
{
    /// <summary>
    /// Une bulle sous un contrôle : le message numéroté (logger.UErr) qui dit ce qui ne va pas.
    /// Elle se ferme d'un clic, ou seule au bout de 8 secondes.
    /// </summary>
    public class VCtrlHotSpot
    {
        private readonly Form _Bulle;

        public VCtrlHotSpot(Control Cible, int Ressource)
        {
            string message = UErr.Texte(Ressource, new object[0]);
            Label texte = new Label { Text = message, AutoSize = true, MaximumSize = new Size(300, 0), Padding = new Padding(6), ForeColor = Color.DarkRed };
            _Bulle = new Form
            {
                Text = message,
                FormBorderStyle = FormBorderStyle.None,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                BackColor = Color.LightYellow,
                Location = Cible.PointToScreen(new Point(0, Cible.Height))
            };
            _Bulle.Controls.Add(texte);
            // The label's width is capped at 300 and its height is left free, so a long message
            // wraps and the window grows downward to fit.
            _Bulle.ClientSize = texte.PreferredSize;
            texte.Click += (sender, e) => Close();
            Timer duree = new Timer { Interval = 8000 };
            duree.Tick += (sender, e) =>
            {
                // The timer is disposed on its first tick, so it fires only once.
                duree.Dispose();
                Close();
            };
            duree.Start();
            if (Cible.FindForm() is Form fenetre)
                _Bulle.Show(fenetre);
            else
                _Bulle.Show();
        }

        public void Close()
        {
            // Closing a non-modal form disposes it, so this check makes a second Close, such as
            // the timer firing after a click, do nothing.
            if (!_Bulle.IsDisposed)
                _Bulle.Close();
        }
    }
}
