// Stand-in for the maker's common library (Fenlalio.CommonLibrary.BusinessTransactions), which can't be had here.
namespace Fenlalio.CommonLibrary.BusinessTransactions
{
    using System;
    using Fenlalio.CommonLibrary.Common;

    public class ApplicationInfo
    {
        public ApplicationNamesEnum ClientApplicationName { get; set; }

        public DateTime ClientApplicationDateTime { get; set; }
    }

    public class SessionInfo
    {
        public string ResponsibleUser { get; set; }

        public string LoggedCompanyCode { get; set; }
    }

    public class ProcessInfo
    {
    }

    /// <summary>
    /// One unit of business work: set Input, then Execute.
    /// </summary>
    public abstract class BusinessTransaction<TInput> : IDisposable
    {
        protected BusinessTransaction(ApplicationInfo applicationInfo, SessionInfo sessionInfo, ProcessInfo processInfo)
        {
            ApplicationInfo = applicationInfo;
            SessionInfo = sessionInfo;
            ProcessInfo = processInfo;
        }

        public ApplicationInfo ApplicationInfo { get; private set; }

        public SessionInfo SessionInfo { get; private set; }

        public ProcessInfo ProcessInfo { get; private set; }

        public TInput Input { get; set; }

        public abstract void Execute();

        public void Dispose()
        {
        }
    }
}
