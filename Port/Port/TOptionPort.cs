/*
 * Turns a point-of-sale device configuration into printed or e-mailed documents: sales tickets,
 * vouchers, service tickets, prepaid-card tickets, and drawer, label and report jobs. Each job
 * first decides whether to go by e-mail or by print. When the context's ticket-by-mail option is
 * on and no physical copy is forced, a PDF is rendered from a custom report. That PDF is e-mailed
 * when a recipient exists, and otherwise printed to the PrintName printer. Device jobs go through
 * an IEditPort: its class name is looked up in the ParamPort table at the index given by
 * TypePortParam, the class is instantiated, it receives the port from CreatePort(), and then its
 * Print is called. The static BalisePDF, ToBarre and ParametreHTML helpers build the HTML body,
 * the barcode image and the template that go with each e-mail.
 */
using System;
using System.Collections.Generic;
using TemplateObjet;
using TemplateObjet.API;
using TemplateObjet.ParamsControl.TypeParametre;
using TemplateObjet.SystemCaches;
using LoadResources;
using PdfSharp.Drawing;
using RepGestionBase;
using System.Linq;
using System.Text;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using CustomReports;
using piu_Systeme.Utilitaire;
using PdfSharp.Pdf.AcroForms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using norteRo.Metier.Mouvement;
using System.Xml.Serialization;
using piu_Ventes;
using piu_Clients;
using System.Linq.Expressions;
using System.Xml.Linq;
using norteRo.Metier.Fournisseur;
using RepGestionSQL;
using piu_Systeme.IMail;

namespace Port
{
    /// <summary>
    /// Base port option; the virtual members return defaults (no port, not configured, not
    /// virtual), so on this class every device job returns at once and only the mail/PDF paths do
    /// anything.
    /// </summary>
    [Serializable()]
    public class TOptionPort : TemplateObjet.AutoObject
    {
        /// <summary>
        /// Public field holding the kind of port this option describes; it is not read anywhere in
        /// this class.
        /// </summary>
        public TypeDePort TypeDePort;
        /// <summary>
        /// Shared by every instance and thread: PrintBonPDF locks on it, so voucher PDF printing
        /// runs one at a time process-wide.
        /// </summary>
        public static object LockObject = new object();

        /// <summary>
        /// Raised by OnApresParentReactive; subscribers get this instance as sender and
        /// EventArgs.Empty.
        /// </summary>
        public event EventHandler ApresParentReactive;

        /// <summary>
        /// Factory for the device port handed to each IEditPort before printing; the base returns
        /// null, so subclasses that report IsParametrage must override it.
        /// </summary>
        public virtual IPort CreatePort()
        {
            return null;
        }

        /// <summary>
        /// Gate for every device dispatch below: when false, the IEditPort paths return without
        /// printing, counting or touching TypePortParam.
        /// </summary>
        public virtual bool IsParametrage
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Overrides can return true; the value is passed as the isPostEmail argument of the PDF
        /// methods together with OptionsTicketMail.
        /// </summary>
        public virtual bool IsVirtuel
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Text shown when a port has no specific settings, run through Translate for the current
        /// language.
        /// </summary>
        public virtual string ParamToString()
        {
            return "Aucun paramètre spécifique".Translate();
        }

