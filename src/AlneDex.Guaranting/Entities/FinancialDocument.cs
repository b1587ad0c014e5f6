/*
 * An invoice or credit note, with its states. Export reads Type, Amount, PaymentDeadline and
 * SupplierCompanyId from it; import overwrites State, StateByFinancialEntity and Observation.
 */
namespace AlneDex.Entities.Marketplace.Tendering
{
    using System;
    using Fenlalio.CommonLibrary.Persistence;

    public enum FinancialDocumentTypeEnum
    {
        Invoice,
        CreditNote
    }

    public enum FinancialDocumentStateEnum
    {
        Registered,
        Forgiven,
        Compensated,
        Approved,
        Processed,
        Error
    }

    public enum FinancialDocumentStateByFinancialEntityEnum
    {
        Approved,
        PaymentCanceled,
        Rejected
    }

    /// <summary>
    /// An invoice or a credit note of a purchase.
    /// </summary>
    public class FinancialDocument : Entity
    {
        public string Name { get; set; }

        public FinancialDocumentTypeEnum Type { get; set; }

        public decimal Amount { get; set; }

        public FinancialDocumentStateEnum State { get; set; }

        /// <summary>
        /// Null until an answer approves, cancels or rejects the document; an error answer sets it
        /// back to null.
        /// </summary>
        public FinancialDocumentStateByFinancialEntityEnum? StateByFinancialEntity { get; set; }

        public string Observation { get; set; }

        public DateTime PaymentDeadline { get; set; }

        /// <summary>
        /// Nullable dossier Id, used with the payment day and supplier when credit notes are
        /// grouped with invoices.
        /// </summary>
        public long? FinancialDossierFinancialDocumentsId { get; set; }

        /// <summary>
        /// Written as EntVendedora, and the key for one Contrato per supplier when the export
        /// splits suppliers.
        /// </summary>
        public long SupplierCompanyId { get; set; }
    }
}
