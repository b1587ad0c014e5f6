/*
 * Builds the bank's XML message for one payment map through ExportToBESHelper, stores it in the
 * archive as a temporary file, marks the map Exported and sets Output to the archive's URI
 * parameters for that file. The split variant only overrides SplitSuppliers, which is handed to
 * the helper to choose how documents are grouped into Contrato elements.
 * ExportAllToBESBusinessTransaction walks every stored map and runs a new single-map export for
 * each one not yet Exported, with the same application, session and process info. Input must be
 * set before Execute is called.
 */
namespace AlneDex.Guaranting.Entities.Contracts.BusinessTransactions
{
    using System.Text;
    using AlneDex.Archive.Client;
    using AlneDex.Entities.Marketplace.Guaranting;
    using Fenlalio.CommonLibrary.BusinessTransactions;

    public class ExportPaymentMapToBESBusinessTransactionInput
    {
        public long PaymentMapId { get; set; }
    }

    /// <summary>
    /// Stores the BES message of a payment map in the archive and records on the map that it was
    /// exported. Output is the archive's URI parameters of the stored file.
    /// </summary>
    public class ExportPaymentMapToBESBusinessTransaction : BusinessTransaction<ExportPaymentMapToBESBusinessTransactionInput>
    {
        public ExportPaymentMapToBESBusinessTransaction(ApplicationInfo applicationInfo, SessionInfo sessionInfo, ProcessInfo processInfo)
            : base(applicationInfo, sessionInfo, processInfo)
        {
        }

        /// <summary>
        /// Null until Execute has run to its end; it is set last, after the map has been saved.
        /// </summary>
        public string Output { get; private set; }

        /// <summary>
        /// Passed to the helper: false puts all documents in one Contrato, true gives one Contrato
        /// per SupplierCompanyId.
        /// </summary>
        protected virtual bool SplitSuppliers
        {
            get { return false; }
        }

        public override void Execute()
        {
            string fileName;
            // The helper fills fileName as PaymentMap_{Id}_{UniqueIdentifier}.xml; the same name
            // is used to store the file and to build its URI parameters.
            string message = ExportToBESHelper.CreateXMLfromPaymentMap(Input.PaymentMapId, SessionInfo.ResponsibleUser, out fileName, SplitSuppliers);

            var clientArchive = new ClientArchive();
            // UTF-8 matches the encoding the helper writes in the XML declaration; the returned
            // hash is the key needed below to ask for the URI parameters.
            string fileHash = clientArchive.StoreTempFileFromByteArr(fileName, Encoding.UTF8.GetBytes(message), SessionInfo.ResponsibleUser, SessionInfo.LoggedCompanyCode);

            // The file is stored before the state changes, so if storing throws, the map is never
            // saved as Exported and a later run picks it up again.
            PaymentMap paymentMap = PaymentMap.Repository.GetById(Input.PaymentMapId);
            paymentMap.State = PaymentMapStateEnum.Exported;
            PaymentMap.Repository.Save(paymentMap);

            Output = clientArchive.RetrieveTempFileURIParameters(fileHash, fileName, SessionInfo.ResponsibleUser, SessionInfo.LoggedCompanyCode);
        }
    }

    /// <summary>
    /// The same export, with one Contrato per supplier in the message.
    /// </summary>
    public class ExportPaymentMapToBESsplitSuppliersBusinessTransaction : ExportPaymentMapToBESBusinessTransaction
    {
        public ExportPaymentMapToBESsplitSuppliersBusinessTransaction(ApplicationInfo applicationInfo, SessionInfo sessionInfo, ProcessInfo processInfo)
            : base(applicationInfo, sessionInfo, processInfo)
        {
        }

        protected override bool SplitSuppliers
        {
            get { return true; }
        }
    }

    public class ExportAllToBESBusinessTransactionInput
    {
    }

    /// <summary>
    /// Exports every payment map not yet exported.
    /// </summary>
    public class ExportAllToBESBusinessTransaction : BusinessTransaction<ExportAllToBESBusinessTransactionInput>
    {
        public ExportAllToBESBusinessTransaction(ApplicationInfo applicationInfo, SessionInfo sessionInfo, ProcessInfo processInfo)
            : base(applicationInfo, sessionInfo, processInfo)
        {
        }

        public override void Execute()
        {
            // Maps already Exported are skipped, so a rerun only sends the rest. An exception from
            // one export leaves the loop: maps handled before it have already been saved, and
            // those after it are not exported.
            foreach (PaymentMap paymentMap in PaymentMap.Repository.GetAll())
            {
                if (paymentMap.State != PaymentMapStateEnum.Exported)
                {
                    // A new transaction per map, disposed at the end of each iteration; it never
                    // splits suppliers.
                    using (var export = new ExportPaymentMapToBESBusinessTransaction(ApplicationInfo, SessionInfo, ProcessInfo))
                    {
                        export.Input = new ExportPaymentMapToBESBusinessTransactionInput { PaymentMapId = paymentMap.Id };
                        export.Execute();
                    }
                }
            }
        }
    }
}
