/*
 * Unit tests fix how GuarantingBalanceHelper offsets invoices against credit notes, using
 * in-memory FinancialDocument objects whose Amount and State the helper is expected to change in
 * place. The pairwise call ApplyCreditNote lowers the invoice Amount, marks a fully covered
 * invoice Forgiven and a used-up credit note Compensated, and returns the credit still unused.
 * Passing that leftover back in lets one credit note spread across several invoices. The list
 * calls repeat this carry over whole collections, either in list order, split into groups of
 * matching deadline, dossier and supplier, or from one mixed list. Each test builds its own
 * documents, so no state is shared between tests.
 */
namespace Guaranting.Tests
{
    using System;
    using System.Collections.Generic;
    using Fenlalio.CommonLibrary.Common;

    using AlneDex.Archive.Client;
    using AlneDex.Entities.Marketplace;
    using AlneDex.Entities.Marketplace.Guaranting;
    using AlneDex.Entities.Marketplace.Tendering;

    using NUnit.Framework;
       
    using Assert = NUnit.Framework.Assert;
   
    /// <summary>
    /// Every test starts from Registered documents, so any other State seen afterwards was set by
    /// the helper. In every assertion on a credit note, its Amount keeps its starting value: how
    /// much of it is used shows only in its State and in the returned remainder, never in the
    /// credit note itself.
    /// </summary>
    [TestFixture]
    public class CreditNoteTests
    {

