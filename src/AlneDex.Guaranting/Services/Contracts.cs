/*
 * A WCF service whose four operations each take one request message and return one response.
 * ContractsService turns each request into a business transaction: the application name and the
 * server's UTC time go into ApplicationInfo, the user and company codes into SessionInfo, with a
 * new ProcessInfo, then the shared Execute helper sets Input, runs it and disposes it.
 * ContractsServiceClient sends each call unchanged over its channel. Of the responses, only the
 * supplier-split export carries data.
 */
namespace AlneDex.Guaranting.Services.Contracts.Contracts
{
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using AlneDex.Guaranting.Entities.Contracts.BusinessTransactions;
    using Fenlalio.CommonLibrary.BusinessTransactions;
    using Fenlalio.CommonLibrary.SOA;

    [ServiceContract]
    public interface IContractsService
    {
        [OperationContract]
        ExportPaymentMapToBESResponseMessage ExportPaymentMapToBES(ExportPaymentMapToBESRequestMessage request);

        [OperationContract]
        ExportPaymentMapToBESsplitSuppliersResponseMessage ExportPaymentMapToBESsplitSuppliers(ExportPaymentMapToBESsplitSuppliersRequestMessage request);

        [OperationContract]
        ExportAllToBESResponseMessage ExportAllToBES(ExportAllToBESRequestMessage request);

        [OperationContract]
        ImportPaymentMapFromBESResponseMessage ImportPaymentMapFromBES(ImportPaymentMapFromBESRequestMessage request);
    }

    /// <summary>
    /// Every request carries a RequestMessageInfo, the only source of the user, company and
    /// application name the transaction runs under. DataContractSerializer does not call
    /// constructors, so the constructor only matters to callers who build messages.
    /// </summary>
    [DataContract]
    public abstract class RequestMessage
    {
        protected RequestMessage(RequestMessageInfo requestMessageInfo)
        {
            RequestMessageInfo = requestMessageInfo;
        }

        /// <summary>
        /// If this is null, GetApplicationInfo throws a NullReferenceException before any
        /// transaction is created.
        /// </summary>
        [DataMember]
        public RequestMessageInfo RequestMessageInfo { get; set; }
    }

    [DataContract]
    public class ExportPaymentMapToBESRequestMessage : RequestMessage
    {
        public ExportPaymentMapToBESRequestMessage(RequestMessageInfo requestMessageInfo)
            : base(requestMessageInfo)
        {
        }

        /// <summary>
        /// Id of the stored payment map to export.
        /// </summary>
        [DataMember]
        public long PaymentMapId { get; set; }
    }

    [DataContract]
    public class ExportPaymentMapToBESResponseMessage
    {
    }

    [DataContract]
    public class ExportPaymentMapToBESsplitSuppliersRequestMessage : RequestMessage
    {
        public ExportPaymentMapToBESsplitSuppliersRequestMessage(RequestMessageInfo requestMessageInfo)
            : base(requestMessageInfo)
        {
        }

        [DataMember]
        public long PaymentMapId { get; set; }
    }

    [DataContract]
    public class ExportPaymentMapToBESsplitSuppliersResponseMessage
    {
        /// <summary>
        /// The transaction's Output: the archive's query parameters for the stored message.
        /// </summary>
        [DataMember]
        public string FileURIParameters { get; set; }
    }

    [DataContract]
    public class ExportAllToBESRequestMessage : RequestMessage
    {
        public ExportAllToBESRequestMessage(RequestMessageInfo requestMessageInfo)
            : base(requestMessageInfo)
        {
        }
    }

    [DataContract]
    public class ExportAllToBESResponseMessage
    {
    }

    [DataContract]
    public class ImportPaymentMapFromBESRequestMessage : RequestMessage
    {
        public ImportPaymentMapFromBESRequestMessage(RequestMessageInfo requestMessageInfo)
            : base(requestMessageInfo)
        {
        }

        /// <summary>
        /// Archive hash of the bank's answer, passed on unchanged to the import transaction.
        /// </summary>
        [DataMember]
        public string FileHash { get; set; }
    }

    [DataContract]
    public class ImportPaymentMapFromBESResponseMessage
    {
    }

    /// <summary>
    /// Runs each request's business transaction as the user, company and application that sent it.
    /// </summary>
    public class ContractsService : IContractsService
    {
        /// <summary>
        /// Runs the export without the supplier split; the response has no members.
        /// </summary>
        public ExportPaymentMapToBESResponseMessage ExportPaymentMapToBES(ExportPaymentMapToBESRequestMessage request)
        {
            Execute(
                new ExportPaymentMapToBESBusinessTransaction(GetApplicationInfo(request), GetSessionInfo(request), new ProcessInfo()),
                new ExportPaymentMapToBESBusinessTransactionInput { PaymentMapId = request.PaymentMapId });
            return new ExportPaymentMapToBESResponseMessage();
        }

