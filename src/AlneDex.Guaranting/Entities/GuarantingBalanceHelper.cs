namespace AlneDex.Entities.Marketplace.Guaranting
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AlneDex.Entities.Marketplace.Tendering;

    /// <summary>
    /// The rules that move amounts between the balances of a dossier and of its buyer's contract,
    /// and that offset invoices with credit notes.
    /// </summary>
    public static class GuarantingBalanceHelper
    {
        /// <summary>
        /// On each balance, the amount fills the reserve up to the reserved plafond and the rest
        /// is consumed beyond it.
        /// </summary>
        public static void UseGuarantingBalance(decimal amount, FinancialDossier financialDossier, BuyerGuarantingContract buyerGuarantingContract)
        {
            CheckNotNegative(amount);
            foreach (var balance in new[] { financialDossier.Balance, buyerGuarantingContract.Balance })
            {
                decimal toReserve = Math.Min(amount, Math.Max(0, balance.ReservedPlafondAmount - balance.UsedReserveAmout));
                balance.UsedReserveAmout += toReserve;
                balance.ExtraConsumedAmount += amount - toReserve;
            }
        }

        /// <summary>
        /// On each balance, the release comes out of the extra consumed first, then out of the used
        /// reserve. Releasing more than a balance holds is refused before either is changed.
        /// </summary>
        public static void ReleaseGuarantingBalance(decimal amount, FinancialDossier financialDossier, BuyerGuarantingContract buyerGuarantingContract)
        {
            CheckNotNegative(amount);
            var balances = new[] { financialDossier.Balance, buyerGuarantingContract.Balance };
            if (balances.Any(balance => amount > balance.ExtraConsumedAmount + balance.UsedReserveAmout))
            {
                throw new GuarantingException("The amount to release is more than the balance holds.");
            }

            foreach (var balance in balances)
            {
                decimal fromExtra = Math.Min(amount, balance.ExtraConsumedAmount);
                balance.ExtraConsumedAmount -= fromExtra;
                balance.UsedReserveAmout -= amount - fromExtra;
            }
        }

        public static void UsePlafondWithoutDossier(decimal amount, BuyerGuarantingContract buyerGuarantingContract)
        {
            CheckNotNegative(amount);
            if (buyerGuarantingContract.AmountInvoicesWithoutDossier + amount > buyerGuarantingContract.PlafondTotal)
            {
                throw new GuarantingException("The amount is more than the contract's plafond allows.");
            }

            buyerGuarantingContract.AmountInvoicesWithoutDossier += amount;
        }

        public static void ReleasePlafondWithoutDossier(decimal amount, BuyerGuarantingContract buyerGuarantingContract)
        {
            CheckNotNegative(amount);
            if (amount > buyerGuarantingContract.AmountInvoicesWithoutDossier)
            {
                throw new GuarantingException("The amount to release is more than the invoices without dossier hold.");
            }

            buyerGuarantingContract.AmountInvoicesWithoutDossier -= amount;
        }

        /// <summary>
        /// Offsets the invoice with the credit note and returns the credit still unused. The credit
        /// used is the remaining credit carried from an earlier invoice, or the note's whole Amount
        /// when none is carried. Only the invoice's Amount is lowered.
        /// </summary>
        public static decimal? ApplyCreditNote(FinancialDocument invoice, FinancialDocument creditNote, decimal? remainingCredit = null)
        {
            if (invoice.Type != FinancialDocumentTypeEnum.Invoice || creditNote.Type != FinancialDocumentTypeEnum.CreditNote)
            {
                throw new GuarantingException("An invoice can only be offset with a credit note.");
            }

            decimal credit = remainingCredit ?? creditNote.Amount;
            if (invoice.Amount < 0 || credit < 0)
            {
                throw new GuarantingException("Negative amounts can't be offset.");
            }

            decimal used = Math.Min(credit, invoice.Amount);
            invoice.Amount -= used;
            credit -= used;
            if (invoice.Amount == 0)
            {
                invoice.State = FinancialDocumentStateEnum.Forgiven;
            }

            creditNote.State = credit == 0 ? FinancialDocumentStateEnum.Compensated : FinancialDocumentStateEnum.Registered;
            return credit;
        }

        /// <summary>
        /// Offsets the invoices with the credit notes in list order, carrying each note's remaining
        /// credit to the next invoice, and returns the credit left over.
        /// </summary>
        public static decimal ApplyCreditNoteList(IEnumerable<FinancialDocument> invoices, IEnumerable<FinancialDocument> creditNotes)
        {
            decimal remainingTotal = 0;
            foreach (var creditNote in creditNotes ?? Enumerable.Empty<FinancialDocument>())
            {
                decimal? remainingCredit = null;
                foreach (var invoice in invoices ?? Enumerable.Empty<FinancialDocument>())
                {
                    if (remainingCredit == 0)
                    {
                        break;
                    }

                    remainingCredit = ApplyCreditNote(invoice, creditNote, remainingCredit);
                }

                remainingTotal += remainingCredit ?? creditNote.Amount;
            }

            return remainingTotal;
        }

        /// <summary>
        /// Offsets the credit notes only with the invoices of the same payment day, dossier and supplier.
        /// </summary>
        public static void ApplyCreditNotesByDayAndDossierAndSupplier(IEnumerable<FinancialDocument> invoices, IEnumerable<FinancialDocument> creditNotes)
        {
            foreach (var group in creditNotes.GroupBy(GroupKey))
            {
                ApplyCreditNoteList(invoices.Where(invoice => GroupKey(invoice).Equals(group.Key)).ToList(), group);
            }
        }

        /// <summary>
        /// Splits invoices and credit notes mixed in one list, and offsets them by day, dossier and supplier.
        /// </summary>
        public static void ApplyCreditNotes(IEnumerable<FinancialDocument> financialDocuments)
        {
            ApplyCreditNotesByDayAndDossierAndSupplier(
                financialDocuments.Where(document => document.Type == FinancialDocumentTypeEnum.Invoice).ToList(),
                financialDocuments.Where(document => document.Type == FinancialDocumentTypeEnum.CreditNote).ToList());
        }

        private static object GroupKey(FinancialDocument document)
        {
            return new { document.PaymentDeadline.Date, document.FinancialDossierFinancialDocumentsId, document.SupplierCompanyId };
        }

        private static void CheckNotNegative(decimal amount)
        {
            if (amount < 0)
            {
                throw new GuarantingException("The amount can't be negative.");
            }
        }
    }
}
