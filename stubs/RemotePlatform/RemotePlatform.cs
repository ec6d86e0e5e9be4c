// Stand-in for another platform's web service (trust center or member), which can't be had here:
// serves IPlatformContract over SOAP at /WebService/Trust/PlatformInternalService.svc and keeps
// what it is sent in memory.
// Start: dotnet run --project stubs/RemotePlatform -- --urls http://127.0.0.1:5080
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using SoapCore;
using VALRELIO.Services.TrustManagement.Services.WcfPlatformService;

namespace Stubs
{
    /// <summary>
    /// 远程平台替身：登记的平台、已加入的平台编码、关系（请求方, 接收方）→ 是否已同意
    /// </summary>
    public class RemotePlatform : IPlatformContract
    {
        private readonly object _lock = new object();

        public Dictionary<string, Platform> Platforms { get; } = new Dictionary<string, Platform>();

        public HashSet<string> Joined { get; } = new HashSet<string>();

        public Dictionary<(string, string), bool> Relations { get; } = new Dictionary<(string, string), bool>();

        public static WebApplication Build(RemotePlatform platform, params string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Services.AddSoapCore();
            builder.Services.AddSingleton<IPlatformContract>(platform);
            WebApplication app = builder.Build();
            ((IApplicationBuilder)app).UseSoapEndpoint<IPlatformContract>("/WebService/Trust/PlatformInternalService.svc", new SoapEncoderOptions(), SoapSerializer.DataContractSerializer);
            return app;
        }

        public static void Main(string[] args)
        {
            Build(new RemotePlatform(), args).Run();
        }

        public bool RegistToTrustCenter(Platform _platformDTO)
        {
            lock (_lock) return Platforms.TryAdd(_platformDTO.PlatformCode, _platformDTO);
        }

        public bool UpdateLocalToTrustCenter(Platform _platformDTO)
        {
            lock (_lock)
            {
                if (!Platforms.ContainsKey(_platformDTO.PlatformCode)) return false;
                Platforms[_platformDTO.PlatformCode] = _platformDTO;
                return true;
            }
        }

        public bool JoinTrustCenter(string _platformCode)
        {
            lock (_lock) return Joined.Add(_platformCode);
        }

        public Platform[] GetAllPlatform(string currentPlatformCode)
        {
            lock (_lock) return Platforms.Values.Where(p => p.PlatformCode != currentPlatformCode).ToArray();
        }

        public bool AcceptTrustRequest(string requestPlatCode, string replayPlatCode)
        {
            return AddRelation(requestPlatCode, replayPlatCode);
        }

        public bool TrustCenterRegistRelation(string requestPlatCode, string replayPlatCode)
        {
            return AddRelation(requestPlatCode, replayPlatCode);
        }

        public bool ChangeLocalRelationState(string requestPlatCode, string replayPlatCode)
        {
            return Accept(requestPlatCode, replayPlatCode);
        }

        public bool ChangeTrustCenterRelationState(string requestPlatCode, string replayPlatCode)
        {
            return Accept(requestPlatCode, replayPlatCode);
        }

        public bool RelieveTrust(string requestCode, string replayPlatCode)
        {
            lock (_lock) return Relations.Remove(Key(requestCode, replayPlatCode));
        }

        public bool RelievePlatform(string platformCode)
        {
            lock (_lock)
            {
                foreach ((string, string) key in Relations.Keys.Where(k => k.Item1 == platformCode || k.Item2 == platformCode).ToList())
                {
                    Relations.Remove(key);
                }
                return Platforms.Remove(platformCode);
            }
        }

        private bool AddRelation(string requestPlatCode, string replayPlatCode)
        {
            lock (_lock) return Relations.TryAdd((requestPlatCode, replayPlatCode), false);
        }

        private bool Accept(string requestPlatCode, string replayPlatCode)
        {
            lock (_lock)
            {
                (string, string) key = Key(requestPlatCode, replayPlatCode);
                if (!Relations.ContainsKey(key)) return false;
                Relations[key] = true;
                return true;
            }
        }

        /// <summary>
        /// 两个编码之间的关系，不论哪一方是请求方；没有时为 (a, b)
        /// </summary>
        private (string, string) Key(string a, string b)
        {
            return Relations.ContainsKey((b, a)) ? (b, a) : (a, b);
        }
    }
}
