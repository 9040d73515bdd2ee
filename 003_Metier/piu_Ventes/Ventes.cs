using System;
using System.Collections.Generic;
using System.Globalization;
using piu_Clients;
using RepGestionBase;

namespace piu_Ventes
{
    /// <summary>
    /// Une vente : son ticket, ses lignes, ses règlements, sa carte client
    /// </summary>
    public class MetierDebit
    {
        internal const string DocumentsVente = "Sale documents printed on a ticket printer";

        public class ModReg
        {
            public MetierCPCarte MetierCPCarte;
            public bool IsRemise;
            public string Type_Reg, LibelleLongReg, LibelleDevise;
            public int ComportementReglement;
            public decimal Rg;
            public DateTime? Date_Dif;
            public decimal? ValeurDevise;

            public MetierBon GetMetierRetourBon() { throw new NotImplementedException(DocumentsVente); }
            public MetierBon GetMetierEmissionBon() { throw new NotImplementedException(DocumentsVente); }
        }

        public class DetVte
        {
            public decimal QT_Vte, PVTTTC_Reel;

            public string FormatDescriptif() { throw new NotImplementedException(DocumentsVente); }
        }

        public static void CompteTicket(ContexteMetier ContexteMetier, long No_LigVte, string Motif) { throw new NotImplementedException(DocumentsVente); }
        public static MetierDebit LoadLigVte(ContexteMetier ContexteMetier, long No_LigVte, bool Lignes, bool Reglements) { throw new NotImplementedException(DocumentsVente); }

        public MetierJourneeVente MetierJourneeVente { get { throw new NotImplementedException(DocumentsVente); } }
        public MetierCarteClient MetierCarteClient { get { throw new NotImplementedException(DocumentsVente); } }
        public bool IsPostEMail { get { throw new NotImplementedException(DocumentsVente); } }
        public IEnumerable<MetierSuiviService> ListSuiviService { get { throw new NotImplementedException(DocumentsVente); } }

        public void CompteTicket() { throw new NotImplementedException(DocumentsVente); }
        public long? GetLigVteNoLigVte() { throw new NotImplementedException(DocumentsVente); }
        public bool IsCarte() { throw new NotImplementedException(DocumentsVente); }
        public bool IsMembre() { throw new NotImplementedException(DocumentsVente); }
        public string GetTextTicketFidelite(NumberFormatInfo Format) { throw new NotImplementedException(DocumentsVente); }
        public decimal? GetLigVtePVTTTC() { throw new NotImplementedException(DocumentsVente); }
        public bool? GetModeEcole() { throw new NotImplementedException(DocumentsVente); }
        public IEnumerable<MetierBon> GetBonDebit(ContexteMetier ContexteMetier) { throw new NotImplementedException(DocumentsVente); }
        public IEnumerable<ModReg> GetModRegs(bool Tous, object Filtre = null) { throw new NotImplementedException(DocumentsVente); }
        public string GetName() { throw new NotImplementedException(DocumentsVente); }
        public IEnumerable<DetVte> GetDetVtes() { throw new NotImplementedException(DocumentsVente); }
    }

    /// <summary>
    /// La journée de vente d'un ticket : magasin, société, date
    /// </summary>
    public class MetierJourneeVente
    {
        public static MetierJourneeVente LoadLigVte(ContexteMetier ContexteMetier, long No_LigVte, bool Lignes, bool Reglements) { throw new NotImplementedException(MetierDebit.DocumentsVente); }
        public static void CptOpenTiroir(ContexteMetier ContexteMetier) { throw new NotImplementedException(MetierDebit.DocumentsVente); }

        public MetierDebit LoadDebit(ContexteMetier ContexteMetier, long No_LigVte) { throw new NotImplementedException(MetierDebit.DocumentsVente); }
        public long? GetPaysMagasin() { throw new NotImplementedException(MetierDebit.DocumentsVente); }
        public DateTime GetEntVteDateVte() { throw new NotImplementedException(MetierDebit.DocumentsVente); }
        public NumberFormatInfo GetNumberFormatInfo() { throw new NotImplementedException(MetierDebit.DocumentsVente); }
        public string GetNomMagasin() { throw new NotImplementedException(MetierDebit.DocumentsVente); }
        public string GetNomSociete() { throw new NotImplementedException(MetierDebit.DocumentsVente); }
        public string GetEntVteNoMagasin() { throw new NotImplementedException(MetierDebit.DocumentsVente); }
        public long? GetCodeMagasin() { throw new NotImplementedException(MetierDebit.DocumentsVente); }
    }
}
