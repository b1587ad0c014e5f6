namespace AlneDex.Guaranting
{
    using System;
    using System.ServiceModel;
    using System.Threading;
    using AlneDex.Guaranting.Services.Contracts.Contracts;

    /// <summary>
    /// Hosts the Contracts service, as its App.config sets it up, until the process is stopped.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var host = new ServiceHost(typeof(ContractsService));
            host.Open();
            foreach (var endpoint in host.Description.Endpoints)
            {
                Console.WriteLine("Contracts service listening on {0}", endpoint.Address);
            }

            Thread.Sleep(Timeout.Infinite);
        }
    }
}
