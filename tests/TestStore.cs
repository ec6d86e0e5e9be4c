/*
 * Test helper that wipes the platform and relation tables, clears PlatformFactory's cache, and
 * seeds rows through the project's own services. Calling Reset before seeding lets each test start
 * from an empty store with fresh identities and no cached platform state from an earlier test.
 */
using System;
using Npgsql;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Services.TrustManagement;
using VALRELIO.Services.TrustManagement.Entities;
using VALRELIO.Services.TrustManagement.Services;
using Xunit;

// The tests share one database and PlatformFactory's cache, and leave the store empty.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TrustManagement.Tests
{
    /// <summary>
    /// Empties the store and PlatformFactory's cache, and puts rows in through the project's services.
    /// </summary>
    public static class TestStore
    {
        public static IPlatformService Platforms
        {
            get { return ServiceFactory.GetService<IPlatformService>(); }
        }

        public static void Reset()
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(EntityService<Platform>.ConnectionString))
            {
                conn.Open();
                // RESTART IDENTITY also resets the tables' sequences, so generated IDs start over
                // in every test.
                new NpgsqlCommand("TRUNCATE platform, platformrelation RESTART IDENTITY", conn).ExecuteNonQuery();
            }
            PlatformFactory.Current = null;
        }

        public static Platform AddPlatform(string code, bool isLocal = false, bool isTrustCenter = false, string internet = null, string trustCenter = null)
        {
            long keyID;
            // TryParse leaves keyID at 0 for a non-numeric code, so "A1" gives PlatformkeyID 0,
            // while "42" gives 42.
            long.TryParse(code, out keyID);
            Platform platform = new Platform { PlatformCode = code, PlatformName = "P" + code, PlatformkeyID = keyID, IsLocal = isLocal,
                IsTrustCenter = isTrustCenter, PlatformInternet = internet, TrustCenterWebSite = trustCenter };
            // Storing the returned ID gives callers the row's key for later lookups.
            platform.PlatformID = Platforms.InsertEntity(platform);
            return platform;
        }

        public static long AddRelation(string requester, string replier, int state)
        {
            return ServiceFactory.GetService<IPlatformRelationService>().InsertEntity(new PlatformRelation
            {
                RequesterPlat = requester, ReplayPlat = replier, RelationState = state, CreateTime = DateTime.Now
            });
        }
    }
}
