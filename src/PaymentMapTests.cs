/*
 * Tests for payment map serialization, export and import, run against a stored payment map and the
 * contracts service. Export tests either run a business transaction in-process or call it through
 * ContractsServiceClient. Import tests feed hand-written XML strings into
 * ImportPaymentMapFromBESBusinessTransaction.LoadFinancialDocumentsFromXML and compare the
 * resulting FinancialDocument with expected values through one shared assert helper. Several tests
 * save changes to the repository before acting, so they depend on, and alter, stored data: map 1
 * and its document 81.
 */
using Fenlalio.CommonLibrary.Common;
using Fenlalio.CommonLibrary.SOA;
using AlneDex.Guaranting.Entities.Contracts.BusinessTransactions;
using AlneDex.Guaranting.Services.Contracts.Contracts;
using AlneDex.Guaranting.Services.Contracts.Contracts.Generated;
using NUnit.Framework;
using System;
using System.Linq;
using System.Text;
using System.Xml;
using Fenlalio.CommonLibrary.Serialization;
using Fenlalio.CommonLibrary.BusinessTransactions;
using AlneDex.Entities.Marketplace.Guaranting;
using AlneDex.Entities.Marketplace.Tendering;
using Fenlalio.CommonLibrary.Collections;
using AlneDex.Archive.Client;

namespace Guaranting.Tests
{
    [TestFixture]
    public class PaymentMapTests
    {
        /// <summary>
        /// Every test that loads a map by id uses this value, so a payment map with id 1 must exist
        /// in the repository.
        /// </summary>
        private long paymentMapId = 1;
        /// <summary>
        /// The same user and company codes go into each request's message info, each business
        /// transaction's session info and each archive call, so stored files are written and read
        /// under one identity.
        /// </summary>
        private string userCode = "testuser";
        private string companyCode = "testuserLda";
        private ApplicationNamesEnum applicationName = CommonSettings.ApplicationName;

        [Test]
        public void CreateSignatureData()
        {
            // GetById runs against the repository, not a fixture, so the test output depends on
            // whatever map 1 currently holds.
            PaymentMap paymentMap = PaymentMap.Repository.GetById(paymentMapId);

            var serializationAndDeserialization = new XmlSerializationConfig();
            // A single attribute config instance is shared by the four scalar fields below; only
            // Documents gets the element config.
            var attributeSerializationAndDeserialization =
                new AttributeXmlSerializationConfig();
            var elementSerializationAndDeserialization =
                new ElementXmlSerializationConfig();

            serializationAndDeserialization.AddFieldSerialization(
                "Id", attributeSerializationAndDeserialization);
            serializationAndDeserialization.AddFieldSerialization(
                "State", attributeSerializationAndDeserialization);
            serializationAndDeserialization.AddFieldSerialization(
                "Timestamp", attributeSerializationAndDeserialization);
            serializationAndDeserialization.AddFieldSerialization(
                "UniqueIdentifier", attributeSerializationAndDeserialization);


            serializationAndDeserialization.AddFieldSerialization("Documents", elementSerializationAndDeserialization);

            var builder = new StringBuilder();

            // The writer must be disposed before builder.ToString() is read, because XmlWriter
            // buffers output and the using block is what flushes it into the builder.
            using (var xmlWriter = XmlWriter.Create(builder))
            {
                // The config writes the map's fields as attributes and its documents inside a
                // Documents element.
                paymentMap.SerializeToXml(xmlWriter, serializationAndDeserialization);
            }

            string result = builder.ToString();

            // There is no assert; the test fails only if loading or serializing throws, and the
            // XML is printed for inspection.
            Console.Out.WriteLine(result);
        }


        [Test]
        public void CreateSignatureData_ManualDocuments()
        {
            PaymentMap paymentMap = PaymentMap.Repository.GetById(paymentMapId);

            var builder = new StringBuilder();

            using (var xmlWriter = XmlWriter.Create(builder))
            {
                // With the default Document conformance level an XmlWriter accepts one root
                // element, so this wrapper lets the map and each of its documents be written one
                // after another inside it.
                xmlWriter.WriteStartElement("PaymentMapSerialization");

                paymentMap.SerializeToXml(xmlWriter, null);
                // Documents are written here by hand, one by one after the map, instead of through
                // a field config as in CreateSignatureData.
                foreach(var doc in paymentMap.Documents)
	            {
                    doc.SerializeToXml(xmlWriter, null);
	            }

                xmlWriter.WriteEndElement();              
            }

            string result = builder.ToString();

            Console.Out.WriteLine(result);
        }

