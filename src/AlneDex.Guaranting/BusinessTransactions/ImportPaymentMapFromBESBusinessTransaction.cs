/*
 * Reads the bank's answer file from the archive by its hash, turns each Documento into a detached
 * FinancialDocument that holds the states the answer gives, then walks every stored payment map.
 * On each document whose Id matches, it copies State, StateByFinancialEntity and Observation, and
 * it saves only the maps that changed. Documents of the answer that match no stored document are
 * ignored, and the maps' own State is left as it is.
 */
namespace AlneDex.Guaranting.Entities.Contracts.BusinessTransactions
{
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using AlneDex.Archive.Client;
    using AlneDex.Entities.Marketplace.Guaranting;
    using AlneDex.Entities.Marketplace.Tendering;
    using Fenlalio.CommonLibrary.BusinessTransactions;
    using Fenlalio.CommonLibrary.Collections;

    public class ImportPaymentMapFromBESBusinessTransactionInput
    {
        /// <summary>
        /// Hash under which the answer file was stored; it is read back with the session's user and
        /// company codes.
        /// </summary>
        public string FileHash { get; set; }
    }

    /// <summary>
    /// Reads the bank BES's answer from the archive and writes the states it gives onto the stored
    /// documents with the same Id.
    /// </summary>
    public class ImportPaymentMapFromBESBusinessTransaction : BusinessTransaction<ImportPaymentMapFromBESBusinessTransactionInput>
    {
        /// <summary>
        /// Compared as text with each Documento's Estado, before the operation type is looked at,
        /// so an error document becomes Error whatever the type.
        /// </summary>
        private const string ErrorState = "2";

        public ImportPaymentMapFromBESBusinessTransaction(ApplicationInfo applicationInfo, SessionInfo sessionInfo, ProcessInfo processInfo)
            : base(applicationInfo, sessionInfo, processInfo)
        {
        }

        public override void Execute()
        {
            byte[] file = new ClientArchive().RetrieveTempFileByteArr(Input.FileHash, SessionInfo.ResponsibleUser, SessionInfo.LoggedCompanyCode);
            var paymentMapXmlDoc = new XmlDocument();
            using (var stream = new MemoryStream(file))
            {
                paymentMapXmlDoc.Load(stream);
            }

            // The whole answer is parsed before any map is touched, so a malformed file or an
            // unknown operation type throws before anything is saved.
            CustomList<FinancialDocument> imported = LoadFinancialDocumentsFromXML(paymentMapXmlDoc);
            foreach (PaymentMap paymentMap in PaymentMap.Repository.GetAll())
            {
                bool changed = false;
                foreach (FinancialDocument document in paymentMap.Documents)
                {
                    // If the answer lists the same Id twice, only the first Documento counts. A
                    // document found in more than one map is updated in each of them.
                    FinancialDocument answer = imported.FirstOrDefault(importedDocument => importedDocument.Id == document.Id);
                    if (answer != null)
                    {
                        // For an error Documento the answer's StateByFinancialEntity is null, so
                        // copying it clears any value stored before; an empty Observacoes likewise
                        // clears the stored Observation.
                        document.State = answer.State;
                        document.StateByFinancialEntity = answer.StateByFinancialEntity;
                        document.Observation = answer.Observation;
                        changed = true;
                    }
                }

                if (changed)
                {
                    PaymentMap.Repository.Save(paymentMap);
                }
            }
        }

        /// <summary>
        /// One document per Documento of the answer. The operation type gives the states; a
        /// Documento with Estado 2 is an error, with its Observacoes as the observation.
        /// </summary>
        public static CustomList<FinancialDocument> LoadFinancialDocumentsFromXML(XmlDocument paymentMapXmlDoc)
        {
            // The answer's root type attribute decides the states for all of its Documento
            // elements.
            string operationType = paymentMapXmlDoc.DocumentElement.GetAttribute("type");
            var documents = new CustomList<FinancialDocument>();
            foreach (XmlElement documento in paymentMapXmlDoc.GetElementsByTagName("Documento"))
            {
                // Only these fields and Observation are read; Type and PaymentDeadline keep their
                // defaults, and of all the fields only the states and Observation are copied onto
                // stored documents.
                var document = new FinancialDocument
                {
                    Id = long.Parse(documento["IDDocumento"].InnerText),
                    SupplierCompanyId = long.Parse(documento["EntVendedora"].InnerText),
                    Name = documento["RefDocumento"].InnerText,
                    Amount = decimal.Parse(documento["ValorTotal"].InnerText, CultureInfo.InvariantCulture),
                };

                string observation = documento["Observacoes"].InnerText;
                // An empty Observacoes becomes null, the same value export treats as having no
                // Observacoes element.
                document.Observation = observation.Length == 0 ? null : observation;

                // Mapping: Estado equal to ErrorState gives Error; otherwise type 2 gives Approved
                // and Approved, type 3 gives Processed and PaymentCanceled, and type 4 gives
                // Processed and Rejected.
                if (documento["Estado"].InnerText == ErrorState)
                {
                    document.State = FinancialDocumentStateEnum.Error;
                }
                else if (operationType == "2")
                {
                    document.State = FinancialDocumentStateEnum.Approved;
                    document.StateByFinancialEntity = FinancialDocumentStateByFinancialEntityEnum.Approved;
                }
                else if (operationType == "3")
                {
                    document.State = FinancialDocumentStateEnum.Processed;
                    document.StateByFinancialEntity = FinancialDocumentStateByFinancialEntityEnum.PaymentCanceled;
                }
                else if (operationType == "4")
                {
                    document.State = FinancialDocumentStateEnum.Processed;
                    document.StateByFinancialEntity = FinancialDocumentStateByFinancialEntityEnum.Rejected;
                }
                else
                {
                    // Any other type, including the type that export writes, fails the whole
                    // import at its first non-error Documento, so no map is saved.
                    throw new GuarantingException("Unknown operation type " + operationType + " in the answer from BES.");
                }

                documents.Add(document);
            }

            return documents;
        }
    }
}