        /// <summary>
        /// Copies nothing and checks for subscribers first, so it is a no-op when the event has no
        /// handlers.
        /// </summary>
        public void OnApresParentReactive()
        {
            if (ApresParentReactive != null)
            {
                ApresParentReactive(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Entry point by sale line number; a null number does nothing, not even counting or
        /// auditing.
        /// </summary>
        public void PrintTicket(ContexteMetier Source, long? no_ligvte, bool SansPrix, string Motif, string Email, bool ForcePhysique = false)
        {
            if (!no_ligvte.HasValue)
                return;

            // With prices the reprint is counted with the given reason; a gift ticket without
            // prices is not counted but writes an NF525 editor-audit entry holding the formatted
            // document number.
            if (!SansPrix)
                piu_Ventes.MetierDebit.CompteTicket(Source, no_ligvte.Value, Motif);
            else
                Source.Logs.NF525.AuditFonctionEditeur(logger.FonctionEditeurAuditNF525.Ticket,  "Numéro : " + RepGestionBase.Signature.FormatNF525DocumentNoInterne(no_ligvte.Value));

            // The counting or audit above happens before output, so it is recorded even if the
            // print or e-mail step later fails.
            PrintTicketCode(Source, no_ligvte, SansPrix, Email, ForcePhysique);
        }

        /// <summary>
        /// Same flow as the number overload but starts from a loaded sale; returns when the sale
        /// has no line number.
        /// </summary>
        public void PrintTicket(ContexteMetier Source, MetierDebit MetierDebit, bool SansPrix, string Motif, string Email, bool ForcePhysique = false)
        {
            if (!MetierDebit.GetLigVteNoLigVte().HasValue)
                return;

            // Counting with prices happens twice: once in storage through the static CompteTicket,
            // and once on this in-memory sale through the instance method, so the loaded object
            // stays in step.
            if(!SansPrix)
            {
                piu_Ventes.MetierDebit.CompteTicket(Source, MetierDebit.GetLigVteNoLigVte().Value, Motif);
                MetierDebit.CompteTicket();
            }
            else
                Source.Logs.NF525.AuditFonctionEditeur(logger.FonctionEditeurAuditNF525.Ticket, "Numéro : " + RepGestionBase.Signature.FormatNF525DocumentNoInterne(MetierDebit.GetLigVteNoLigVte().Value));

            // Passes the line number rather than the sale object, so PrintTicketCode reloads the
            // sale when it takes the device path.
            PrintTicketCode(Source, MetierDebit.GetLigVteNoLigVte(), SansPrix, Email, ForcePhysique);
        }

        /// <summary>
        /// Routing step: in mail mode the PDF path is taken; otherwise the sale is reloaded from
        /// its line number and sent to the device overload.
        /// </summary>
        protected virtual void PrintTicketCode(ContexteMetier Source, long? no_ligvte, bool SansPrix, string Email, bool ForcePhysique = false)
        {
            if (!no_ligvte.HasValue)
                return;

            // ForcePhysique overrides the ticket-by-mail option; with it set, the ticket always
            // goes to the device path.
            if (!ForcePhysique && Source.OptionsTicketMail)
            {
                // The isPostEmail argument is always true here because this branch requires
                // OptionsTicketMail; the boolean result (e-mailed or not) is discarded.
                PrintTicketCodePDF(Source, no_ligvte, SansPrix, IsVirtuel || Source.OptionsTicketMail, Email, PrintName, false);
                return;
            }

            // Loads the sale day containing the line, then the debit for that line, so the device
            // printer receives a fully loaded sale.
            MetierDebit Vte = MetierJourneeVente.LoadLigVte(Source, no_ligvte.Value, true, true).LoadDebit(Source, no_ligvte.Value);
            PrintTicketCode(Source, Vte, SansPrix, Email, ForcePhysique);
        }

        /// <summary>
        /// Renders the sale ticket with a custom report, e-mails it when possible, and otherwise
        /// prints it; returns true only when the e-mail was sent, and true with no action when the
        /// line number is null.
        /// </summary>
        protected bool PrintTicketCodePDF(ContexteMetier ContexteMetier, long? no_ligvte, bool SansPrix, bool isPostEmail, string EmailManuel, string PrintName, bool ForcePhysique = false)
        {
            if (!no_ligvte.HasValue)
                return true;
            // The template is chosen later from SansPrix and the store's country suffix.
            CustomReport rpt = null;
            MetierDebit md = MetierDebit.LoadLigVte(ContexteMetier, no_ligvte.Value, true, true);
            bool print = false;
            // The template name is a base name plus the country suffix from GetPaysNomFacture; the
            // without-price variant uses TICKET_CAISSE_SANSPRIX_DEFAUT as its base.
            if (!SansPrix)
                rpt = new CustomReport(ContexteMetier, "TICKET_CAISSE_DEFAUT" + MetierFacture.GetPaysNomFacture(md.MetierJourneeVente.GetPaysMagasin().Value));

            else
                rpt = new CustomReport(ContexteMetier, "TICKET_CAISSE_SANSPRIX_DEFAUT" + MetierFacture.GetPaysNomFacture(md.MetierJourneeVente.GetPaysMagasin().Value));

            print = false;
            CustomReportOptions crOptions = new CustomReportOptions();
            // Loyalty-card sales pass remaining points and the loyalty text to the report; other
            // sales get 0 points and an empty message, so the report always finds both options
            // set.
            if (md.IsCarte())
            {
                int point = md.MetierCarteClient.GetMetaCartePointFlottantRestant(md.MetierJourneeVente.GetEntVteDateVte());
                crOptions.Set("point", point);
                string msg = md.GetTextTicketFidelite(md.MetierJourneeVente.GetNumberFormatInfo());
                // Newlines in the loyalty text become '§' before being stored as a report option.
                msg = msg.Replace('\n', '§');
                crOptions.Set("messagefid", msg);
            }
            else
            {
                crOptions.Set("point", 0);
                crOptions.Set("messagefid", "");
            }

            // E-mail requires post-email mode, no forced physical copy, and either the sale's own
            // post-email flag or a manual address that passes IsMail; an empty manual address
            // never qualifies.
            if (isPostEmail && !ForcePhysique && (md.IsPostEMail || (EmailManuel != "" && EmailManuel.IsMail())))
            {
                try
                {
                    // The PDF page is 80 wide by 297 high.
                    XRect size = new XRect();
                    size.Height = 297;
                    size.Width = 80;
                    UMessage msg = new UMessage();
                    if (SansPrix)
                    {
                        msg.Subject = ContexteMetier.UserParams.GetString("ParamsMessageTicketPDFTitreCadeaux").StringFormat(md.MetierJourneeVente.GetEntVteDateVte(), md.MetierJourneeVente.GetNomMagasin().StylePrenom(), md.MetierJourneeVente.GetNomSociete().StylePrenom());
                        // The barcode text is the formatted ticket number padded to 13 characters
                        // with leading zeros, wrapped in asterisks (the Code 39 start/stop
                        // character). A 5-character number becomes "*0000000012345*". The gift
                        // template comes from emailcadeaux.html unless the user parameter holds
                        // custom HTML.
                        BalisePDF(ContexteMetier, md, msg, md.GetLigVtePVTTTC() ?? 0, false, md.MetierJourneeVente.GetEntVteDateVte(), md.GetLigVteNoLigVte().Value.FormatNF525DocumentTicket().PadLeft(13, '0'), "*" + md.GetLigVteNoLigVte().Value.FormatNF525DocumentTicket().PadLeft(13, '0') + "*", "Code 3 de 9", "Ticket", ParametreHTML("emailcadeaux.html" , ContexteMetier.UserParams.GetString("ParamsMessageTicketCadeauxPDF")));
                    }
                    else
                    {
                        msg.Subject = ContexteMetier.UserParams.GetString("ParamsMessageTicketPDFTitre").StringFormat(md.MetierJourneeVente.GetEntVteDateVte(), md.MetierJourneeVente.GetNomMagasin().StylePrenom(), md.MetierJourneeVente.GetNomSociete().StylePrenom());
                        BalisePDF(ContexteMetier, md, msg, md.GetLigVtePVTTTC() ?? 0, false, md.MetierJourneeVente.GetEntVteDateVte(), md.GetLigVteNoLigVte().Value.FormatNF525DocumentTicket().PadLeft(13, '0'), "*" + md.GetLigVteNoLigVte().Value.FormatNF525DocumentTicket().PadLeft(13, '0') + "*", "Code 3 de 9", "Ticket", ParametreHTML("email.html", ContexteMetier.UserParams.LocalComportement.OptionVente.ParamsMessageTicketPDF));
                    }
                    // A valid manual address replaces the customer's card e-mail; without one, the
                    // message goes to the card's first member address.
                    if (EmailManuel != "" && EmailManuel.IsMail())
                    {
                        msg.AddRecipient(EmailManuel);
                    }
                    else
                    {
                        msg.AddRecipient(md.MetierCarteClient.GetMembreMail1());
                    }
                    // The attachment is the rendered PDF file; the specimen watermark and document
                    // number are passed so school-mode renders carry them.
                    msg.AddAttachment(UMessage.UMessageAttachment.CreateFromFile(rpt.BuildAndRenderToPDF(ContexteMetier, null, crOptions, size, "", true, md.GetModeEcole().Value, specimen: "SPECIMEN", no: no_ligvte.HasValue ? no_ligvte.Value.ToString() : null)
                        , msg.Subject, null, true), ".pdf");
                    // Once Send returns, print becomes true; any exception from building or
                    // sending is logged and the code falls back to printing.
                    msg.Send(ContexteMetier, "{{mag}}");
                    print = true;
                }
                catch (Exception e)
                {
                    ContexteMetier.Logs.Error("Erreur d'envoi du ticket par e-mail", e);
                }
            }

            // Fallback: if the e-mail was not attempted or failed, the same report and options are
            // rendered and printed to PrintName.
            if (!print)
                rpt.BuildAndRender(ContexteMetier, null, crOptions, null, md.GetModeEcole().Value, specimen: "SPECIMEN", no: no_ligvte.HasValue ? no_ligvte.Value.ToString() : null).Print(PrintName);

            return print;
        }

        /// <summary>
        /// Builds one merged PDF of everything a priced sale produced (ticket, vouchers, service
        /// tickets, prepaid cards) and returns its path; with SansPrix only the ticket is included.
        /// </summary>
        public string PrintTicketFilePDF(ContexteMetier ContexteMetier, MetierDebit md, bool SansPrix)
        {
            List<string> Files = new List<string>();

            // A priced download counts as a ticket reprint with a translated reason; the
            // without-price version is not counted.
            if (!SansPrix)
                MetierDebit.CompteTicket(ContexteMetier, md.GetLigVteNoLigVte().Value, "Ticket téléchargé par le client".Translate());

            Files.Add(_PrintTicketFilePDF(ContexteMetier, md, SansPrix));
            if (!SansPrix)
            {
                foreach (MetierBon Bon in md.GetBonDebit(ContexteMetier))
                {
                    // A voucher is skipped only when every bit of OffreCommercial is set in its
                    // flags.
                    if((Bon.GetBonFlag() & MetierBon.BonFlag.OffreCommercial) != MetierBon.BonFlag.OffreCommercial)
                        Files.Add(_PrintBonPDF(ContexteMetier, Bon));
                }

                // Each tracked service on the sale adds one service-ticket PDF, built from the
                // service parameters loaded by its parameter number.
                foreach (MetierSuiviService service in md.ListSuiviService)
                {
                    Files.Add(_TicketServicePDF(ContexteMetier, MetierTicketService.LoadFromTicketService(ContexteMetier, service.GetTSSuivieNoTSParams().ToString()), md, service));
                }

                // Only payment lines that carry a prepaid card add a PDF; GetModRegs is called
                // with true and null as its arguments.
                foreach (MetierDebit.ModReg modreg in md.GetModRegs(true, null))
                {
                    if (modreg.MetierCPCarte != null)
                        Files.Add(_TicketCartePrePayerPDF(ContexteMetier, modreg.MetierCPCarte));
                }
            }

            // A fresh output document; pages from each part are appended in the order the parts
            // were added to Files.
            PdfDocument outputDocument = new PdfDocument();
            XPdfFontOptions options = new XPdfFontOptions(PdfFontEncoding.Unicode, PdfFontEmbedding.Default);
            // PDFsharp 6 : les polices privées sont celles du résolveur global (GlobalFontSettings.FontResolver),
            // commun à tous les documents ; il n'y a plus de collection à donner au document.

            outputDocument.PageLayout = PdfSharp.Pdf.PdfPageLayout.TwoColumnLeft;
            // i counts the files actually opened, so metadata comes from the first readable file
            // even when earlier entries were empty.
            int i = 0;
            foreach (string path in Files)
            {
                // Empty or null paths come from parts whose render failed or was disabled; they
                // are skipped rather than opened.
                if (path == "" || path == null)
                    continue;

                // Import mode opens the file so its pages can be copied into another document.
                PdfDocument file = PdfReader.Open(path, PdfDocumentOpenMode.Import);
                if (i == 0)
                {
                    outputDocument.Info.Author = file.Info.Author;
                    outputDocument.Info.CreationDate = file.Info.CreationDate;
                    outputDocument.Info.Creator = file.Info.Creator;
                    outputDocument.Info.Keywords = file.Info.Keywords;
                    outputDocument.Info.ModificationDate = file.Info.ModificationDate;
                    // PDFsharp 6 : la référence d'objet du document (Info.Reference) ne se recopie plus
                    outputDocument.Info.Subject = file.Info.Subject;
                    outputDocument.Info.Title = file.Info.Title;
                }

                // Pages keep their source order, so the ticket is followed by vouchers, service
                // tickets and prepaid cards.
                foreach (PdfPage page in file.Pages)
                {
                    outputDocument.AddPage(page);
                }
                i++;

            }

            string sortie = Files.First(f => f != "" && f != null); // un document qui n'a pas pu être rendu n'a pas de fichier
            // The merged document overwrites the first rendered part, normally the ticket PDF, and
            // that path is returned. First throws if no part produced a file.
            outputDocument.Save(sortie);
            return sortie;
        }

        /// <summary>
        /// Prints or e-mails the ticket, then each related document separately; each call makes its
        /// own mail-or-device decision with the same Email and ForcePhysique.
        /// </summary>
        public void PrintTicketAll(ContexteMetier ContexteMetier, MetierDebit md, bool SansPrix, string Motif, string Email, bool ForcePhysique = false)
        {
            PrintTicket(ContexteMetier, md, SansPrix, Motif, Email, ForcePhysique);
            if (!SansPrix)
            {
                foreach (MetierBon Bon in md.GetBonDebit(ContexteMetier))
                {
                    if ((Bon.GetBonFlag() & MetierBon.BonFlag.OffreCommercial) != MetierBon.BonFlag.OffreCommercial)
                        PrintBon(ContexteMetier, Bon, md.MetierJourneeVente.GetEntVteNoMagasin().ToString(), Email, md, ForcePhysique);
                }

                foreach (MetierSuiviService service in md.ListSuiviService)
                {
                    TicketService(ContexteMetier, MetierTicketService.LoadFromTicketService(ContexteMetier, service.GetTSSuivieNoTSParams().ToString()), Email, md, service.GetTSSuivieNoteClients(), service.GetTSSuivieDateRecuperation(), 1, service.GetTSSuivieNoTSSuivis(), ForcePhysique);
                }

                foreach (MetierDebit.ModReg modreg in md.GetModRegs(true, null))
                {
                    if (modreg.MetierCPCarte != null)
                        TicketCartePrePayer(ContexteMetier, modreg.MetierCPCarte, Email, md, ForcePhysique);
                }
            }
        }

        /// <summary>
        /// Renders the sale ticket to a PDF file without sending it; returns the file path, or ""
        /// when rendering throws (the error is logged).
        /// </summary>
        private string _PrintTicketFilePDF(ContexteMetier ContexteMetier, MetierDebit md, bool SansPrix)
        {
            CustomReport rpt = null;
            if (!SansPrix)
                rpt = new CustomReport(ContexteMetier, "TICKET_CAISSE_DEFAUT" + MetierFacture.GetPaysNomFacture(md.MetierJourneeVente.GetPaysMagasin().Value));
            else
                rpt = new CustomReport(ContexteMetier, "TICKET_CAISSE_SANSPRIX_DEFAUT" + MetierFacture.GetPaysNomFacture(md.MetierJourneeVente.GetPaysMagasin().Value));

            CustomReportOptions crOptions = new CustomReportOptions();
            if (md.IsCarte())
            {
                int point = md.MetierCarteClient.GetMetaCartePointFlottantRestant(md.MetierJourneeVente.GetEntVteDateVte());
                crOptions.Set("point", point);
                string msg = md.GetTextTicketFidelite(md.MetierJourneeVente.GetNumberFormatInfo());
                msg = msg.Replace('\n', '§');
                crOptions.Set("messagefid", msg);
            }
            else
            {
                crOptions.Set("point", 0);
                crOptions.Set("messagefid", "");
            }

            try
            {
                XRect size = new XRect();
                size.Height = 297;
                size.Width = 80;
                // Unlike the mail path, md.GetName() is passed as the file-name argument, and the
                // line number may be null here.
                return rpt.BuildAndRenderToPDF(ContexteMetier, null, crOptions, size, md.GetName(), true, md.GetModeEcole().Value, specimen: "SPECIMEN", no: md.GetLigVteNoLigVte().HasValue ? md.GetLigVteNoLigVte().Value.ToString() : null);
            }
            catch (Exception e)
            {
                ContexteMetier.Logs.Error("Erreur d'envoi du ticket par e-mail", e);
            }

            // Reached only after a caught exception; callers treat "" as "no file".
            return "";
        }

        /// <summary>
        /// Device overload: uses the TypePortParam entry's Ticket class name. The last Print
        /// argument is true when a physical copy is forced or mail mode is off.
        /// </summary>
        protected virtual void PrintTicketCode(ContexteMetier Source, MetierDebit MetierDebit, bool SansPrix, string Email, bool ForcePhysique = false)
        {
            if (!IsParametrage)
                return;

            // Type.GetType resolves the configured assembly-qualified name; if it cannot be
            // resolved it returns null and CreateInstance throws.
            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].Ticket));
            ePort.Port = CreatePort();
            ePort.Print(Source, MetierDebit, SansPrix, ForcePhysique || !Source.OptionsTicketMail);
        }