        [Test]
        public void CreateXMLfromPaymentMap()
        {
            string fileName;
            // The out file name is required by the signature but not used; only the returned XML
            // text is printed.
            var dataFromXML = ExportToBESHelper.CreateXMLfromPaymentMap(paymentMapId, userCode, out fileName);            
            Console.Out.WriteLine(dataFromXML);
        }

        [Test]
        public void CreateXMLfromPaymentMapAndValidate()
        {
            string fileName;
            var dataFromXML = ExportToBESHelper.CreateXMLfromPaymentMap(paymentMapId, userCode, out fileName); 
            // The relative schema path is resolved from the test run's working directory, so this
            // test depends on where the runner starts.
            ValidateXML(dataFromXML, "../../XSD/MessageGeneral.xsd");
        }

        private static void ValidateXML(string dataToValidate, string schemaUri)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(dataToValidate);
            // Passing null as the namespace makes the schema set use the target namespace declared
            // inside the schema file.
            document.Schemas.Add(null, schemaUri);

            var handler = new System.Xml.Schema.ValidationEventHandler(ValidationEventHandler);

            // Validate reports each finding to the handler instead of stopping at the first error,
            // and the handler turns each one into an exception.
            document.Validate(handler);
        }

        /// <summary>
        /// Errors and warnings both throw, so any schema finding fails the calling test; without a
        /// handler, Validate would throw only on errors and would pass warnings silently.
        /// </summary>
        private static void ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            switch (e.Severity)
            {
                case System.Xml.Schema.XmlSeverityType.Error:
                    throw new System.Xml.Schema.XmlSchemaValidationException(e.Message);
                case System.Xml.Schema.XmlSeverityType.Warning:
                    throw new System.Xml.Schema.XmlSchemaValidationException(e.Message);
            }
        }

        [Test]
        public void ExportPaymentMapToBES_InvokeBT()
        {
            // The client is disposed by the using block; the response is not checked, so the test
            // passes whenever the service call does not throw.
            using (var contractsClient = new ContractsServiceClient())
            {
                RequestMessageInfo requestMessageInfo = new RequestMessageInfo()
                {
                    UserCode = userCode,
                    CompanyCode = companyCode,
                    ApplicationName = applicationName
                };

                ExportPaymentMapToBESRequestMessage request = new ExportPaymentMapToBESRequestMessage(requestMessageInfo);
                request.PaymentMapId = paymentMapId;

                ExportPaymentMapToBESResponseMessage response = contractsClient.ExportPaymentMapToBES(request);
            }
            
        }

        [Test]
        public void ExportPaymentMapToBESsplitSuppliers_InvokeBT()
        {
            string fileName;
            using (var contractsClient = new ContractsServiceClient())
            {
                RequestMessageInfo requestMessageInfo = new RequestMessageInfo()
                {
                    UserCode = userCode,
                    CompanyCode = companyCode,
                    ApplicationName = applicationName
                };

                ExportPaymentMapToBESsplitSuppliersRequestMessage request =
                    new ExportPaymentMapToBESsplitSuppliersRequestMessage(requestMessageInfo);
                request.PaymentMapId = paymentMapId;

                ExportPaymentMapToBESsplitSuppliersResponseMessage response =
                    contractsClient.ExportPaymentMapToBESsplitSuppliers(request);
                // The value is read inside the using block while the response is in scope, then
                // asserted after the client is closed.
                fileName = response.FileURIParameters;
            }
            Assert.IsNotNull(fileName);
            Console.Out.WriteLine(fileName);
        }

        [Test]
        public void ExportAllToBES_ExecuteBT()
        {           
            var businessTransactionInfo = new ApplicationInfo();
            businessTransactionInfo.ClientApplicationName = applicationName;
            // The application info is stamped with the current UTC time on each run.
            businessTransactionInfo.ClientApplicationDateTime = DateTime.UtcNow;
            // The input is left empty, so no map id is given and the transaction decides on its
            // own which maps to export.
            var inputData = new ExportAllToBESBusinessTransactionInput();

            using (var businessTransaction = new ExportAllToBESBusinessTransaction(
                businessTransactionInfo,
                new SessionInfo()
                {
                    ResponsibleUser = userCode,
                    LoggedCompanyCode = companyCode,
                },
                new ProcessInfo()))
            {
                businessTransaction.Input = inputData;
                // This runs the transaction in-process with the given session, unlike
                // ExportAllToBES_InvokeBT, which reaches the same operation through the service
                // client.
                businessTransaction.Execute();
            }            

        }

        [Test]
        public void ExportAllToBES_InvokeBT()
        {
            using (var contractsClient = new ContractsServiceClient())
            {
                RequestMessageInfo requestMessageInfo = new RequestMessageInfo()
                {
                    UserCode = userCode,
                    CompanyCode = companyCode,
                    ApplicationName = applicationName
                };

                // The request carries only message info and no map id, matching the empty input
                // used in ExportAllToBES_ExecuteBT.
                ExportAllToBESRequestMessage request =
                    new ExportAllToBESRequestMessage(requestMessageInfo);
            
                ExportAllToBESResponseMessage response =
                    contractsClient.ExportAllToBES(request);

            }
        }

        /// <summary>
        /// Skipped by the ignore attribute; when run, it expects the service call to throw
        /// NullReferenceException rather than to import the stored file.
        /// </summary>
        [Ignore("Not tested due to the file hash")]
        [Test]
        public void ImportPaymentMapFromBES_InvokeBT()
        {
            String fileContent = ExampleXMLFromBES_Type2;
            var file = System.Text.Encoding.UTF8.GetBytes(fileContent);

            // The archive name joins the application name, the import transaction's type name and
            // the current UTC time formatted as yyyy-MM-dd_HHmmss, so each run stores under a new
            // name.
            string docName = string.Format("{0}_{1}_{2:yyyy-MM-dd_HHmmss}", applicationName, typeof(ImportPaymentMapFromBESBusinessTransaction).Name, DateTime.UtcNow);
            ClientArchive clientArchive = new ClientArchive();
            // The returned hash identifies the stored file; it is the only file reference the
            // request sends.
            string fileHash = clientArchive.StoreTempFileFromByteArr(docName, file, userCode, companyCode);
            // The URI parameters returned here are discarded.
            clientArchive.RetrieveTempFileURIParameters(fileHash, docName, userCode, companyCode);

            using (var client = new ContractsServiceClient())
            {
                RequestMessageInfo requestMessageInfo = new RequestMessageInfo()
                {
                    UserCode = userCode,
                    CompanyCode = companyCode,
                    ApplicationName = applicationName
                };

                ImportPaymentMapFromBESRequestMessage req = new ImportPaymentMapFromBESRequestMessage(requestMessageInfo);
                
                req.FileHash = fileHash;
                
                Assert.Throws<NullReferenceException>(() => client.ImportPaymentMapFromBES(req));
            }
        }


        /// <summary>
        /// Each Contrato of the split message holds the documents of one supplier, with their own
        /// count and sum.
        /// </summary>
        [Test]
        public void ExportPaymentMapToBESsplitSuppliers_OneContractPerSupplier()
        {
            // Same export call as ExportPaymentMapToBESsplitSuppliers_InvokeBT, but here the
            // produced file is read back and checked against the map's documents.
            string fileURIParameters;
            using (var contractsClient = new ContractsServiceClient())
            {
                var request = new ExportPaymentMapToBESsplitSuppliersRequestMessage(new RequestMessageInfo { UserCode = userCode, CompanyCode = companyCode, ApplicationName = applicationName });
                request.PaymentMapId = paymentMapId;
                fileURIParameters = contractsClient.ExportPaymentMapToBESsplitSuppliers(request).FileURIParameters;
            }

            // The hash is taken from the first '&'-separated parameter by dropping its first five
            // characters, so the parameters must begin with hash=; for hash=abc&x=1 the result is
            // abc.
            string fileHash = fileURIParameters.Split('&')[0].Substring("hash=".Length);
            var message = new XmlDocument();
            // The stored file is read back from the archive under the same user and company and
            // parsed straight from its bytes.
            message.Load(new System.IO.MemoryStream(new ClientArchive().RetrieveTempFileByteArr(fileHash, userCode, companyCode)));
            var documents = PaymentMap.Repository.GetById(paymentMapId).Documents;
            XmlNodeList contracts = message.GetElementsByTagName("Contrato");

            // The number of Contrato elements must equal the number of distinct supplier ids; with
            // documents from suppliers 5, 5 and 7 that is two contracts.
            Assert.AreEqual(documents.Select(doc => doc.SupplierCompanyId).Distinct().Count(), contracts.Count);
            foreach (XmlElement contract in contracts)
            {
                // Each contract is matched to a supplier through its first Documento's
                // EntVendedora text, compared with the supplier id turned into a string.
                var supplierDocuments = documents.Where(doc => doc.SupplierCompanyId.ToString() == contract["Documento"]["EntVendedora"].InnerText).ToList();
                // ndoc is compared as text against the count written out as a string.
                Assert.AreEqual(supplierDocuments.Count.ToString(), contract.GetAttribute("ndoc"));
                // The sum is parsed with the invariant culture so a dot decimal such as 100.000000
                // reads correctly; decimal equality ignores scale, so it equals a document sum of
                // 100.
                Assert.AreEqual(supplierDocuments.Sum(doc => doc.Amount), decimal.Parse(contract.GetAttribute("somavalortotal"), System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        [Test]
        public void ExportAllToBES_ExportsMapNotYetExported()
        {
            // The last map returned by GetAll is used, so the map under test changes as the
            // repository changes.
            PaymentMap paymentMap = PaymentMap.Repository.GetAll().Last();
            paymentMap.State = PaymentMapStateEnum.Registered;
            // Forcing the map to Registered and saving it first means the Exported state checked
            // afterwards can only come from this transaction run.
            PaymentMap.Repository.Save(paymentMap);

            using (var businessTransaction = new ExportAllToBESBusinessTransaction(new ApplicationInfo(), new SessionInfo { ResponsibleUser = userCode, LoggedCompanyCode = companyCode }, new ProcessInfo()))
            {
                businessTransaction.Input = new ExportAllToBESBusinessTransactionInput();
                businessTransaction.Execute();
            }

            // The map is reloaded by id so the assert sees the saved state, not the in-memory
            // object changed above.
            Assert.AreEqual(PaymentMapStateEnum.Exported, PaymentMap.Repository.GetById(paymentMap.Id).State);
        }

        /// <summary>
        /// The service finds the stored answer by its hash and writes its states onto the stored
        /// document with the same Id.
        /// </summary>
        [Test]
        public void ImportPaymentMapFromBES_InvokeBT_UpdatesStoredDocument()
        {
            PaymentMap paymentMap = PaymentMap.Repository.GetById(paymentMapId);
            // Document 81 is reset to Registered first so that the Approved states asserted below
            // result from the import; First throws if map 1 has no document 81.
            paymentMap.Documents.First(doc => doc.Id == 81).State = FinancialDocumentStateEnum.Registered;
            PaymentMap.Repository.Save(paymentMap);
            // The Type2 sample declares UTF-8, which matches the encoding used to turn it into
            // bytes for the archive.
            string fileHash = new ClientArchive().StoreTempFileFromByteArr("answer", Encoding.UTF8.GetBytes(ExampleXMLFromBES_Type2), userCode, companyCode);

            using (var client = new ContractsServiceClient())
            {
                var request = new ImportPaymentMapFromBESRequestMessage(new RequestMessageInfo { UserCode = userCode, CompanyCode = companyCode, ApplicationName = applicationName });
                request.FileHash = fileHash;
                client.ImportPaymentMapFromBES(request);
            }

            FinancialDocument document = PaymentMap.Repository.GetById(paymentMapId).Documents.First(doc => doc.Id == 81);
            // Both the document state and the state by financial entity are expected to be
            // Approved after importing the Type2 sample.
            Assert.AreEqual(FinancialDocumentStateEnum.Approved, document.State);
            Assert.AreEqual(FinancialDocumentStateByFinancialEntityEnum.Approved, document.StateByFinancialEntity);
        }

        [Test]
        public void ImportXML_UnknownOperationType()
        {
            XmlDocument paymentMapXmlDoc = new XmlDocument();
            // Operation type 1 is outside the types 2, 3 and 4 covered by the other import tests;
            // the empty observation produces an empty Observacoes element.
            paymentMapXmlDoc.LoadXml(CustomXMLFromBES(1, 81, 33701, "CR-MSG1", "100", "0", "1", ""));

            // Loading an operation type the loader does not handle is expected to raise
            // GuarantingException rather than return a list.
            Assert.Throws<GuarantingException>(() => ImportPaymentMapFromBESBusinessTransaction.LoadFinancialDocumentsFromXML(paymentMapXmlDoc));
        }

        [Test]
        public void ImportXML_Type2()
        {
            string XMLContractCoordinator = ExampleXMLFromBES_Type2;

            long docId = 81;
            long supplierCompanyId = 33701;
            string docReference = "CR-MSG1";
            decimal amount = 100;

            // With operation type 2 and Estado 1, both states are expected to be Approved.
            FinancialDocumentStateEnum state = FinancialDocumentStateEnum.Approved;
            FinancialDocumentStateByFinancialEntityEnum stateByFinancialEntity = FinancialDocumentStateByFinancialEntityEnum.Approved;
            // The sample's Observacoes element is empty, yet the imported observation is expected
            // to be null, not an empty string.
            String observation = null;

            XmlDocument paymentMapXmlDoc = new XmlDocument();
            paymentMapXmlDoc.LoadXml(XMLContractCoordinator);

            CustomList<FinancialDocument> list = ImportPaymentMapFromBESBusinessTransaction.LoadFinancialDocumentsFromXML(paymentMapXmlDoc);
            // FirstOrDefault returns null on an empty list, which the helper's IsNotNull check
            // reports as a failure.
            FinancialDocument document = list.FirstOrDefault();
            
            AssertImportedFinancialDocument(document, docId, supplierCompanyId, docReference, amount, state, stateByFinancialEntity, observation);

        }

        [Test]
        public void ImportXML_Type3()
        {
            string XMLContractCoordinator = ExampleXMLFromBES_Type3;

            XmlDocument paymentMapXmlDoc = new XmlDocument();
            paymentMapXmlDoc.LoadXml(XMLContractCoordinator);

            CustomList<FinancialDocument> list = ImportPaymentMapFromBESBusinessTransaction.LoadFinancialDocumentsFromXML(paymentMapXmlDoc);
            FinancialDocument document = list.FirstOrDefault();

            // Type3 has the same Estado 1 as Type2, but its operation type 3 is expected to give
            // Processed and PaymentCanceled; ValorTotal 121.000000 is expected as 121.
            AssertImportedFinancialDocument(document, 591, 33701, "Factura#0001", 121, FinancialDocumentStateEnum.Processed, FinancialDocumentStateByFinancialEntityEnum.PaymentCanceled, null);

        }

        [Test]
        public void ImportXML_Type4()
        {
            string XMLContractCoordinator = ExampleXMLFromBES_Type4;

            XmlDocument paymentMapXmlDoc = new XmlDocument();
            paymentMapXmlDoc.LoadXml(XMLContractCoordinator);

            CustomList<FinancialDocument> list = ImportPaymentMapFromBESBusinessTransaction.LoadFinancialDocumentsFromXML(paymentMapXmlDoc);
            FinancialDocument document = list.FirstOrDefault();

            // The Type4 sample differs from Type3 only in its operation type, and that alone
            // changes the expected state by financial entity to Rejected.
            AssertImportedFinancialDocument(document, 591, 33701, "Factura#0001", 121, FinancialDocumentStateEnum.Processed, FinancialDocumentStateByFinancialEntityEnum.Rejected, null);
        }


        [Test]
        public void ImportXML_Error()
        {
            // Operation type 2 matches the Type2 sample; only Estado and Observacoes differ, which
            // isolates their effect.
            int operationType = 2;

            long docId = 81;
            long supplierCompanyId = 33701;
            string docReference = "CR-MSG1";
            decimal amount = 100;
            string antecipation = "0";
            // Estado 2, unlike the samples' Estado 1, is expected to give
            // FinancialDocumentStateEnum.Error.
            string state = "2";
            string observation = "Error";
                                      

            // amount.ToString() of 100 is 100 in every culture, since the value has no fractional
            // part and so no decimal separator.
            string XMLContractCoordinator = CustomXMLFromBES(operationType, docId, supplierCompanyId, docReference, amount.ToString(), antecipation, state, observation);

            XmlDocument paymentMapXmlDoc = new XmlDocument();
            paymentMapXmlDoc.LoadXml(XMLContractCoordinator);

            CustomList<FinancialDocument> list = ImportPaymentMapFromBESBusinessTransaction.LoadFinancialDocumentsFromXML(paymentMapXmlDoc);
            FinancialDocument document = list.FirstOrDefault();

            // The state by financial entity is expected to stay null here, while the observation
            // text is carried over unchanged.
            AssertImportedFinancialDocument(document, docId, supplierCompanyId, docReference, amount, FinancialDocumentStateEnum.Error, null, observation);

        }

        /// <summary>
        /// Builds one-document import XML for string.Format: placeholder 0 is the operation type, 1
        /// to 3 fill IDDocumento, EntVendedora and RefDocumento, 4 fills both somavalortotal and
        /// ValorTotal, 5 fills Antecipacao, 6 fills Estado and 7 fills Observacoes; the other
        /// attributes and dates are fixed.
        /// </summary>
        private static string CustomXMLFromBES(int operationType, long docId, long supplierCompanyId, 
            string docReference, string amount, string antecipation, string state, string observation)
        {
            string CustomXMLFromBES = 
                "<?xml version=\"1.0\" encoding=\"iso-8859-1\"?>" +
                "<Operation type=\"{0}\" version=\"Versão 1.0\" idficheiro=\"12-01-2008_12:20:58\" dataficheiro=\"12-01-2008\" autor=\"solvelin\">" +
                "\t<Header/>" +
                "\t<Body>" +
                "\t\t<Contrato idcompra=\"503\" refcompra=\"123__pinceis e rolos\" idcontrato=\"3\" refcontrato=\"CTEST-01\" entcompradora=\"CofCmpTest\" ndoc=\"1\" somavalortotal=\"{4}\" UnMonetaria=\"EUR\">" +
                "\t\t\t<Documento>" +
                "\t\t\t\t<IDDocumento>{1}</IDDocumento>" +
                "\t\t\t\t<TipoDocumento>FT</TipoDocumento>" +
                "\t\t\t\t<EntVendedora>{2}</EntVendedora>" +
                "\t\t\t\t<RefDocumento>{3}</RefDocumento>" +
                "\t\t\t\t<DataFactura>01-01-2008</DataFactura>" +
                "\t\t\t\t<DataVencimento>11-05-2008</DataVencimento>" +
                "\t\t\t\t<ValorTotal>{4}</ValorTotal>" +
                "\t\t\t\t<Antecipacao>{5}</Antecipacao>" +
                "\t\t\t\t<DataAntecipacao>13-01-2008</DataAntecipacao>" +
                "\t\t\t\t<DataPagamento>11-05-2008</DataPagamento>" +
                "\t\t\t\t<ValorLiqPago>0</ValorLiqPago>" +
                "\t\t\t\t<CustosComGarantia>0</CustosComGarantia>" +
                "\t\t\t\t<CustosComPagamento>0</CustosComPagamento>" +
                "\t\t\t\t<CustosJuros>0</CustosJuros>" +
                "\t\t\t\t<OutrosCustos>0</OutrosCustos>" +
                "\t\t\t\t<Estado>{6}</Estado>" +
                "\t\t\t\t<Observacoes>{7}</Observacoes>" +
                "\t\t\t</Documento>" +
                "\t\t</Contrato>" +
                "\t</Body>" +
                "</Operation>";

            // The template holds no literal braces, so string.Format sees only the eight numbered
            // placeholders; the arguments are inserted without XML escaping.
            return string.Format(CustomXMLFromBES, operationType, docId, supplierCompanyId, docReference, amount, antecipation, state, observation);

        }


        /// <summary>
        /// The nullable state by financial entity lets callers assert that no value was set, as
        /// ImportXML_Error does by passing null.
        /// </summary>
        private static void AssertImportedFinancialDocument(FinancialDocument doc, long docId, long supplierCompanyId, string docReference, decimal amount, FinancialDocumentStateEnum state, 
            FinancialDocumentStateByFinancialEntityEnum? stateByFinancialEntity, String observation)
        {
            // Checking for null first gives a clear assertion failure when the loaded list is
            // empty, instead of a NullReferenceException on the property reads below.
            Assert.IsNotNull(doc);
            Assert.AreEqual(docId, doc.Id);
            Assert.AreEqual(supplierCompanyId, doc.SupplierCompanyId);
            // The document reference from RefDocumento is expected in the document's Name.
            Assert.AreEqual(docReference, doc.Name);
            Assert.AreEqual(amount, doc.Amount);
            Assert.AreEqual(state, doc.State);
            Assert.AreEqual(stateByFinancialEntity, doc.StateByFinancialEntity);
            Assert.AreEqual(observation, doc.Observation);

        }


        /// <summary>
        /// This sample is used both by ImportXML_Type2 and as the archived answer for the import
        /// service tests, so it must keep document 81 and supplier 33701 to match the stored map.
        /// </summary>
        private static string ExampleXMLFromBES_Type2 = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" + 
        "  <Operation type=\"2\" version=\"Versão 1.0\" idficheiro=\"CR2\" dataficheiro=\"15-03-2007\" autor=\"XYZ\">" +
         "  <Header />" +
         "  <Body>" +
         " <Contrato idcompra=\"61\" refcompra=\"CR-Mensagens\" idcontrato=\"3\" refcontrato=\"CTEST-01\" entcompradora=\"CofCmpTest\" ndoc=\"1\" somavalortotal=\"100.000000\" UnMonetaria=\"EUR\">" +
         " <Documento>" +
          "  <IDDocumento>81</IDDocumento>" +
           "   <TipoDocumento>FT</TipoDocumento>" +
           "   <EntVendedora>33701</EntVendedora>" +
          "  <RefDocumento>CR-MSG1</RefDocumento>" +
           "   <DataFactura>01-01-2007</DataFactura>" +
           "   <DataVencimento>18-08-2007</DataVencimento>" +
           "   <ValorTotal>100.000000</ValorTotal>" +
           "   <Antecipacao>1</Antecipacao>" +
           "   <DataAntecipacao>20-06-2007</DataAntecipacao>" +
           "   <DataPagamento>18-08-2007</DataPagamento>" +
           "   <ValorLiqPago>0</ValorLiqPago>" +
           "   <CustosComGarantia>0</CustosComGarantia>" +
           "   <CustosComPagamento>0</CustosComPagamento>" +
          "  <CustosJuros>0</CustosJuros>" +
           "   <OutrosCustos>0</OutrosCustos>" +
           "   <Estado>1</Estado>" +
           "   <Observacoes />" +
           "   </Documento>" +
        "</Contrato>" +
        "  </Body>" +
        "  </Operation>";

        /// <summary>
        /// Shared by ImportXML_Type3; apart from the declared encoding and whitespace its shape
        /// matches CustomXMLFromBES, with operation type 3 and document 591.
        /// </summary>
        private static string ExampleXMLFromBES_Type3 = "<?xml version=\"1.0\" encoding=\"iso-8859-1\"?>" +
        "<Operation type=\"3\" version=\"Versão 1.0\" idficheiro=\"12-01-2008_12:20:58_{B1EB0538-19CB-4148-843F-BE547F954EC6}\" dataficheiro=\"12-01-2008\" autor=\"solvelin\">" +
        "\t<Header/>" +
        "\t<Body>" +
        "\t\t<Contrato idcompra=\"503\" refcompra=\"123__pinceis e rolos\" idcontrato=\"3\" refcontrato=\"CTEST-01\" entcompradora=\"CofCmpTest\" ndoc=\"1\" somavalortotal=\"121.000000\" UnMonetaria=\"EUR\">" +
        "\t\t\t<Documento>" +
        "\t\t\t\t<IDDocumento>591</IDDocumento>" +
        "\t\t\t\t<TipoDocumento>FT</TipoDocumento>" +
        "\t\t\t\t<EntVendedora>33701</EntVendedora>" +
        "\t\t\t\t<RefDocumento>Factura#0001</RefDocumento>" +
        "\t\t\t\t<DataFactura>01-01-2008</DataFactura>" +
        "\t\t\t\t<DataVencimento>11-05-2008</DataVencimento>" +
        "\t\t\t\t<ValorTotal>121.000000</ValorTotal>" +
        "\t\t\t\t<Antecipacao>1</Antecipacao>" +
        "\t\t\t\t<DataAntecipacao>13-01-2008</DataAntecipacao>" +
        "\t\t\t\t<DataPagamento>11-05-2008</DataPagamento>" +
        "\t\t\t\t<ValorLiqPago>0</ValorLiqPago>" +
        "\t\t\t\t<CustosComGarantia>0</CustosComGarantia>" +
        "\t\t\t\t<CustosComPagamento>0</CustosComPagamento>" +
        "\t\t\t\t<CustosJuros>0</CustosJuros>" +
        "\t\t\t\t<OutrosCustos>0</OutrosCustos>" +
        "\t\t\t\t<Estado>1</Estado>" +
        "\t\t\t\t<Observacoes/>" +
        "\t\t\t</Documento>" +
        "\t\t</Contrato>" +
        "\t</Body></Operation>";

        /// <summary>
        /// Identical to the Type3 sample except for its operation type attribute, so
        /// ImportXML_Type3 and ImportXML_Type4 differ in that single input.
        /// </summary>
        private static string ExampleXMLFromBES_Type4 = "<?xml version=\"1.0\" encoding=\"iso-8859-1\"?>" +
        "<Operation type=\"4\" version=\"Versão 1.0\" idficheiro=\"12-01-2008_12:20:58_{B1EB0538-19CB-4148-843F-BE547F954EC6}\" dataficheiro=\"12-01-2008\" autor=\"solvelin\">" +
        "\t<Header/>" +
        "\t<Body>" +
        "\t\t<Contrato idcompra=\"503\" refcompra=\"123__pinceis e rolos\" idcontrato=\"3\" refcontrato=\"CTEST-01\" entcompradora=\"CofCmpTest\" ndoc=\"1\" somavalortotal=\"121.000000\" UnMonetaria=\"EUR\">" +
        "\t\t\t<Documento>" +
        "\t\t\t\t<IDDocumento>591</IDDocumento>" +
        "\t\t\t\t<TipoDocumento>FT</TipoDocumento>" +
        "\t\t\t\t<EntVendedora>33701</EntVendedora>" +
        "\t\t\t\t<RefDocumento>Factura#0001</RefDocumento>" +
        "\t\t\t\t<DataFactura>01-01-2008</DataFactura>" +
        "\t\t\t\t<DataVencimento>11-05-2008</DataVencimento>" +
        "\t\t\t\t<ValorTotal>121.000000</ValorTotal>" +
        "\t\t\t\t<Antecipacao>1</Antecipacao>" +
        "\t\t\t\t<DataAntecipacao>13-01-2008</DataAntecipacao>" +
        "\t\t\t\t<DataPagamento>11-05-2008</DataPagamento>" +
        "\t\t\t\t<ValorLiqPago>0</ValorLiqPago>" +
        "\t\t\t\t<CustosComGarantia>0</CustosComGarantia>" +
        "\t\t\t\t<CustosComPagamento>0</CustosComPagamento>" +
        "\t\t\t\t<CustosJuros>0</CustosJuros>" +
        "\t\t\t\t<OutrosCustos>0</OutrosCustos>" +
        "\t\t\t\t<Estado>1</Estado>" +
        "\t\t\t\t<Observacoes/>" +
        "\t\t\t</Documento>" +
        "\t\t</Contrato>" +
        "\t</Body></Operation>";

    }
}