        /// <summary>
        /// A credit note equal to the invoice: 10 - 10 leaves the invoice at 0 and nothing over, so
        /// both documents reach their closed states.
        /// </summary>
        [Test]
        public void DeductCreditNoteSimple()
        {
            decimal invoiceAmount = 10;
            decimal creditNoteAmount = 10;
           
            FinancialDocument invoice = new FinancialDocument { Amount = invoiceAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            // Type decides each document's role; DeductWrongType shows that swapping the types on
            // these two objects makes the call throw.
            FinancialDocument creditNote = new FinancialDocument { Amount = creditNoteAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote };

            // With no third argument the whole credit note Amount, here 10, is taken as the credit
            // on hand.
            decimal? remainingCredit = GuarantingBalanceHelper.ApplyCreditNote(invoice, creditNote);

            // The invoice is paid down in place to 0, and reaching exactly zero is what moves it
            // to Forgiven.
            Assert.AreEqual(0, invoice.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice.State);
            // The credit note keeps its Amount of 10 even though it is fully used; only its State
            // records that.
            Assert.AreEqual(10, creditNote.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote.State);
            // The return is nullable, yet for a completed offset the expected value is a plain 0,
            // not null.
            Assert.AreEqual(0,remainingCredit);


        }

        /// <summary>
        /// A credit note smaller than the invoice: 10 - 5 leaves 5 owed, so the invoice stays open
        /// while the credit is fully spent.
        /// </summary>
        [Test]
        public void DeductCreditNoteSmall()
        {
            decimal invoiceAmount = 10;
            decimal creditNoteAmount = 5;

            FinancialDocument invoice = new FinancialDocument { Amount = invoiceAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument creditNote = new FinancialDocument { Amount = creditNoteAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote };

            decimal? remainingCredit = GuarantingBalanceHelper.ApplyCreditNote(invoice, creditNote);

            Assert.AreEqual(5, invoice.Amount);
            // A partly paid invoice keeps its Registered state; Forgiven is kept for an invoice
            // brought to 0.
            Assert.AreEqual(FinancialDocumentStateEnum.Registered, invoice.State);
            Assert.AreEqual(5, creditNote.Amount);
            // The credit note is Compensated because all 5 of it went into the invoice, with
            // nothing left to carry.
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote.State);
            Assert.AreEqual(0, remainingCredit);


        }

        /// <summary>
        /// A credit note larger than the invoice: 14 - 10 clears the invoice and leaves 4 of credit
        /// unused.
        /// </summary>
        [Test]
        public void DeductCreditNoteBig()
        {
            decimal invoiceAmount = 10;
            decimal creditNoteAmount = 14;

            FinancialDocument invoice = new FinancialDocument { Amount = invoiceAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument creditNote = new FinancialDocument { Amount = creditNoteAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote };

            decimal? remainingCredit = GuarantingBalanceHelper.ApplyCreditNote(invoice, creditNote);

            Assert.AreEqual(0, invoice.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice.State);
            Assert.AreEqual(14, creditNote.Amount);
            // Because 4 remains, the credit note stays Registered; it would reach Compensated only
            // once a later call uses that remainder up.
            Assert.AreEqual(FinancialDocumentStateEnum.Registered, creditNote.State);
            // The leftover 4 is what a caller passes as the third argument of the next
            // ApplyCreditNote call for the same credit note.
            Assert.AreEqual(4, remainingCredit);
        }

       

        /// <summary>
        /// Negative amounts on both documents are refused with a GuarantingException rather than
        /// processed as a reversed offset.
        /// </summary>
        [Test]
        public void DeductNegative()
        {
            decimal invoiceAmount = -10;
            decimal creditNoteAmount = -10;

            FinancialDocument invoice = new FinancialDocument { Amount = invoiceAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument creditNote = new FinancialDocument { Amount = creditNoteAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote };


            // The lambda defers the call so Assert.Throws can catch the exception; no state is
            // asserted after the throw.
            Assert.Throws<GuarantingException>( () => GuarantingBalanceHelper.ApplyCreditNote(invoice, creditNote));
        }

        /// <summary>
        /// The documents are built with swapped types, an invoice-typed credit and a credit-typed
        /// invoice, and the call must reject them even though the amounts are valid.
        /// </summary>
        [Test]
        public void DeductWrongType()
        {
            decimal invoiceAmount = 10;
            decimal creditNoteAmount = 10;

            FinancialDocument invoice = new FinancialDocument { Amount = invoiceAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote };
            FinancialDocument creditNote = new FinancialDocument { Amount = creditNoteAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };


            Assert.Throws<GuarantingException>(() => GuarantingBalanceHelper.ApplyCreditNote(invoice, creditNote));
        }

        /// <summary>
        /// One credit note of 10 spread over two invoices of 5 by chaining two ApplyCreditNote
        /// calls through the returned remainder.
        /// </summary>
        [Test]
        public void DeductRemainingCreditSimple()
        {
            decimal invoiceAmount1 = 5;
            decimal invoiceAmount2 = 5;
            decimal creditNoteAmount = 10;

            FinancialDocument invoice1 = new FinancialDocument { Amount = invoiceAmount1, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument invoice2 = new FinancialDocument { Amount = invoiceAmount2, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument creditNote = new FinancialDocument { Amount = creditNoteAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote };

            // Starts as null; the first call below is made without it, so the full credit note
            // Amount is used there.
            decimal? remainingCredit = null;

            // First step: 10 - 5 pays off invoice1 and returns 5 still available.
            remainingCredit = GuarantingBalanceHelper.ApplyCreditNote(invoice1, creditNote);

            Assert.AreEqual(0, invoice1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice1.State);
            Assert.AreEqual(10, creditNote.Amount);
            // Still Registered after the first step because 5 of its credit is unused.
            Assert.AreEqual(FinancialDocumentStateEnum.Registered, creditNote.State);
            Assert.AreEqual(5, remainingCredit);

            // Passing remainingCredit makes the call draw on the 5 left over instead of the
            // unchanged Amount of 10; 5 - 5 then clears invoice2 and uses the credit up.
            remainingCredit = GuarantingBalanceHelper.ApplyCreditNote(invoice2, creditNote, remainingCredit);

            Assert.AreEqual(0, invoice2.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice2.State);
            Assert.AreEqual(10, creditNote.Amount);
            // Compensated only now, after the carried remainder reached 0.
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote.State);
            Assert.AreEqual(0, remainingCredit);


        }

        /// <summary>
        /// A credit note of 6 against two invoices of 5: it clears the first and only partly pays
        /// the second.
        /// </summary>
        [Test]
        public void DeductRemainingCreditSmall()
        {
            decimal invoiceAmount1 = 5;
            decimal invoiceAmount2 = 5;
            decimal creditNoteAmount = 6;

            FinancialDocument invoice1 = new FinancialDocument { Amount = invoiceAmount1, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument invoice2 = new FinancialDocument { Amount = invoiceAmount2, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument creditNote = new FinancialDocument { Amount = creditNoteAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote };

            decimal? remainingCredit = null;

            // 6 - 5 clears invoice1 and returns 1.
            remainingCredit = GuarantingBalanceHelper.ApplyCreditNote(invoice1, creditNote);

            Assert.AreEqual(0, invoice1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice1.State);
            Assert.AreEqual(6, creditNote.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Registered, creditNote.State);
            Assert.AreEqual(1, remainingCredit);

            // With the carried 1, invoice2 goes from 5 to 4 and the credit is exhausted, so the
            // return is 0.
            remainingCredit = GuarantingBalanceHelper.ApplyCreditNote(invoice2, creditNote, remainingCredit);

            Assert.AreEqual(4, invoice2.Amount);
            // Invoice2 still owes 4, so it stays Registered while the credit note is Compensated.
            Assert.AreEqual(FinancialDocumentStateEnum.Registered, invoice2.State);
            Assert.AreEqual(6, creditNote.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote.State);
            Assert.AreEqual(0, remainingCredit);


        }


        /// <summary>
        /// A credit note of 20 against two invoices of 5 leaves credit over after both.
        /// </summary>
        [Test]
        public void DeductRemainingCreditBig()
        {
            decimal invoiceAmount1 = 5;
            decimal invoiceAmount2 = 5;
            decimal creditNoteAmount = 20;

            FinancialDocument invoice1 = new FinancialDocument { Amount = invoiceAmount1, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument invoice2 = new FinancialDocument { Amount = invoiceAmount2, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument creditNote = new FinancialDocument { Amount = creditNoteAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote };

            decimal? remainingCredit = null;

            // 20 - 5 clears invoice1 and returns 15.
            remainingCredit = GuarantingBalanceHelper.ApplyCreditNote(invoice1, creditNote);

            Assert.AreEqual(0, invoice1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice1.State);
            Assert.AreEqual(20, creditNote.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Registered, creditNote.State);
            Assert.AreEqual(15, remainingCredit);

            // 15 - 5 clears invoice2 and returns 10.
            remainingCredit = GuarantingBalanceHelper.ApplyCreditNote(invoice2, creditNote, remainingCredit);

            Assert.AreEqual(0, invoice2.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice2.State);
            Assert.AreEqual(20, creditNote.Amount);
            // With 10 still unused the credit note stays Registered, and its Amount remains 20
            // throughout.
            Assert.AreEqual(FinancialDocumentStateEnum.Registered, creditNote.State);
            Assert.AreEqual(10, remainingCredit);


        }

        /// <summary>
        /// Same figures as DeductRemainingCreditSimple, but the list call does the chaining of the
        /// remainder itself.
        /// </summary>
        [Test]
        public void DeductListSimple()
        {
            decimal invoiceAmount1 = 5;
            decimal invoiceAmount2 = 5;
            decimal creditNoteAmount = 10;

            FinancialDocument invoice1 = new FinancialDocument { Amount = invoiceAmount1, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument invoice2 = new FinancialDocument { Amount = invoiceAmount2, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument creditNote = new FinancialDocument { Amount = creditNoteAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote };

            // Invoices are added in order; the expected figures assume invoice1 is paid before
            // invoice2.
            List<FinancialDocument> invoices = new List<FinancialDocument>();
            invoices.Add(invoice1);
            invoices.Add(invoice2);

            List<FinancialDocument> creditNotes = new List<FinancialDocument>();
            creditNotes.Add(creditNote);

            // Unlike ApplyCreditNote this returns a non-nullable decimal, the credit left after
            // every invoice has been served.
            decimal remainingCredit = GuarantingBalanceHelper.ApplyCreditNoteList(invoices, creditNotes);

            // Credit 10 over invoices 5 and 5: both reach 0 and are Forgiven, the credit note is
            // Compensated, and 0 is left.
            Assert.AreEqual(0, invoice1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice1.State);
            Assert.AreEqual(0, invoice2.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice2.State);
            Assert.AreEqual(10, creditNote.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote.State);
            Assert.AreEqual(0, remainingCredit);



        }

        /// <summary>
        /// Credit 6 over invoices 5 and 5, traced as 6 - 5 = 1 on invoice1, then invoice2 5 - 1 =
        /// 4.
        /// </summary>
        [Test]
        public void DeductListSmall()
        {
            decimal invoiceAmount1 = 5;
            decimal invoiceAmount2 = 5;
            decimal creditNoteAmount = 6;

            FinancialDocument invoice1 = new FinancialDocument { Amount = invoiceAmount1, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument invoice2 = new FinancialDocument { Amount = invoiceAmount2, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument creditNote = new FinancialDocument { Amount = creditNoteAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote };

            List<FinancialDocument> invoices = new List<FinancialDocument>();
            invoices.Add(invoice1);
            invoices.Add(invoice2);

            List<FinancialDocument> creditNotes = new List<FinancialDocument>();
            creditNotes.Add(creditNote);

            decimal remainingCredit = GuarantingBalanceHelper.ApplyCreditNoteList(invoices, creditNotes);

            Assert.AreEqual(0, invoice1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice1.State);
            // Only the second invoice is left partly paid, which shows invoices are taken in list
            // order and not split evenly.
            Assert.AreEqual(4, invoice2.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Registered, invoice2.State);
            Assert.AreEqual(6, creditNote.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote.State);
            // The whole credit went into the invoices, so the list call returns 0.
            Assert.AreEqual(0, remainingCredit);


        }

        /// <summary>
        /// Credit 20 over invoices 5 and 5: both are cleared, 20 - 10 = 10 is returned and the
        /// credit note stays Registered.
        /// </summary>
        [Test]
        public void DeductListBig()
        {
            decimal invoiceAmount1 = 5;
            decimal invoiceAmount2 = 5;
            decimal creditNoteAmount = 20;

            FinancialDocument invoice1 = new FinancialDocument { Amount = invoiceAmount1, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument invoice2 = new FinancialDocument { Amount = invoiceAmount2, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument creditNote = new FinancialDocument { Amount = creditNoteAmount, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote };

            List<FinancialDocument> invoices = new List<FinancialDocument>();
            invoices.Add(invoice1);
            invoices.Add(invoice2);

            List<FinancialDocument> creditNotes = new List<FinancialDocument>();
            creditNotes.Add(creditNote);

            decimal remainingCredit = GuarantingBalanceHelper.ApplyCreditNoteList(invoices, creditNotes);

            Assert.AreEqual(0, invoice1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice1.State);
            Assert.AreEqual(0, invoice2.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice2.State);
            Assert.AreEqual(20, creditNote.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Registered, creditNote.State);
            Assert.AreEqual(10, remainingCredit);


        }

        /// <summary>
        /// The second credit note starts on what the first left of the first invoice, and carries
        /// its own remainder to the second invoice.
        /// </summary>
        [Test]
        public void DeductListTwoCreditNotes()
        {
            // Invoices of 5 and 5 against credit notes of 3 and 4, totalling 7 of credit for 10
            // owed.
            FinancialDocument invoice1 = new FinancialDocument { Amount = 5, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument invoice2 = new FinancialDocument { Amount = 5, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice };
            FinancialDocument creditNote1 = new FinancialDocument { Amount = 3, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote };
            FinancialDocument creditNote2 = new FinancialDocument { Amount = 4, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote };

            // Trace: creditNote1 takes invoice1 from 5 to 2 and is spent; creditNote2 finishes
            // invoice1 with 2 of its 4, then carries 2 to invoice2, taking it from 5 to 3.
            decimal remainingCredit = GuarantingBalanceHelper.ApplyCreditNoteList(new List<FinancialDocument> { invoice1, invoice2 }, new List<FinancialDocument> { creditNote1, creditNote2 });

            Assert.AreEqual(0, invoice1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice1.State);
            // 10 owed minus 7 of credit leaves the 3 still due on invoice2.
            Assert.AreEqual(3, invoice2.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote1.State);
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote2.State);
            // Both credit notes are spent and 0 credit is returned.
            Assert.AreEqual(0, remainingCredit);
        }

        /// <summary>
        /// Any mix of null and empty invoice and credit-note lists must complete without throwing.
        /// </summary>
        [Test]
        public void DeductListNullOrEmpty()
        {
            // Only the absence of an exception is checked; the return value is not asserted in any
            // of these four calls.
            Assert.DoesNotThrow(() => GuarantingBalanceHelper.ApplyCreditNoteList(null, null));
            Assert.DoesNotThrow(() => GuarantingBalanceHelper.ApplyCreditNoteList(new List<FinancialDocument>(), null));
            Assert.DoesNotThrow(() => GuarantingBalanceHelper.ApplyCreditNoteList(null ,new List<FinancialDocument>()));
            Assert.DoesNotThrow(() => GuarantingBalanceHelper.ApplyCreditNoteList(new List<FinancialDocument>(), new List<FinancialDocument>()));
         

        }

        /// <summary>
        /// Two invoices and two credit notes sharing dossier 1 and supplier 1 but with deadlines in
        /// two different months, so each credit note is expected to pair with the invoice of its
        /// own deadline.
        /// </summary>
        [Test]
        public void DeductListByDay()
        {
            decimal invoiceAmount1 = 5;
            decimal invoiceAmount2 = 5;
            decimal creditNoteAmount1 = 5;
            decimal creditNoteAmount2 = 1;

            // PaymentDeadline, FinancialDossierFinancialDocumentsId and SupplierCompanyId are set
            // here because this helper groups on them; the earlier tests leave them unset.
            FinancialDocument invoice1 = new FinancialDocument { Amount = invoiceAmount1, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice, PaymentDeadline = new DateTime(2000,1,1), FinancialDossierFinancialDocumentsId = 1, SupplierCompanyId = 1 };
            FinancialDocument invoice2 = new FinancialDocument { Amount = invoiceAmount2, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice, PaymentDeadline = new DateTime(2000, 2, 1), FinancialDossierFinancialDocumentsId = 1, SupplierCompanyId = 1 };

            FinancialDocument creditNote1 = new FinancialDocument { Amount = creditNoteAmount1, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote, PaymentDeadline = new DateTime(2000, 1, 1), FinancialDossierFinancialDocumentsId = 1, SupplierCompanyId = 1 };
            FinancialDocument creditNote2 = new FinancialDocument { Amount = creditNoteAmount2, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote, PaymentDeadline = new DateTime(2000, 2, 1), FinancialDossierFinancialDocumentsId = 1, SupplierCompanyId = 1 };

            List<FinancialDocument> invoices = new List<FinancialDocument>();
            invoices.Add(invoice1);
            invoices.Add(invoice2);

            List<FinancialDocument> creditNotes = new List<FinancialDocument>();
            creditNotes.Add(creditNote1);
            creditNotes.Add(creditNote2);

            // The call returns nothing that is used here, so all results are read from the
            // documents. Expected per group: on the first deadline 5 - 5 clears invoice1; on the
            // later deadline 5 - 1 leaves invoice2 at 4.
            GuarantingBalanceHelper.ApplyCreditNotesByDayAndDossierAndSupplier(invoices, creditNotes);
           
            Assert.AreEqual(0, invoice1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice1.State);
            Assert.AreEqual(4, invoice2.Amount);
            // Invoice2 is only partly paid by its own credit note of 1, so it stays Registered.
            Assert.AreEqual(FinancialDocumentStateEnum.Registered, invoice2.State);
            Assert.AreEqual(5, creditNote1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote1.State);
            Assert.AreEqual(1, creditNote2.Amount);
            // Both credit notes are fully used within their groups and so are Compensated.
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote2.State);
           


        }

        /// <summary>
        /// Same deadline for all four documents, but invoice2 and creditNote2 sit in dossier 2, so
        /// the dossier id alone separates the two groups.
        /// </summary>
        [Test]
        public void DeductListByDayAndDossier()
        {
            decimal invoiceAmount1 = 5;
            decimal invoiceAmount2 = 5;
            decimal creditNoteAmount1 = 5;
            decimal creditNoteAmount2 = 1;

            FinancialDocument invoice1 = new FinancialDocument { Amount = invoiceAmount1, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice, PaymentDeadline = new DateTime(2000, 1, 1), FinancialDossierFinancialDocumentsId = 1, SupplierCompanyId = 1 };
            // Invoice2 differs from invoice1 only in its dossier id.
            FinancialDocument invoice2 = new FinancialDocument { Amount = invoiceAmount2, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice, PaymentDeadline = new DateTime(2000, 1, 1), FinancialDossierFinancialDocumentsId = 2, SupplierCompanyId = 1 };

            FinancialDocument creditNote1 = new FinancialDocument { Amount = creditNoteAmount1, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote, PaymentDeadline = new DateTime(2000, 1, 1), FinancialDossierFinancialDocumentsId = 1, SupplierCompanyId = 1 };
            FinancialDocument creditNote2 = new FinancialDocument { Amount = creditNoteAmount2, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote, PaymentDeadline = new DateTime(2000, 1, 1), FinancialDossierFinancialDocumentsId = 2, SupplierCompanyId = 1 };

            List<FinancialDocument> invoices = new List<FinancialDocument>();
            invoices.Add(invoice1);
            invoices.Add(invoice2);

            List<FinancialDocument> creditNotes = new List<FinancialDocument>();
            creditNotes.Add(creditNote1);
            creditNotes.Add(creditNote2);

            // Expected per dossier: dossier 1 pairs 5 with 5, dossier 2 pairs invoice 5 with
            // credit 1, giving the same figures as the deadline test.
            GuarantingBalanceHelper.ApplyCreditNotesByDayAndDossierAndSupplier(invoices, creditNotes);

            Assert.AreEqual(0, invoice1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice1.State);
            // The credit of 1 from dossier 2 leaves invoice2 at 4.
            Assert.AreEqual(4, invoice2.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Registered, invoice2.State);
            Assert.AreEqual(5, creditNote1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote1.State);
            Assert.AreEqual(1, creditNote2.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote2.State);



        }

        /// <summary>
        /// Same deadline and dossier for all four documents; only SupplierCompanyId differs, so the
        /// supplier alone splits the groups.
        /// </summary>
        [Test]
        public void DeductListByDayAndDossierAndSupplier()
        {
            decimal invoiceAmount1 = 5;
            decimal invoiceAmount2 = 5;
            decimal creditNoteAmount1 = 5;
            decimal creditNoteAmount2 = 1;

            FinancialDocument invoice1 = new FinancialDocument { Amount = invoiceAmount1, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice, PaymentDeadline = new DateTime(2000, 1, 1), FinancialDossierFinancialDocumentsId = 1, SupplierCompanyId = 1 };
            // Invoice2 belongs to supplier 2 and creditNote2 matches it on the same supplier.
            FinancialDocument invoice2 = new FinancialDocument { Amount = invoiceAmount2, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice, PaymentDeadline = new DateTime(2000, 1, 1), FinancialDossierFinancialDocumentsId = 1, SupplierCompanyId = 2 };

            FinancialDocument creditNote1 = new FinancialDocument { Amount = creditNoteAmount1, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote, PaymentDeadline = new DateTime(2000, 1, 1), FinancialDossierFinancialDocumentsId = 1, SupplierCompanyId = 1 };
            FinancialDocument creditNote2 = new FinancialDocument { Amount = creditNoteAmount2, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote, PaymentDeadline = new DateTime(2000, 1, 1), FinancialDossierFinancialDocumentsId = 1, SupplierCompanyId = 2 };

            List<FinancialDocument> invoices = new List<FinancialDocument>();
            invoices.Add(invoice1);
            invoices.Add(invoice2);

            List<FinancialDocument> creditNotes = new List<FinancialDocument>();
            creditNotes.Add(creditNote1);
            creditNotes.Add(creditNote2);

            // Expected per supplier: supplier 1 has 5 against 5, supplier 2 has 5 against 1.
            GuarantingBalanceHelper.ApplyCreditNotesByDayAndDossierAndSupplier(invoices, creditNotes);

            Assert.AreEqual(0, invoice1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice1.State);
            // Invoice2 ends at 5 - 1 = 4 and stays Registered.
            Assert.AreEqual(4, invoice2.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Registered, invoice2.State);
            Assert.AreEqual(5, creditNote1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote1.State);
            Assert.AreEqual(1, creditNote2.Amount);
            // Each credit note is spent within its supplier's group and is Compensated.
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote2.State);



        }
        /// <summary>
        /// Uses the same documents as DeductListByDay but passes invoices and credit notes together
        /// in one list.
        /// </summary>
        [Test]
        public void DeductList()
        {
            decimal invoiceAmount1 = 5;
            decimal invoiceAmount2 = 5;
            decimal creditNoteAmount1 = 5;
            decimal creditNoteAmount2 = 1;

            FinancialDocument invoice1 = new FinancialDocument { Amount = invoiceAmount1, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice, PaymentDeadline = new DateTime(2000, 1, 1), FinancialDossierFinancialDocumentsId = 1, SupplierCompanyId = 1 };
            FinancialDocument invoice2 = new FinancialDocument { Amount = invoiceAmount2, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.Invoice, PaymentDeadline = new DateTime(2000, 2, 1), FinancialDossierFinancialDocumentsId = 1, SupplierCompanyId = 1 };

            FinancialDocument creditNote1 = new FinancialDocument { Amount = creditNoteAmount1, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote, PaymentDeadline = new DateTime(2000, 1, 1), FinancialDossierFinancialDocumentsId = 1, SupplierCompanyId = 1 };
            FinancialDocument creditNote2 = new FinancialDocument { Amount = creditNoteAmount2, State = FinancialDocumentStateEnum.Registered, Type = FinancialDocumentTypeEnum.CreditNote, PaymentDeadline = new DateTime(2000, 2, 1), FinancialDossierFinancialDocumentsId = 1, SupplierCompanyId = 1 };


            // The call must tell invoices from credit notes by Type itself; the expected results
            // equal those of DeductListByDay for the same documents.
            GuarantingBalanceHelper.ApplyCreditNotes(new List<FinancialDocument> {invoice1, invoice2, creditNote1, creditNote2 });

            Assert.AreEqual(0, invoice1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Forgiven, invoice1.State);
            // Invoice2 is left at 4 by the credit of 1 that shares its later deadline.
            Assert.AreEqual(4, invoice2.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Registered, invoice2.State);
            Assert.AreEqual(5, creditNote1.Amount);
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote1.State);
            Assert.AreEqual(1, creditNote2.Amount);
            // Both credit notes end Compensated with their Amounts unchanged, as in the grouped
            // test.
            Assert.AreEqual(FinancialDocumentStateEnum.Compensated, creditNote2.State);



        }


    }
}