        public ExportPaymentMapToBESsplitSuppliersResponseMessage ExportPaymentMapToBESsplitSuppliers(ExportPaymentMapToBESsplitSuppliersRequestMessage request)
        {
            // Kept in a variable because its Output is read after Execute has returned.
            var businessTransaction = new ExportPaymentMapToBESsplitSuppliersBusinessTransaction(GetApplicationInfo(request), GetSessionInfo(request), new ProcessInfo());
            Execute(businessTransaction, new ExportPaymentMapToBESBusinessTransactionInput { PaymentMapId = request.PaymentMapId });
            return new ExportPaymentMapToBESsplitSuppliersResponseMessage { FileURIParameters = businessTransaction.Output };
        }

        /// <summary>
        /// Exports every map that is not yet Exported, under the caller's session.
        /// </summary>
        public ExportAllToBESResponseMessage ExportAllToBES(ExportAllToBESRequestMessage request)
        {
            Execute(
                new ExportAllToBESBusinessTransaction(GetApplicationInfo(request), GetSessionInfo(request), new ProcessInfo()),
                new ExportAllToBESBusinessTransactionInput());
            return new ExportAllToBESResponseMessage();
        }

        public ImportPaymentMapFromBESResponseMessage ImportPaymentMapFromBES(ImportPaymentMapFromBESRequestMessage request)
        {
            Execute(
                new ImportPaymentMapFromBESBusinessTransaction(GetApplicationInfo(request), GetSessionInfo(request), new ProcessInfo()),
                new ImportPaymentMapFromBESBusinessTransactionInput { FileHash = request.FileHash });
            return new ImportPaymentMapFromBESResponseMessage();
        }

        /// <summary>
        /// Input is set before Execute, as the transaction requires. The using block disposes the
        /// transaction even when Execute throws, and the exception then reaches WCF unchanged.
        /// </summary>
        private static void Execute<TInput>(BusinessTransaction<TInput> businessTransaction, TInput input)
        {
            using (businessTransaction)
            {
                businessTransaction.Input = input;
                businessTransaction.Execute();
            }
        }

        /// <summary>
        /// ClientApplicationDateTime is the server's UTC time when the request is handled, not a
        /// value taken from the request.
        /// </summary>
        private static ApplicationInfo GetApplicationInfo(RequestMessage request)
        {
            return new ApplicationInfo
            {
                ClientApplicationName = request.RequestMessageInfo.ApplicationName,
                ClientApplicationDateTime = DateTime.UtcNow,
            };
        }

        /// <summary>
        /// User and company codes come straight from the request; both are used when files are
        /// stored in and read from the archive.
        /// </summary>
        private static SessionInfo GetSessionInfo(RequestMessage request)
        {
            return new SessionInfo
            {
                ResponsibleUser = request.RequestMessageInfo.UserCode,
                LoggedCompanyCode = request.RequestMessageInfo.CompanyCode,
            };
        }
    }
}

namespace AlneDex.Guaranting.Services.Contracts.Contracts.Generated
{
    using System.ServiceModel;

    /// <summary>
    /// The client of the Contracts service; its endpoint comes from the caller's configuration.
    /// </summary>
    public class ContractsServiceClient : ClientBase<IContractsService>, IContractsService
    {
        /// <summary>
        /// Each method forwards the request to the service through the ClientBase channel and
        /// returns its response.
        /// </summary>
        public ExportPaymentMapToBESResponseMessage ExportPaymentMapToBES(ExportPaymentMapToBESRequestMessage request)
        {
            return Channel.ExportPaymentMapToBES(request);
        }

        public ExportPaymentMapToBESsplitSuppliersResponseMessage ExportPaymentMapToBESsplitSuppliers(ExportPaymentMapToBESsplitSuppliersRequestMessage request)
        {
            return Channel.ExportPaymentMapToBESsplitSuppliers(request);
        }

        public ExportAllToBESResponseMessage ExportAllToBES(ExportAllToBESRequestMessage request)
        {
            return Channel.ExportAllToBES(request);
        }

        public ImportPaymentMapFromBESResponseMessage ImportPaymentMapFromBES(ImportPaymentMapFromBESRequestMessage request)
        {
            return Channel.ImportPaymentMapFromBES(request);
        }
    }
}
