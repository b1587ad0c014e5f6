namespace AlneDex.Entities.Marketplace.Guaranting
{
    using System;
    using Fenlalio.CommonLibrary.Collections;
    using Fenlalio.CommonLibrary.Persistence;
    using AlneDex.Entities.Marketplace.Tendering;

    /// <summary>
    /// A reserve of plafond: what is used within it, and what was consumed beyond it.
    /// </summary>
    public class GuarantingBalance
    {
        public decimal ReservedPlafondAmount { get; set; }

        public decimal UsedReserveAmout { get; set; }

        public decimal ExtraConsumedAmount { get; set; }
    }

    public class FinancialDossier
    {
        public GuarantingBalance Balance { get; set; }
    }

    public class BuyerGuarantingContract
    {
        public decimal PlafondTotal { get; set; }

        public decimal AmountInvoicesWithoutDossier { get; set; }

        public GuarantingBalance Balance { get; set; }
    }

    public class GuarantingException : Exception
    {
        public GuarantingException(string message)
            : base(message)
        {
        }
    }

    public enum PaymentMapStateEnum
    {
        Registered,
        Exported
    }

    /// <summary>
    /// The invoices of a buyer to be paid through the bank BES.
    /// </summary>
    public class PaymentMap : Entity
    {
        public static readonly Repository<PaymentMap> Repository = new Repository<PaymentMap>();

        public PaymentMapStateEnum State { get; set; }

        public DateTime Timestamp { get; set; }

        public Guid UniqueIdentifier { get; set; }

        public CustomList<FinancialDocument> Documents { get; set; }
    }
}
