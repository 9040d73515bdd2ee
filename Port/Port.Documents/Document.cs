using System;
using System.IO;
using System.Text;
using RepGestionBase;

namespace Port.Documents
{
    /// <summary>
    /// Un document imprimé sur un port : il est composé en mémoire (Ecrire), puis envoyé
    /// en un seul travail (ouverture, écriture, fermeture du port)
    /// </summary>
    public abstract class Document : IEditPort
    {
        private readonly MemoryStream _Flux = new MemoryStream();

        public IPort Port { get; set; }

        /// <summary>
        /// Composition runs entirely before the port is opened, so an exception in Ecrire never
        /// leaves the port open. The port is closed even if Write fails. Port must be set before
        /// the call.
        /// </summary>
        public void Print(ContexteMetier Source, params object[] Args)
        {
            // Clears what an earlier Print on the same instance composed, so it is not sent again.
            _Flux.SetLength(0);
            // A null argument list becomes an empty array, so Ecrire never receives null.
            Ecrire(Source, Args ?? new object[0]);
            Port.Open();
            try
            {
                Port.Write(_Flux.ToArray());
            }
            finally
            {
                Port.Close();
            }
        }

        protected abstract void Ecrire(ContexteMetier Source, object[] Args);

        protected void Octets(params byte[] Octets)
        {
            _Flux.Write(Octets, 0, Octets.Length);
        }

        /// <summary>
        /// Une ligne de texte (UTF-8)
        /// </summary>
        protected internal void Texte(string Texte)
        {
            // Lines end with a bare LF.
            byte[] octets = Encoding.UTF8.GetBytes(Texte + "\n");
            _Flux.Write(octets, 0, octets.Length);
        }
    }

    /// <summary>
    /// Un document d'imprimante de tickets : des lignes de texte de 42 caractères et les
    /// commandes ESC/POS (initialisation, gras, coupe du papier, impulsion du tiroir)
    /// </summary>
    public abstract class DocumentTicket : Document
    {
        public const int Largeur = 42;

        protected void Initialiser() { Octets(0x1B, 0x40); }
        protected void Gras(bool Oui) { Octets(0x1B, 0x45, (byte)(Oui ? 1 : 0)); }

        /// <summary>
        /// Avance le papier jusqu'au couteau et le coupe (GS V 66)
        /// </summary>
        protected void Couper() { Octets(0x1D, 0x56, 0x42, 0x00); }

        /// <summary>
        /// Impulsion d'ouverture du tiroir-caisse sur la broche 2 (ESC p)
        /// </summary>
        protected void OuvrirTiroir() { Octets(0x1B, 0x70, 0x00, 0x19, 0xFA); }

        /// <summary>
        /// Un code barre CODE128 (jeu B) de 80 points, son texte dessous (GS h, GS H, GS k)
        /// </summary>
        protected internal void CodeBarre(string Code)
        {
            // The "{B" prefix selects code set B in the GS k data, and the length byte counts it,
            // so Code plus two bytes must stay within 255. Characters outside ASCII become '?'.
            byte[] code = Encoding.ASCII.GetBytes("{B" + Code);
            Octets(0x1D, 0x68, 80, 0x1D, 0x48, 2, 0x1D, 0x6B, 73, (byte)code.Length);
            Octets(code);
            // Ends the line after the barcode so the next text starts below it.
            Texte("");
        }

        /// <summary>
        /// Un texte de plusieurs lignes ; rien pour un texte vide
        /// </summary>
        protected internal void Paragraphe(string Texte)
        {
            // Whitespace-only text prints nothing. CRLF text is split on LF with the CR trimmed.
            if (!string.IsNullOrWhiteSpace(Texte))
                foreach (string ligne in Texte.Split('\n'))
                    this.Texte(ligne.TrimEnd('\r'));
        }

        protected internal void Trait() { Texte(new string('-', Largeur)); }

        protected internal void Centre(string Texte)
        {
            // Integer halving, so a 3-character text gets 19 leading spaces. A text of 42
            // characters or more is printed as is.
            this.Texte(Texte.Length >= Largeur ? Texte : new string(' ', (Largeur - Texte.Length) / 2) + Texte);
        }

        /// <summary>
        /// Un libellé à gauche et une valeur calée à droite ; un libellé trop long a sa propre ligne
        /// </summary>
        protected internal void Aligne(string Gauche, string Droite)
        {
            // At a combined length of 42 no space would separate the two parts, so the label takes
            // its own line and the value is right-aligned on the next. With "Montant" (7) and
            // "12,50" (5), the value is padded to 35, making 42 in all.
            if (Gauche.Length + Droite.Length >= Largeur)
            {
                Texte(Gauche);
                Gauche = "";
            }
            Texte(Gauche + Droite.PadLeft(Largeur - Gauche.Length));
        }

        protected internal void Titre(string Texte)
        {
            Gras(true);
            Centre(Texte);
            Gras(false);
        }
    }

    /// <summary>
    /// Un document d'imprimante d'étiquettes, en EPL2 : une étiquette est effacée (N),
    /// garnie de textes (A) et de codes barres (B), puis imprimée (P)
    /// </summary>
    public abstract class DocumentEtiquette : Document
    {
        protected void Nouvelle() { Texte("N"); }

        /// <summary>
        /// Un texte à la position donnée ; rien pour un texte vide
        /// </summary>
        protected void TexteEtiquette(int X, int Y, int Police, string Texte)
        {
            // Backslashes are doubled before quotes are escaped. In the other order, the backslash
            // added for each quote would be doubled too.
            if (!string.IsNullOrEmpty(Texte))
                this.Texte(string.Format("A{0},{1},0,{2},1,1,N,\"{3}\"", X, Y, Police, Texte.Replace("\\", "\\\\").Replace("\"", "\\\"")));
        }

        /// <summary>
        /// Un code barre Code 128 (auto) de 60 points de haut, son texte lisible dessous
        /// </summary>
        protected void CodeBarre(int X, int Y, string Code)
        {
            Texte(string.Format("B{0},{1},0,1,2,4,60,B,\"{2}\"", X, Y, Code));
        }

        protected void Imprimer(int Nombre) { Texte("P" + Nombre); }
    }
}
