/*
 * Turns a stored payment map into the XML text sent to the bank: an Operation root whose
 * attributes come from the map and the user, an empty Header, and a Body of Contrato elements that
 * each list their Documento children. Documents go into one Contrato, or into one per supplier
 * when splitSuppliers is set. Dates and amounts are formatted with the invariant culture, so the
 * text does not depend on the server's culture.
 */
namespace AlneDex.Guaranting.Entities.Contracts.BusinessTransactions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using AlneDex.Entities.Marketplace.Guaranting;
    using AlneDex.Entities.Marketplace.Tendering;

    /// <summary>
    /// Builds the message that sends a payment map to the bank BES (src/XSD/MessageGeneral.xsd).
    /// </summary>
    public static class ExportToBESHelper
    {
        /// <summary>
        /// Written as the root's type attribute. On import, a Documento in an answer with this type
        /// is accepted only if its Estado is the error state; otherwise
        /// LoadFinancialDocumentsFromXML throws.
        /// </summary>
        private const int ExportOperationType = 1;

        /// <summary>
        /// The message of the stored payment map, with all its documents in one Contrato, or one
        /// Contrato per supplier. fileName is the name the message is stored under.
        /// </summary>
        public static string CreateXMLfromPaymentMap(long paymentMapId, string userCode, out string fileName, bool splitSuppliers = false)
        {
            // The map is loaded here, so callers only pass its Id.
            PaymentMap paymentMap = PaymentMap.Repository.GetById(paymentMapId);
            fileName = string.Format("PaymentMap_{0}_{1}.xml", paymentMap.Id, paymentMap.UniqueIdentifier);

            // Without the split, every document falls in one group, so one Contrato holds them all.
            var contracts = splitSuppliers
                ? paymentMap.Documents.GroupBy(document => document.SupplierCompanyId)
                : paymentMap.Documents.GroupBy(document => 0L);

            // Example: documents of suppliers 7, 7 and 9 with splitSuppliers give two Contrato,
            // ndoc 2 then ndoc 1, in order of each supplier's first document; without the split
            // there is one Contrato with ndoc 3. A map with no documents gives an empty Body.
            var message = new XDocument(
                new XDeclaration("1.0", "UTF-8", null),
                new XElement(
                    "Operation",
                    new XAttribute("type", ExportOperationType),
                    new XAttribute("version", "Versão 1.0"),
                    new XAttribute("idficheiro", paymentMap.UniqueIdentifier),
                    new XAttribute("dataficheiro", FormatDate(paymentMap.Timestamp)),
                    new XAttribute("autor", userCode),
                    new XElement("Header"),
                    new XElement("Body", contracts.Select(CreateContract))));

            // XDocument.ToString leaves out the declaration, so it is added by hand.
            return message.Declaration + Environment.NewLine + message;
        }

        /// <summary>
        /// TipoDocumento is FT for an Invoice and NC for any other type. Example: amounts 100.5 and
        /// 20 give ndoc 2 and somavalortotal 120.500000. Observacoes is left out when Observation
        /// is null, because XElement skips null content.
        /// </summary>
        private static XElement CreateContract(IEnumerable<FinancialDocument> documents)
        {
            return new XElement(
                "Contrato",
                new XAttribute("ndoc", documents.Count()),
                new XAttribute("somavalortotal", FormatAmount(documents.Sum(document => document.Amount))),
                documents.Select(document => new XElement(
                    "Documento",
                    new XElement("IDDocumento", document.Id),
                    new XElement("TipoDocumento", document.Type == FinancialDocumentTypeEnum.Invoice ? "FT" : "NC"),
                    new XElement("EntVendedora", document.SupplierCompanyId),
                    new XElement("RefDocumento", document.Name),
                    new XElement("DataVencimento", FormatDate(document.PaymentDeadline)),
                    new XElement("ValorTotal", FormatAmount(document.Amount)),
                    document.Observation == null ? null : new XElement("Observacoes", document.Observation))));
        }

        /// <summary>
        /// Day, month and four-digit year with dashes, so the 5th of March is written 05-03
        /// followed by the year; the time of day is dropped.
        /// </summary>
        private static string FormatDate(DateTime date)
        {
            return date.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Six decimals with a dot as separator: 12.5 becomes 12.500000, and further digits are
        /// rounded away. Import parses ValorTotal with the same invariant culture.
        /// </summary>
        private static string FormatAmount(decimal amount)
        {
            return amount.ToString("F6", CultureInfo.InvariantCulture);
        }
    }
}
