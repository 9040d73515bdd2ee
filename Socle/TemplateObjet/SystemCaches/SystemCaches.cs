using System.Collections.Generic;
using System.Linq;
using RepGestionBase;

namespace TemplateObjet.SystemCaches
{
    /// <summary>
    /// Les données de référence gardées en mémoire par le poste, lues dans la base de ses réglages
    /// </summary>
    public class SystemCaches
    {
        /// <summary>
        /// Un magasin : adresse, e-mail, site, logos (numéros de photos), symbole de sa monnaie
        /// </summary>
        public class Magasin
        {
            public string SymboleMonnaie, EMail, Web, Adresse1, Adresse2, Adresse3, CodePostal, Ville;
            public string[] LogosMagasin = new string[0];
        }

        /// <summary>
        /// Stores are keyed by the numeric value of no_magasin, so the codes "001" and "1" both
        /// land on key 1.
        /// </summary>
        public class CacheMagasins
        {
            internal ContexteMetier Contexte;
            private readonly Dictionary<long, Magasin> _Magasins = new Dictionary<long, Magasin>();

            /// <summary>
            /// Le magasin de code numérique donné (001 pour 1) ; Charger lit la table magasin s'il n'est pas en mémoire
            /// </summary>
            public Magasin GetByCode(long Code, bool Charger)
            {
                // A single query loads every store whose code is made only of digits, not just the
                // one asked for. A code that is absent from the table makes every call with
                // Charger set read the whole table again. With Charger false, only what is already
                // in memory is used.
                if (!_Magasins.ContainsKey(Code) && Charger)
                    Contexte.SQLReader("SELECT no_magasin, symbole_monnaie, email, web, adresse1, adresse2, adresse3, codepostal, ville, logos FROM magasin WHERE no_magasin ~ '^[0-9]+$'", r =>
                    {
                        // Columns 0 to 8 are read as text, and a NULL becomes "". A loaded store
                        // therefore never has a null string field.
                        string[] valeurs = Enumerable.Range(0, 9).Select(i => r.DataReader.IsDBNull(i) ? "" : r.DataReader.GetString(i)).ToArray();
                        // The indexer overwrites rather than adds. If two rows share a numeric
                        // value, such as 001 and 1, the last row read wins. A code of digits too
                        // long for a long makes long.Parse throw, which stops the load.
                        _Magasins[long.Parse(valeurs[0])] = new Magasin { SymboleMonnaie = valeurs[1], EMail = valeurs[2], Web = valeurs[3], Adresse1 = valeurs[4], Adresse2 = valeurs[5], Adresse3 = valeurs[6], CodePostal = valeurs[7], Ville = valeurs[8],
                            LogosMagasin = r.DataReader.IsDBNull(9) ? new string[0] : ((long[])r.DataReader.GetValue(9)).Select(l => l.ToString()).ToArray() };
                    });
                // Null when the store is still not in memory after the optional load.
                return _Magasins.TryGetValue(Code, out Magasin magasin) ? magasin : null;
            }
        }

        public CacheMagasins Magasins { get; } = new CacheMagasins();
    }
}
