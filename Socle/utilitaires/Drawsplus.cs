/*
 * Darkens a colour by converting it to HSL, scaling lightness by 0.8 and converting back to RGB,
 * keeping its alpha.
 */
using System;
using System.Drawing;

namespace utilitaires
{
    public static class Drawsplus
    {
        /// <summary>
        /// La couleur d'un élément sélectionné : même teinte et saturation, luminosité (HLS) réduite d'un cinquième
        /// </summary>
        public static Color HLSSelect(Color Couleur)
        {
            double h = Couleur.GetHue() / 360, s = Couleur.GetSaturation(), l = Couleur.GetBrightness() * 0.8;
            // Example: white gives l = 0.8 and s = 0, so q = p = 0.8 and every channel rounds to
            // 204.
            double q = l < 0.5 ? l * (1 + s) : l + s - l * s, p = 2 * l - q;
            return Color.FromArgb(Couleur.A, Canal(p, q, h + 1.0 / 3), Canal(p, q, h), Canal(p, q, h - 1.0 / 3));
        }

        private static int Canal(double p, double q, double t)
        {
            // Wraps the shifted hue back into 0 to 1 before the piecewise lookup.
            t = t < 0 ? t + 1 : t > 1 ? t - 1 : t;
            double v = t < 1.0 / 6 ? p + (q - p) * 6 * t : t < 0.5 ? q : t < 2.0 / 3 ? p + (q - p) * (2.0 / 3 - t) * 6 : p;
            return (int)Math.Round(v * 255);
        }
    }
}
