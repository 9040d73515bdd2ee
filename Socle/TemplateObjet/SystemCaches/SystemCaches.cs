using System;

namespace TemplateObjet.SystemCaches
{
    /// <summary>
    /// Les données de référence gardées en mémoire par le poste
    /// </summary>
    public class SystemCaches
    {
        public class Magasin
        {
            public string SymboleMonnaie, EMail, Web, Adresse1, Adresse2, Adresse3, CodePostal, Ville;
            public string[] LogosMagasin = new string[0];
        }

        public class CacheMagasins
        {
            public Magasin GetByCode(long Code, bool Charger)
            {
                throw new NotImplementedException("Tickets, vouchers, services and prepaid cards as PDF and e-mail");
            }
        }

        public CacheMagasins Magasins { get; } = new CacheMagasins();
    }
}
