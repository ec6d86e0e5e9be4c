using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using Stubs;

namespace TrustManagement.Tests
{
    /// <summary>
    /// The other platform's stand-in, hosted in-process on 127.0.0.1 at a free port.
    /// </summary>
    public sealed class StubHost : IDisposable
    {
        /// <summary>
        /// A closed port on this machine: calls to it fail.
        /// </summary>
        public const string Unreachable = "http://127.0.0.1:1";

        private readonly WebApplication _app;

        public StubHost()
        {
            _app = RemotePlatform.Build(Platform, "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning");
            _app.Start();
            Url = _app.Urls.First();
        }

        public RemotePlatform Platform { get; } = new RemotePlatform();

        public string Url { get; }

        public void Dispose()
        {
            _app.StopAsync().Wait();
        }
    }
}