        /// <summary>
        /// Prepaid-card ticket: in mail mode it is e-mailed or printed as PDF, unless
        /// ParamsEditeNotCPMail suppresses it entirely; otherwise it goes to the NF525 prepaid-card
        /// device class.
        /// </summary>
        public virtual void TicketCartePrePayer(ContexteMetier Source, piu_Ventes.MetierCPCarte MetierCPCarte, string Email, MetierDebit MetierDebit, bool ForcePhysique = false)
        {
            if (!ForcePhysique && Source.OptionsTicketMail)
            {
                // This setting only suppresses the mail-mode output; the device path below ignores
                // it.
                if (Source.UserParams.GetBool("ParamsEditeNotCPMail"))
                    return;

                TicketCartePrePayerPDF(Source, MetierCPCarte, IsVirtuel || Source.OptionsTicketMail, Email, MetierDebit, PrintName, false);
                return;
            }

            // The device path uses the TicketCartePrePayerNF525 entry and passes both the card and
            // the sale.
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].TicketCartePrePayerNF525));
            ePort.Port = CreatePort();
            ePort.Print(Source, MetierCPCarte, MetierDebit);
        }

        /// <summary>
        /// Fills the prepaid-card report with value, validity and start dates (short date format)
        /// and code; e-mails it when allowed, otherwise prints; returns true only when sent.
        /// </summary>
        public bool TicketCartePrePayerPDF(ContexteMetier ContexteMetier, MetierCPCarte MetierCPCarte, bool isPostEmail, string EmailManuel, MetierDebit MetierDebit, string PrintName, bool ForcePhysique = false)
        {
            CustomReport rpt = new CustomReport(ContexteMetier, "TICKET_CARTE_PREPAYEE_DEFAUT");
            CustomReportOptions crOptions = new CustomReportOptions();
            crOptions.Set("valeur", MetierCPCarte.GetCPCarteValeur());
            crOptions.Set("date_validite", string.Format("{0:d}", MetierCPCarte.GetCPCarteDateValidite()));
            crOptions.Set("date_depart", string.Format("{0:d}", MetierCPCarte.GetCPCarteDateDepart()));
            crOptions.Set("code_barre", MetierCPCarte.GetCodeCode());

            bool print = false;

            // Needs a sale, because the subject, recipient and HTML body all read from it; with no
            // sale the card is printed.
            if (isPostEmail && !ForcePhysique && MetierDebit != null && (MetierDebit.IsPostEMail || (EmailManuel != "" && EmailManuel.IsMail())))
            {
                // Checked again here: when set, nothing is e-mailed or printed and the method
                // returns false.
                if (ContexteMetier.UserParams.GetBool("ParamsEditeNotCPMail"))
                    return false;
                try
                {
                    XRect size = new XRect();
                    size.Height = 297;
                    size.Width = 80;
                    UMessage msg = new UMessage();
                    msg.Subject = ContexteMetier.UserParams.GetString("ParamsMessageCartePrePPDFTitre").StringFormat(MetierDebit.MetierJourneeVente.GetEntVteDateVte(), MetierDebit.MetierJourneeVente.GetNomMagasin().StylePrenom(), MetierDebit.MetierJourneeVente.GetNomSociete().StylePrenom());
                    // The date shown is the card's validity date or, if none, the start date plus
                    // five years; the barcode uses the EanBwrP36Tt font.
                    BalisePDF(ContexteMetier, MetierDebit, msg, MetierCPCarte.GetCPCarteValeur(), false, MetierCPCarte.GetCPCarteDateValidite() ?? MetierCPCarte.GetCPCarteDateDepart().AddYears(5), MetierCPCarte.GetCodeCode(), MetierCPCarte.GetCodeCode().FormatEan(), "EanBwrP36Tt", "Carte pré-payée", ParametreHTML("cpp.html", ContexteMetier.UserParams.LocalComportement.OptionVente.ParamsMessageCartePrePPDF));
                    msg.Subject = ContexteMetier.UserParams.GetString("ParamsMessageCartePrePPDFTitre").StringFormat(MetierDebit.MetierJourneeVente.GetEntVteDateVte(), MetierDebit.MetierJourneeVente.GetNomMagasin().StylePrenom(), MetierDebit.MetierJourneeVente.GetNomSociete().StylePrenom());
                    if (EmailManuel != "" && EmailManuel.IsMail())
                    {
                        msg.AddRecipient(EmailManuel);
                    }
                    else
                    {
                        msg.AddRecipient(MetierDebit.MetierCarteClient.GetMembreMail1());
                    }
                    msg.AddAttachment(UMessage.UMessageAttachment.CreateFromFile(
                        rpt.BuildAndRenderToPDF(ContexteMetier, null, crOptions, size, "", true, false, specimen: "SPECIMEN", no:MetierCPCarte.GetCPCarteNoCPCarte().HasValue ? MetierCPCarte.GetCPCarteNoCPCarte().Value.ToString() : null)
                        , msg.Subject, null, true), ".pdf");
                    msg.Send(ContexteMetier, "{{mag}}");
                    print = true;
                }
                catch (Exception e)
                {
                    ContexteMetier.Logs.Warning("Erreur d'envoie d'e-mail carte pre-payée", e);
                }
            }

            // The printed fallback uses the same options and the card number as document number; a
            // card without number passes null.
            if (!print)
                rpt.BuildAndRender(ContexteMetier, null, crOptions, null, false, specimen: "SPECIMEN", no: MetierCPCarte.GetCPCarteNoCPCarte().HasValue ? MetierCPCarte.GetCPCarteNoCPCarte().Value.ToString() : null).Print(PrintName);

            return print;
        }

        /// <summary>
        /// File-only variant for the merged download; returns "" when ParamsEditeNotCPMail is set
        /// or rendering throws.
        /// </summary>
        public string _TicketCartePrePayerPDF(ContexteMetier ContexteMetier, MetierCPCarte MetierCPCarte)
        {
            if (ContexteMetier.UserParams.GetBool("ParamsEditeNotCPMail"))
                return "";
            CustomReport rpt = new CustomReport(ContexteMetier, "TICKET_CARTE_PREPAYEE_DEFAUT");
            CustomReportOptions crOptions = new CustomReportOptions();
            crOptions.Set("valeur", MetierCPCarte.GetCPCarteValeur());
            crOptions.Set("date_validite", string.Format("{0:d}", MetierCPCarte.GetCPCarteDateValidite()));
            crOptions.Set("date_depart", string.Format("{0:d}", MetierCPCarte.GetCPCarteDateDepart()));
            crOptions.Set("code_barre", MetierCPCarte.GetCodeCode());
            try
            {
                XRect size = new XRect();
                size.Height = 297;
                size.Width = 80;
                return rpt.BuildAndRenderToPDF(ContexteMetier, null, crOptions, size, "", true, false, specimen: "SPECIMEN", no: MetierCPCarte.GetCPCarteNoCPCarte().HasValue ? MetierCPCarte.GetCPCarteNoCPCarte().Value.ToString() : null);
            }
            catch (Exception e)
            {
                ContexteMetier.Logs.Warning("Erreur d'envoie d'e-mail carte pre-payée", e);
            }
            return "";
        }

        /// <summary>
        /// Service tickets go to mail mode only for the first print (CptPrint == 1); later copies
        /// use the device path even when mail mode is on.
        /// </summary>
        public virtual void TicketService(ContexteMetier Source, MetierTicketService MetierTicketService, string Email, MetierDebit MetierDebit, string[] Message, DateTime? Dateprevisionnel, int CptPrint, long? code = null, bool ForcePhysique = false)
        {
            if (!ForcePhysique && Source.OptionsTicketMail && CptPrint == 1)
            {
                TicketServicePDF(Source, MetierTicketService, IsVirtuel || Source.OptionsTicketMail, Email, MetierDebit, Message, Dateprevisionnel, CptPrint, code, PrintName, ForcePhysique);
                return;
            }

            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].TicketService));
            ePort.Port = CreatePort();
            ePort.Print(Source, MetierTicketService, MetierDebit, Message, Dateprevisionnel, code);
        }

        /// <summary>
        /// Service-ticket report with message lines, title, text, planned date and tracking code;
        /// returns true with nothing done when the sale has no line number, otherwise true only
        /// when e-mailed.
        /// </summary>
        public bool TicketServicePDF(ContexteMetier ContexteMetier, MetierTicketService MetierTicketService, bool isPostEmail, string EmailManuel, MetierDebit MetierDebit, string[] Message, DateTime? DatePrevisionnel, int CptPrint, long? code = null, string PrintName = "", bool ForcePhysique = false)
        {
            if (MetierDebit.GetLigVteNoLigVte().HasValue)
            {
                CustomReport rpt = new CustomReport(ContexteMetier, "TICKET_SERVICE_DEFAUT");
                CustomReportOptions crOptions = new CustomReportOptions();
                crOptions.Set("message", Message);
                crOptions.Set("titre", MetierTicketService.InfoService.Titre);
                crOptions.Set("texte", MetierTicketService.InfoService.TextTicket);
                crOptions.Set("datepre", DatePrevisionnel == null ? "" : string.Format("{0:d}", DatePrevisionnel.Value));
                // A null code is stored as 0.
                crOptions.Set("code", code == null ? 0 : code.Value);
                _InfoMembreToCustomReportOptions(MetierDebit, ref crOptions);
                bool print = false;

                // CptPrint == 1 is tested again, so direct callers with a later copy count always
                // print.
                if (isPostEmail && !ForcePhysique && CptPrint == 1 && (MetierDebit.IsPostEMail || (EmailManuel != "" && EmailManuel.IsMail())))
                {
                    try
                    {
                        XRect size = new XRect();
                        size.Height = 297;
                        size.Width = 80;
                        UMessage msg = new UMessage();
                        msg.Subject = ContexteMetier.UserParams.GetString("ParamsMessageTicketServicePDFTitre").StringFormat(MetierDebit.MetierJourneeVente.GetEntVteDateVte(), MetierDebit.MetierJourneeVente.GetNomMagasin().StylePrenom(), MetierTicketService.InfoService.Titre.ToUpper(), MetierDebit.MetierJourneeVente.GetNomSociete().StylePrenom());
                        // The amount is null, so #montant# becomes empty (or only the specimen
                        // banner). The date is the planned date or now plus five years; a null
                        // code formats as 0 and is padded to 13 digits for the Code 39 barcode.
                        BalisePDF(ContexteMetier, MetierDebit, msg, null, false,  DatePrevisionnel ?? System.DateTime.Now.AddYears(5), code.GetValueOrDefault().FormatNF525DocumentTicket().PadLeft(13, '0'), "*" + code.GetValueOrDefault().FormatNF525DocumentTicket().PadLeft(13, '0') + "*", "Code 3 de 9", MetierTicketService.InfoService.Titre, ParametreHTML("service.html", ContexteMetier.UserParams.LocalComportement.OptionVente.ParamsMessageTicketServicePDF));

                        if (EmailManuel != "" && EmailManuel.IsMail())
                        {
                            msg.AddRecipient(EmailManuel);
                        }
                        else
                        {
                            msg.AddRecipient(MetierDebit.MetierCarteClient.GetMembreMail1());
                        }

                        msg.AddAttachment(UMessage.UMessageAttachment.CreateFromFile(rpt.BuildAndRenderToPDF(ContexteMetier, null, crOptions, size, "", true, false, specimen: "SPECIMEN", no: MetierDebit.GetLigVteNoLigVte().Value.ToString())
                            , msg.Subject, null, true), ".pdf");
                        msg.Send(ContexteMetier, "{{mag}}");
                        print = true;
                    }
                    catch (Exception e)
                    {
                        ContexteMetier.Logs.Warning("Erreur d'envoie d'e-mail ticket de service", e);
                    }
                }

                if (!print)
                    rpt.BuildAndRender(ContexteMetier, null, crOptions, null, false, specimen: "SPECIMEN", no: MetierDebit.GetLigVteNoLigVte().Value.ToString()).Print(PrintName);

                return print;
            }
            // No sale line number: nothing is produced and true is returned.
            return true;
        }

        /// <summary>
        /// File-only service ticket built from the stored tracking record; creation, sending,
        /// collection and return dates are short dates or "" when missing; "datepre" repeats the
        /// collection date.
        /// </summary>
        public string _TicketServicePDF(ContexteMetier ContexteMetier, MetierTicketService MetierTicketService, MetierDebit MetierDebit, MetierSuiviService service)
        {
            CustomReport rpt = new CustomReport(ContexteMetier, "TICKET_SERVICE_DEFAUT");
            CustomReportOptions crOptions = new CustomReportOptions();
            crOptions.Set("message", service.GetTSSuivieNoteClients());
            crOptions.Set("titre", MetierTicketService.InfoService.Titre);
            crOptions.Set("texte", MetierTicketService.InfoService.TextTicket);
            crOptions.Set("DateCreation", string.Format("{0:d}", service.GetTSSuivieDateCreation()));
            crOptions.Set("DateEnvoie", service.GetTSSuivieDateEnvoie() == null ? "" : string.Format("{0:d}", service.GetTSSuivieDateEnvoie()));
            crOptions.Set("DateRecuperation", service.GetTSSuivieDateRecuperation() == null ? "" : string.Format("{0:d}", service.GetTSSuivieDateRecuperation()));
            crOptions.Set("DateRetour", service.GetTSSuivieDateRetour() == null ? "" : string.Format("{0:d}", service.GetTSSuivieDateRetour()));
            crOptions.Set("datepre", service.GetTSSuivieDateRecuperation() == null ? "" : string.Format("{0:d}", service.GetTSSuivieDateRecuperation()));
            // The code option holds the tracking record number.
            crOptions.Set("code", service.GetTSSuivieNoTSSuivis() == 0 ? 0 : service.GetTSSuivieNoTSSuivis());
            _InfoMembreToCustomReportOptions(MetierDebit, ref crOptions);
            try
            {
                XRect size = new XRect();
                size.Height = 297;
                size.Width = 80;
                return rpt.BuildAndRenderToPDF(ContexteMetier, null, crOptions, size, "", true, false, specimen: "SPECIMEN", no: MetierDebit.GetLigVteNoLigVte().Value.ToString());
            }
            catch (Exception e)
            {
                ContexteMetier.Logs.Warning("Erreur d'envoie d'e-mail ticket de service", e);
            }
            return "";
        }

        /// <summary>
        /// Adds member identity and the first card code only for card sales; an empty code list
        /// leaves code_client unset.
        /// </summary>
        private void _InfoMembreToCustomReportOptions(MetierDebit Vte, ref CustomReportOptions Opts)
        {
            if (Vte.IsCarte())
            {
                _InfoMembre2ToCustomReportOptions(Vte.MetierCarteClient, ref Opts);
                if (Vte.MetierCarteClient.GetCodes().Count > 0)
                    Opts.Set("code_client", Vte.MetierCarteClient.GetCodes()[0].Code.FormatageCodeBarre());
            }
        }

        /// <summary>
        /// Sets ident, nom and prenom only when the card belongs to a member.
        /// </summary>
        private void _InfoMembre2ToCustomReportOptions(MetierCarteClient Membre, ref CustomReportOptions Opts)
        {
            if (Membre.IsMembre())
            {
                Opts.Set("ident", Membre.GetMembreIdent());
                Opts.Set("nom", Membre.GetMembreNom());
                Opts.Set("prenom", Membre.GetMembrePrenom());
            }
        }

        /// <summary>
        /// Device-only jobs below all follow the same steps: check IsParametrage, instantiate the
        /// class named in the TypePortParam entry, attach CreatePort(), then call Print with the
        /// job's arguments.
        /// </summary>
        public virtual void PrintBandeCaisse(ContexteMetier Source, MetierDebit MetierDebit)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].BandCaisse));
            ePort.Port = CreatePort();
            ePort.Print(Source, MetierDebit);
        }

        public virtual void PrintCheque(ContexteMetier Source, OptionCheque OptionCheque)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].Cheque));
            ePort.Port = CreatePort();
            ePort.Print(Source, OptionCheque);
        }

        public virtual void PrintZ(ContexteMetier Source, DateTime DateDeb, DateTime DateFin, List<string> ListMags, bool TouteCaisse, int CaisseDeb, int CaisseFin, bool RemiseBanque, bool Bons, bool RemiseEs, bool CumuleZ = false)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].Z));
            ePort.Port = CreatePort();
            ePort.Print(Source, DateDeb, DateFin, ListMags, TouteCaisse, CaisseDeb, CaisseFin, RemiseBanque, Bons, RemiseEs, CumuleZ);
        }

        /// <summary>
        /// The drawer opening is counted before the device call, and only when the port is
        /// configured.
        /// </summary>
        public void OpenTiroir(ContexteMetier Source)
        {
            if (!IsParametrage)
                return;

            // The counter is recorded even if the device call then throws.
            piu_Ventes.MetierJourneeVente.CptOpenTiroir(Source);
            OpenTiroirCode(Source);
        }
        protected virtual void OpenTiroirCode(ContexteMetier Source)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].Tiroir));
            ePort.Port = CreatePort();
            ePort.Print(Source, null);
        }

        /// <summary>
        /// Convenience overload wrapping a single log text in a one-item list.
        /// </summary>
        public void PrintLogBand(ContexteMetier Source, string ListLog)
        {
            List<string> list = new List<string>();
            list.Add(ListLog);
            PrintLogBand(Source, list);
        }

        public virtual void PrintLogBand(ContexteMetier Source, List<string> ListLog)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].LogBand));
            ePort.Port = CreatePort();
            ePort.Print(Source, ListLog);
        }

        /// <summary>
        /// Voucher: in mail mode it goes through PrintBonPDF; otherwise the device Bon class gets
        /// the voucher and the store number.
        /// </summary>
        public virtual void PrintBon(ContexteMetier Source, MetierBon Bon, string no_magasin, string Email, MetierDebit MetierDebit = null, bool ForcePhysique = false)
        {
            if (!ForcePhysique && Source.OptionsTicketMail)
            {
                PrintBonPDF(Source, Bon, no_magasin, IsVirtuel || Source.OptionsTicketMail, Email, MetierDebit, PrintName, ForcePhysique);
                return;
            }

            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].Bon));
            ePort.Port = CreatePort();
            ePort.Print(Source, Bon, no_magasin);
        }

        /// <summary>
        /// Renders the voucher report with title and texts, e-mails it when allowed, otherwise
        /// prints; returns true when sent, and true without action when the voucher has no number.
        /// </summary>
        public bool PrintBonPDF(ContexteMetier ContexteMetier, MetierBon Bon, string no_magasin, bool isPostEmail, string EmailManuel, MetierDebit MetierDebit = null, string PrintName = "", bool ForcePhysique = false)
        {
            if (!Bon.GetBonNoBon().HasValue)
                return true;
            // The whole render, send or print, and counting run under the shared static lock.
            lock (TOptionPort.LockObject)
            {
                OptionsBon OptionsBon = ContexteMetier.UserParams.LocalComportement.OptionVente.SelectParamBon(Bon.GetBonTypeBon());
                CustomReportOptions crOptions = new CustomReportOptions();
                CustomReport rpt = new CustomReport(ContexteMetier, "BON_CAISSE_DEFAUT");
                string titre = "";
                // A blank configured title falls back to the description of the voucher type enum
                // value.
                if (OptionsBon.Titre.Trim() == "")
                    titre = EnumDescription.ReturnDescription(Bon.GetBonTypeBon());

                else
                    titre = OptionsBon.Titre.Trim();

                string sDeb = OptionsBon.TextDebutTicket;
                string sFin = OptionsBon.TextFinTicket;
                // Any Cadeau bit switches title and texts to the gift-voucher user parameters,
                // overriding the per-type settings.
                if ((Bon.GetBonFlag() & MetierBon.BonFlag.Cadeau) != 0)
                {
                    titre = ContexteMetier.UserParams.GetString("ParamsBonscadeauxTitrefin").Trim();
                    sDeb = ContexteMetier.UserParams.GetString("ParamsBonscadeauxTextdebutfin").Trim();
                    sFin = ContexteMetier.UserParams.GetString("ParamsBonscadeauxTextFinfin").Trim();
                }

                crOptions.Set("titre", titre);
                crOptions.Set("textedebut", sDeb);
                crOptions.Set("textefin", sFin);

                bool print = false;

                if (isPostEmail && !ForcePhysique && MetierDebit != null && (MetierDebit.IsPostEMail || (EmailManuel != "" && EmailManuel.IsMail())))
                {
                    try
                    {
                        XRect size = new XRect();
                        size.Height = 297;
                        size.Width = 80;
                        UMessage msg = new UMessage();
                        msg.Subject = ContexteMetier.UserParams.GetString("ParamsMessageBonPDFTitre").StringFormat(MetierDebit.MetierJourneeVente.GetEntVteDateVte(), MetierDebit.MetierJourneeVente.GetNomMagasin().StylePrenom(), titre, MetierDebit.MetierJourneeVente.GetNomSociete().StylePrenom());
                        // Percentage vouchers show GetBonP100 as a percent (15 shows as 15.00 %),
                        // others show the amount with the store currency; the date is the validity
                        // date or issue date plus five years.
                        BalisePDF(ContexteMetier, MetierDebit, msg, Bon.IsPourcentage() == false ? Bon.GetBonMontant() : Bon.GetBonP100().Value, Bon.IsPourcentage(), Bon.GetBonDateValidite() ?? Bon.GetBonDateEmis().AddYears(5), Bon.GetBonCode(), Bon.GetBonCode().FormatEan(), "EanBwrP36Tt", Bon.GetBonTypeBon().ToString(), ParametreHTML("bon.html", ContexteMetier.UserParams.LocalComportement.OptionVente.ParamsMessageBonPDF));
                        if (EmailManuel != "" && EmailManuel.IsMail())
                        {
                            msg.AddRecipient(EmailManuel);
                        }
                        else
                        {
                            msg.AddRecipient(MetierDebit.MetierCarteClient.GetMembreMail1());
                        }

                        msg.AddAttachment(UMessage.UMessageAttachment.CreateFromFile(
                            rpt.BuildAndRenderToPDF(ContexteMetier, null, crOptions, size, "", true, false, specimen: "SPECIMEN", no: Bon.GetBonNoBon().ToString())
                            , msg.Subject, null, true), ".pdf");
                        msg.Send(ContexteMetier, "{{mag}}");
                        print = true;
                    }
                    catch (Exception e)
                    {
                        ContexteMetier.Logs.Warning("Erreur d'envoie d'e-mail ticket de bon", e);
                    }
                }

                if (!print)
                    rpt.BuildAndRender(ContexteMetier, null, crOptions, null, false, specimen: "SPECIMEN", no: Bon.GetBonNoBon().ToString()).Print(PrintName);

                // Vouchers configured with the physical support are counted after output, whether
                // it was e-mailed or printed.
                if (OptionsBon.Support == OptionsBon.TSupport.Physique)
                    Bon.CompteImpression(ContexteMetier);

                return print;
            }
        }

        /// <summary>
        /// File-only voucher PDF for the merged download; returns "" when rendering throws.
        /// </summary>
        private string _PrintBonPDF(ContexteMetier ContexteMetier, MetierBon Bon)
        {
            OptionsBon OptionsBon = ContexteMetier.UserParams.LocalComportement.OptionVente.SelectParamBon(Bon.GetBonTypeBon());
            CustomReportOptions crOptions = new CustomReportOptions();
            CustomReport rpt = new CustomReport(ContexteMetier, "BON_CAISSE_DEFAUT");
            string titre = "";
            if (OptionsBon.Titre.Trim() == "")
                titre = EnumDescription.ReturnDescription(Bon.GetBonTypeBon());
            else
                titre = OptionsBon.Titre.Trim();

            string sDeb = OptionsBon.TextDebutTicket;
            string sFin = OptionsBon.TextFinTicket;
            if ((Bon.GetBonFlag() & MetierBon.BonFlag.Cadeau) != 0)
            {
                titre = ContexteMetier.UserParams.GetString("ParamsBonscadeauxTitrefin").Trim();
                sDeb = ContexteMetier.UserParams.GetString("ParamsBonscadeauxTextdebutfin").Trim();
                sFin = ContexteMetier.UserParams.GetString("ParamsBonscadeauxTextFinfin").Trim();
            }

            crOptions.Set("titre", titre);
            crOptions.Set("textedebut", sDeb);
            crOptions.Set("textefin", sFin);
            try
            {
                XRect size = new XRect();
                size.Height = 297;
                size.Width = 80;
                return rpt.BuildAndRenderToPDF(ContexteMetier, null, crOptions, size, "", true, false, specimen: "SPECIMEN", no: Bon.GetBonNoBon().ToString());
            }
            catch (Exception e)
            {
                ContexteMetier.Logs.Warning("Erreur d'envoie d'e-mail ticket de bon", e);
            }
            finally
            {
                // Runs in finally, so a physical-support voucher is counted even when rendering
                // throws.
                if (OptionsBon.Support == OptionsBon.TSupport.Physique)
                    Bon.CompteImpression(ContexteMetier);
            }
            return "";
        }

        public virtual void PrintBonCD(ContexteMetier Source, MetierDebit.ModReg ModReg)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].BonCD));
            ePort.Port = CreatePort();
            ePort.Print(Source, ModReg);
        }

        public virtual void PrintSaisieBarre(ContexteMetier Source, Port.Params.OptionSaisieBarre Params)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].EditSaisieBarre));
            ePort.Port = CreatePort();
            ePort.Print(Source, Params);
        }

        /// <summary>
        /// Copies four user print settings (criteria display, code and label display, criteria
        /// sort) into the edition options before dispatching to the web edition class.
        /// </summary>
        public virtual void PrintSaisieBarreWeb(ContexteMetier Source, Port.Params.OptionSaisieBarre Params)
        {
            if (!IsParametrage)
                return;

            // The stored integer is cast to the display-mode enum without range checking.
            Params.OptionsEdition.AffichageCriteres = (Port.Params.ModesAffichageCritere)Params.UserParams.GetInt32("optionsprintdeclinaisonmodele");

            Params.OptionsEdition.AfficherCodeModele = Params.UserParams.GetBool("optionsprintcodemodele");
            Params.OptionsEdition.AfficherLibelleModele = Params.UserParams.GetBool("optionsprintlibellemodele");

            Params.OptionsEdition.TriCriteres = (Port.Params.ModesTriAffichageCritere)Params.UserParams.GetInt32("optionsprinttrienmodele");


            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].EditSaisieBarreWeb));
            ePort.Port = CreatePort();
            ePort.Print(Source, Params);
        }


        public virtual void PrintEtiquetteBon(ContexteMetier Source, OptionBons OptionsBons)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].EtiquetteBons));
            ePort.Port = CreatePort();
            ePort.Print(Source, OptionsBons);
        }

        public virtual void PrintEtiquetteClient(ContexteMetier Source, OptionClients OptionClients)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].EtiquetteClient));
            ePort.Port = CreatePort();
            ePort.Print(Source, OptionClients);
        }

        public virtual void PrintEtiquetteCarteInterne(ContexteMetier Source, string No_CP_Carte)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].EtiquetteCarteInterne));
            ePort.Port = CreatePort();
            ePort.Print(Source, No_CP_Carte);
        }

        public virtual void EditionDesVente(ContexteMetier Source, DateTime DateDeb, DateTime DateFin, List<string> ListMags, bool TouteCaisse, int CaisseDeb, int CaisseFin, bool EditLibelle, bool FiltreH, DateTime HeureDeb, DateTime HeureFin, bool FiltreD, long CodeDeb, long CodeFin)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].EditionDesVente));
            ePort.Port = CreatePort();
            ePort.Print(Source, DateDeb, DateFin, ListMags, TouteCaisse, CaisseDeb, CaisseFin, EditLibelle, FiltreH, HeureDeb, HeureFin, FiltreD, CodeDeb, CodeFin);
        }

        public virtual void MessageDefectueur(ContexteMetier Source, string Message, string Code)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].MessageDefectueux));
            ePort.Port = CreatePort();
            ePort.Print(Source, Message, Code);
        }

        public virtual void TestImpressionTicket(ContexteMetier Source)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].TestImpressionTicket));
            ePort.Port = CreatePort();
            ePort.Print(Source);
        }

        public virtual void TestImpressionEltron(ContexteMetier Source)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].TestImpressionEltron));
            ePort.Port = CreatePort();
            ePort.Print(Source);
        }

        public virtual void ImpressionTransfert(ContexteMetier Source, Port.Params.OptionSaisieBarre OptionSaisieBarre)
        {
            if (!IsParametrage)
                return;

            IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].ImpressionTransfert));
            ePort.Port = CreatePort();
            ePort.Print(Source, OptionSaisieBarre);

        }

        /// <summary>
        /// Index into the ParamPort table; the base throws, so every configured subclass must
        /// override it before any device job runs.
        /// </summary>
        public virtual TypePortParam TypePortParam 
        { 
            get 
            {
                throw new Exception("Vous devez implémenter TypePortParam".Translate());
            }
        }

        /// <summary>
        /// Reservation documents: with ImpreReservationTicket set, the configured ticket class
        /// prints them and null is returned; otherwise every known order type is rendered into one
        /// formatter, which is returned.
        /// </summary>
        public virtual CustomReportFormater ImpressionReservation(ContexteMetier ContexteMetier, Dictionary<piu_Ventes.CdeClient.MetierCdeClient.TypeCdeClient, List<string>> nosByType)
        {
            // Returns null only when the port is unconfigured and ticket printing of reservations
            // is requested.
            if (!IsParametrage && ContexteMetier.UserParams.GetBool("ImpreReservationTicket"))
                return null;

            // The formatter adds the SPECIMEN watermark in isolated or school cash-register mode.
            CustomReportFormater rts = new CustomReportFormater(ContexteMetier.IsolatedMode || ContexteMetier.ModeEcoleCaisse, "SPECIMEN");

            if (ContexteMetier.UserParams.GetBool("ImpreReservationTicket"))
            {
                IEditPort ePort = (IEditPort)Activator.CreateInstance(Type.GetType(ParamPort.OptionPort.Assembly[(int)TypePortParam].ImpressionReservation));
                ePort.Port = CreatePort();
                ePort.Print(ContexteMetier, nosByType);
            }
            else
            {
                // One report per order type, built from that type's numbers and appended to the
                // shared formatter in dictionary order.
                foreach (KeyValuePair<piu_Ventes.CdeClient.MetierCdeClient.TypeCdeClient, List<string>> kvp in nosByType)
                {
                    string template = null;
                    switch (kvp.Key)
                    {
                        case piu_Ventes.CdeClient.MetierCdeClient.TypeCdeClient.Devis:
                            template = "BON_DEVIS_CLIENT";
                            break;
                        case piu_Ventes.CdeClient.MetierCdeClient.TypeCdeClient.InternetBon:
                            template = "INTERNET_CDE_BONCDE";
                            break;
                        case piu_Ventes.CdeClient.MetierCdeClient.TypeCdeClient.BonCommande:
                            template = "BON_COMMANDE_CLIENT";
                            break;
                        case piu_Ventes.CdeClient.MetierCdeClient.TypeCdeClient.BonReservation:
                            template = "BON_RESERVATION_CLIENT";
                            break;
                    }

                    // Order types without a template are skipped.
                    if (template != null)
                    {
                        CustomReport rpt = new CustomReport(ContexteMetier, template);
                        rpt.Build(ContexteMetier, null, null, kvp.Value.ToArray());
                        rpt.RenderInto(ContexteMetier, rts);
                    }
                }
            }

            // Ticket mode yields no formatter for the caller to show.
            if (ContexteMetier.UserParams.GetBool("ImpreReservationTicket"))
                return null;

            return rts;
        }

        #region PrivateGestion

        /// <summary>
        /// Printer name used by every PDF fallback print call in this class.
        /// </summary>
        private string PrintName = "Microsoft Print to PDF";

        /// <summary>
        /// Public value defaulting to 1000; it is not read within this class.
        /// </summary>
        public int TimeOut = 1000;

        /// <summary>
        /// Fills msg.BigBody from an HTML template by replacing #...# markers with store, ticket,
        /// amount, date, number and card data, then attaches store logos and a barcode image as
        /// linked resources.
        /// </summary>
        public static void BalisePDF(ContexteMetier ctx, MetierDebit md, UMessage msg, decimal? montant, bool MontantP100, DateTime datedevalidation, string num, string codebarre, string fontbarre, string typebon, string parametre)
        {
            // Decimal count used for all line, total and cumulative amounts: with 2, 12.5 shows as
            // "12.50" followed by the currency symbol.
            int decimAfficheTicket = ctx.UserParams.LocalComportement.TailleDecimal;
            SystemCaches.CacheMagasins systemCacheMagasins = ctx.UserParams.SystemCache.Magasins;
            // Store data (address, mail, site, logos, currency symbol) comes from the system cache
            // for the sale's store code, 0 when missing.
            SystemCaches.Magasin ma = systemCacheMagasins.GetByCode(md.MetierJourneeVente.GetCodeMagasin().GetValueOrDefault(), true);
            StringBuilder sticket = new StringBuilder();
            StringBuilder sticketcadeaux = new StringBuilder();
            // In school mode a red Spécimen heading opens both the priced and the gift versions
            // and closes them again further down.
            if (md.GetModeEcole().GetValueOrDefault())
            {
                sticket.AppendLine("<h1 style=\"color : red\">Spécimen</h1>");
                sticketcadeaux.AppendLine("<h1 style=\"color : red\">Spécimen</h1>");
            }

            // Détail ticket
            sticket.AppendLine("<div class=\"groupdetail\" style=\"margin-top: 1em;padding-bottom: 1em;border-top: 1px rgba(155, 155, 155, 0.5) solid;\"><table><tbody class=\"detail\">");
            // The total shown is the sum of actual priced line amounts, not a stored sale total.
            decimal totalPVT = 0;
            foreach (MetierDebit.DetVte dtvt in md.GetDetVtes())
            {
                sticket.AppendLine("<tr>");
                sticket.AppendLine(string.Format("<td class=\"descriptif\" style=\"font-size: 90%;width:100%;padding-top: 1em;\">{0}</td>", dtvt.FormatDescriptif()));
                sticket.AppendLine(string.Format("<td class=\"qte\" style=\"text-align: right;white-space: nowrap;padding-left: 1em;padding-top: 1em;\">{0}</td>", dtvt.QT_Vte));
                sticket.AppendLine(string.Format("<td class=\"pvt\" style=\"text-align: right;white-space: nowrap;padding-left: 1em;padding-top: 1em;\">{0}</td>", string.Format("{0:n" + decimAfficheTicket + "} {1}", dtvt.PVTTTC_Reel, ma.SymboleMonnaie)));
                sticket.AppendLine("</tr>");
                totalPVT = totalPVT + dtvt.PVTTTC_Reel;
            }

            sticket.AppendLine("</tbody></table></div>");

            // Ligne total
            sticket.AppendLine(string.Format("<div class=\"totalticket\" style=\"text-align: right;font-size: 120%;font-weight: bold;padding: 1em 0;border-top: 1px rgba(155, 155, 155, 0.5) solid;border-bottom: 1px rgba(155, 155, 155, 0.5) solid;\"><span class=\"titretotal\" style=\"padding-right: 1em;\">Total : </span>{0}</div>", string.Format("{0:n" + decimAfficheTicket + "} {1}", totalPVT, ma.SymboleMonnaie)));


            // Report réglement
            sticket.AppendLine("<div class=\"groupreglement\" style=\"padding-bottom: 1em\">");
            remiseBalisePDF(ctx, md, sticket, ma, true);
            remiseBalisePDF(ctx, md, sticket, ma, false);
            sticket.AppendLine("</div>");

            // Détail ticket cadeaux
            sticketcadeaux.AppendLine("<div class=\"groupdetail\" style=\"margin-top: 1em;padding: 1em 0;border-top: 1px rgba(155, 155, 155, 0.5) solid;\"><table><tbody class=\"detail\">");
            // The gift version lists descriptions and quantities only, with no prices, total or
            // payments.
            foreach (MetierDebit.DetVte dtvt in md.GetDetVtes())
            {
                sticketcadeaux.AppendLine("<tr style=\"padding: 1em 0\">");
                sticketcadeaux.AppendLine(string.Format("<td class=\"descriptif\" style=\"font-size: 90%;width:100%;padding-top: 1em;\">{0}</td>", dtvt.FormatDescriptif()));
                sticketcadeaux.AppendLine(string.Format("<td class=\"qte\" style=\"text-align: right;white-space: nowrap;padding-left: 1em;padding-top: 1em;\">{0}</td>", dtvt.QT_Vte));
                sticketcadeaux.AppendLine("</tr>");
            }

            sticketcadeaux.AppendLine("</tbody></table></div>");



            if (md.GetModeEcole().GetValueOrDefault())
            {
                sticket.AppendLine("<h1 style=\"color : red\">Spécimen</h1>");
                sticketcadeaux.AppendLine("<h1 style=\"color : red\">Spécimen</h1>");
            }

            // These values become CSS display values, so empty mail or site fields and stores
            // without logos hide their blocks.
            string emailfile = ma.EMail != "" ? "initial" : "none";
            string webfile = ma.Web != "" ? "initial" : "none";
            string logofile = ma.LogosMagasin.Length != 0 ? "initial" : "none";

            // Replacements run in order on the template; markers absent from the template are
            // ignored.
            string bodytemplate = parametre
                .Replace("#magasin#", md.MetierJourneeVente.GetNomMagasin().StylePrenom())
                .Replace("#adresse#", new string[] { ma.Adresse1, ma.Adresse2, ma.Adresse3 }.SansChaineVide())
                .Replace("#ville#", new string[] { ma.CodePostal, ma.Ville }.SansChaineVide())
                .Replace("#mail#", ma.EMail)
                .Replace("#ticket#", sticket.ToString())
                .Replace("#ticketcadeaux#", sticketcadeaux.ToString())
                .Replace("#maildisplay#", emailfile)
                .Replace("#site#", ma.Web)
                .Replace("#sitedisplay#", webfile)
                .Replace("#num#", num)
                .Replace("#logodisplay#", logofile)
                .Replace("#typedebon#", typebon);

            // #montant# gets the amount as currency with 2 decimals, or as a percent when
            // MontantP100 (15 becomes 0.15, shown as 15.00 %); null gives an empty value; school
            // mode wraps it in red Spécimen headings.
            string montantout = bodytemplate.Replace("#montant#", (md.GetModeEcole().GetValueOrDefault() ? "<h1 style=\"color : red\">Spécimen</h1>" : "") + (montant == null ? "" : (MontantP100 ? string.Format("{0:p}", montant.Value / 100) : string.Format("{0:n2} {1}", montant.Value, ma.SymboleMonnaie))) + (md.GetModeEcole().GetValueOrDefault() ? "<h1 style=\"color : red\">Spécimen</h1>" : ""));
            string validiteout = montantout.Replace("#datedevalidation#", string.Format("{0:d}", datedevalidation)).Replace("#societe#", md.MetierJourneeVente.GetNomSociete().StylePrenom());
            // Card sales fill the card markers and keep the client block by deleting only its two
            // markers.
            if (md.IsCarte())
            {
                // Only the first card code fills #codecarte#; the loop breaks after one pass.
                foreach (MetierCarteClient.CodeCarte codeout in md.MetierCarteClient.GetCodes())
                {
                    validiteout = validiteout.Replace("#codecarte#", codeout.Code.Trim());
                    break;
                }
                validiteout = validiteout.Replace("#pointcarte#", string.Format("{0}", md.MetierCarteClient.GetCarteClientNPoint()))
                    .Replace("#cumulcarte#", string.Format("{0:n" + decimAfficheTicket + "} {1}", md.MetierCarteClient.GetCarteClientVente(), ma.SymboleMonnaie))
                    .Replace("#remisecarte#", string.Format("{0:p}", md.MetierCarteClient.GetCarteClientPRemise() / 100))
                    .Replace("#passagecarte#", string.Format("{0}", md.MetierCarteClient.GetCarteClientNPassage())).Replace("#datevaliditecarte#", md.MetierCarteClient.GetCarteClientDateValidite().HasValue ? string.Format("{0:d}", md.MetierCarteClient.GetCarteClientDateValidite()) : "");
                if (md.IsMembre())
                {
                    validiteout = validiteout.Replace("#nom#", md.MetierCarteClient.GetMembreNom().StylePrenom()).Replace("#prenom#", md.MetierCarteClient.GetMembrePrenom().StylePrenom()).Replace("#ident#", md.MetierCarteClient.GetMembreIdent());
                }
                validiteout = validiteout.Replace("#clientdeb#", "");
                validiteout = validiteout.Replace("#clientfin#", "");
            }
            else
            {
                // Non-card sales remove the client block from #clientdeb# through #clientfin#,
                // plus one more character.
                int debut = validiteout.IndexOf("#clientdeb#");
                int fin = validiteout.IndexOf("#clientfin#");
                if (debut >= 0 && fin >= 0)
                {
                    // The removed length is the gap plus the 11-character end marker plus 1: with
                    // debut 10 and fin 30, 32 characters go. An end marker before the start marker
                    // leaves the text unchanged.
                    if (debut <= fin)
                        validiteout = validiteout.Remove(debut, (fin - debut) + "#clientfin#".Length + 1);
                }
            }
            msg.BigBody = validiteout;
            // Logos are attached as logo1, logo2 and so on, in the order stored for the store,
            // each read from the photo store by its numeric identifier.
            int count = 1;
            foreach (string photo in ma.LogosMagasin)
            {
                msg.AddLinkedResource(UMessage.UMessageAttachment.CreateFromStream(MetierSequencePhoto.GetPhotoStream(ctx, Convert.ToUInt64(photo)), "logo" + count, null), ".jpg");
                count++;
            }
            // The barcode image is attached under the name "barre".
            msg.AddLinkedResource(UMessage.UMessageAttachment.CreateFromStream(ToBarre(codebarre, fontbarre), "barre", null), ".jpg");
        }

        /// <summary>
        /// Appends one payment section to the ticket HTML: remise=true lists discounts and "rb"
        /// payments, remise=false lists the rest, so each payment line appears in exactly one
        /// section.
        /// </summary>
        private static void remiseBalisePDF(ContexteMetier ctx, MetierDebit md, StringBuilder sticket, SystemCaches.Magasin ma, bool remise)
        {
            StringBuilder sremise = new StringBuilder();
            int decimAfficheTicket = ctx.UserParams.LocalComportement.TailleDecimal;
            int nb = 0;
            sremise.AppendLine(string.Format("<div class=\"titretype\" style=\"font-size: 100%;padding-top: 1em;font-weight: 600;font-style: italic;\">{0}</div><table><tbody class=\"reglement\">", remise ? "Remise(s) accordée(s) déjà déduite(s)" : "Réglement(s) réalisé(s)"));
            foreach (MetierDebit.ModReg modreg in md.GetModRegs(true))
            {
                // The type comparison ignores case, so "RB" and "rb" are treated alike.
                if (remise && (modreg.IsRemise || modreg.Type_Reg.ToLower() == "rb") || !remise && (!modreg.IsRemise && modreg.Type_Reg.ToLower() != "rb"))
                {
                    // Only the text after the first '-' of the long label is shown: "X-Label-Y"
                    // gives "Label-Y"; a label without '-' is shown whole.
                    string[] split = modreg.LibelleLongReg.Split(new char[] { '-' }, 2);
                    if (split.Length > 1)
                        split[0] = split[1];

                    // When the masked behaviour bits equal the tested value and the amount is
                    // negative, the label becomes "Rendu monnaie".
                    if (((int)modreg.ComportementReglement & 0x7F80000) == 0x200000 && modreg.Rg < 0)
                        split[0] = "Rendu monnaie";

                    sremise.AppendLine("<tr>");
                    sremise.AppendLine(string.Format("<td class=\"libelleReg\" style=\"width: 100%;padding-top: 1em;\">{0}</td>", split[0]));
                    MetierBon m = modreg.GetMetierRetourBon();
                    if (m == null)
                        m = modreg.GetMetierEmissionBon();

                    // Complement column: the deferred date if any; else, for a nonzero currency
                    // value, its label or the formatted value; else the code of the returned or
                    // issued voucher; else empty.
                    sremise.AppendLine(string.Format("<td class=\"complement\" style=\"min-width: 40%;white-space: nowrap;padding-left: 1em;padding-top: 1em;\">{0}</td>", modreg.Date_Dif != null ? modreg.Date_Dif.Value.ToString("d") : (modreg.ValeurDevise.GetValueOrDefault() != 0 ? (modreg.LibelleDevise ?? string.Format(" {0:n" + decimAfficheTicket + "}", modreg.ValeurDevise.Value)) ?? "" : m?.GetBonCode() ?? "")));
                    sremise.AppendLine(string.Format("<td class=\"montantrg\" style=\"text-align: right;white-space: nowrap;padding-left: 1em;padding-top: 1em;;\">{0}</td>", string.Format("{0:n" + decimAfficheTicket + "} {1}", modreg.Rg, ma.SymboleMonnaie)));
                    sremise.AppendLine("</tr>");
                    nb++;
                }
            }
            sremise.AppendLine("</tbody></table>");
            // A section with no matching lines is dropped, heading included.
            if (nb != 0)
                sticket.Append(sremise);
        }

        /// <summary>
        /// Draws the given text in the given barcode font, size 50, centred on a white 400×80
        /// bitmap, and returns it as a JPEG stream rewound to 0; the caller owns the stream.
        /// </summary>
        public static Stream ToBarre(string codebarre, string fontbarre)
        {
            Bitmap bitmap = new Bitmap(400, 80);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (StringFormat format = new StringFormat())
            using (Font font = new Font(fontbarre, 50, FontStyle.Regular))
            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                graphics.Clear(Color.White);
                // The centre point (200, 43) is the bitmap's horizontal middle and about its
                // vertical middle.
                graphics.DrawString(codebarre, font, brush, new PointF(200, 43), format);
            }
            MemoryStream stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Jpeg);
            bitmap.Dispose();
            // Rewinding lets the attachment reader start from the first byte just written.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Returns the configured HTML when not empty; only an empty string loads the default
        /// template from the Port assembly's embedded resource "Port." plus the file name, and a
        /// null value is returned as is.
        /// </summary>
        public static string ParametreHTML(string nomfile, string Parametre)
        {
            string parametrehtml;
            if (Parametre == "")
            {
                var assembly = Assembly.Load("Port");
                using (var sr = new StreamReader(assembly.GetManifestResourceStream("Port." + nomfile)))
                {
                    parametrehtml = sr.ReadToEnd();
                }
            }
            else
                return Parametre;

            return parametrehtml;
        }

        /// <summary>
        /// Connectivity check for the port; the base reports false.
        /// </summary>
        public virtual bool TestPort()
        {
            return false;
        }

        #endregion
    }
}
