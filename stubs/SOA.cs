// Stand-in for the maker's common library (Fenlalio.CommonLibrary.SOA), which can't be had here.
namespace Fenlalio.CommonLibrary.SOA
{
    using System.Runtime.Serialization;
    using Fenlalio.CommonLibrary.Common;

    /// <summary>
    /// Who calls a service: sent with every request message.
    /// </summary>
    [DataContract]
    public class RequestMessageInfo
    {
        [DataMember]
        public string UserCode { get; set; }

        [DataMember]
        public string CompanyCode { get; set; }

        [DataMember]
        public ApplicationNamesEnum ApplicationName { get; set; }
    }
}
