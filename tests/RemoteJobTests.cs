/*
 * Runs the PlatformManager, TrustCenterManager and PlatformRelationManager jobs that call another
 * platform over SOAP, against two StubHost objects: _center serves as a trust center address and
 * _target as a platform's internet address. Each test seeds the local store through TestStore,
 * runs one job, then checks both the store and what each host recorded. StubHost.Unreachable is an
 * address no call gets through to, so those cases show what a job leaves behind when a remote call
 * fails.
 */
using System;
using System.Linq;
using VALRELIO.Services.TrustManagement;
using VALRELIO.Services.TrustManagement.Entities;
using VALRELIO.Services.TrustManagement.Services;
using Xunit;
using Dto = VALRELIO.Services.TrustManagement.Services.WcfPlatformService.Platform;

namespace TrustManagement.Tests
{
    /// <summary>
    /// The jobs that call another platform: the stand-in plays the trust center and the target platform.
    /// </summary>
    public sealed class RemoteJobTests : IDisposable
    {
        private readonly StubHost _center = new StubHost();
        private readonly StubHost _target = new StubHost();

        /// <summary>
        /// xUnit creates a new instance per test, so this reset and the one in Dispose give every
        /// test an empty store.
        /// </summary>
        public RemoteJobTests()
        {
            TestStore.Reset();
        }

        public void Dispose()
        {
            _center.Dispose();
            _target.Dispose();
            TestStore.Reset();
        }

        /// <summary>
        /// Builds a local member whose internet address is the target host and whose trust center
        /// is the center host. A second name can be passed to show an update.
        /// </summary>
        private Platform Member(string code, string name = "M")
        {
            return new Platform { PlatformCode = code, PlatformName = name, IsLocal = true, PlatformInternet = _target.Url, TrustCenterWebSite = _center.Url };
        }

        /// <summary>
        /// Reads through the manager under test, which StoreJobTests expects to give null both when
        /// no row matches and when two rows do.
        /// </summary>
        private static PlatformRelation Relation(string requester, string replier)
        {
            return new PlatformRelationManager().GetEntityByRequestAndReplyCode(requester, replier);
        }

        /// <summary>
        /// A member's first submit is expected to store one row whose PlatformkeyID is the code as
        /// a number (2001) and to register it at the center. A second submit with the same code and
        /// a new name leaves a single local row and replaces the center's entry.
        /// </summary>
        [Fact]
        public void PlatformSubmit_Member_RegistersThenUpdatesAtCenter()
        {
            PlatformManager manager = new PlatformManager();
            Assert.True(manager.PlatformSubmit(Member("2001")));
            Assert.Equal(2001, TestStore.Platforms.GetEntityByPlatformCode("2001").PlatformkeyID);
            Assert.Equal(2001, _center.Platform.Platforms["2001"].PlatformkeyID);

            Assert.True(manager.PlatformSubmit(Member("2001", "Renamed")));
            Assert.Equal("Renamed", Assert.Single(new TrustCenterManager().GetAllPlatform()).PlatformName);
            Assert.Equal("Renamed", _center.Platform.Platforms["2001"].PlatformName);
        }

        /// <summary>
        /// With the center unreachable, the submit is expected to return false, keep no platform
        /// row and leave PlatformFactory.Current null.
        /// </summary>
        [Fact]
        public void PlatformSubmit_CenterUnreachable_RollsBackInsert()
        {
            Platform member = Member("2001");
            member.TrustCenterWebSite = StubHost.Unreachable;
            Assert.False(new PlatformManager().PlatformSubmit(member));
            Assert.Empty(new TrustCenterManager().GetAllPlatform());
            Assert.Null(PlatformFactory.Current);
        }

        /// <summary>
        /// The center lists 2001 (the local row), 2002, and 2003, which is already stored locally.
        /// Sync is expected to insert only 2002, marked agreed, trust center and not local, with
        /// key 2002. It should keep 2003's local name P2003 rather than the center's.
        /// </summary>
        [Fact]
        public void SyncPlatformFromTrustCenter_InsertsUnknownCodes_NonNumericRollsBack()
        {
            TestStore.AddPlatform("2001", isLocal: true, trustCenter: _center.Url);
            TestStore.AddPlatform("2003");
            foreach (string code in new[] { "2001", "2002", "2003" })
            {
                _center.Platform.Platforms[code] = new Dto { PlatformCode = code, PlatformName = "Center's", IsTrustCenter = code == "2002" };
            }

            new PlatformManager().SyncPlatformFromTrustCenter();
            Platform synced = TestStore.Platforms.GetEntityByPlatformCode("2002");
            Assert.True(synced.IsAgree && synced.IsTrustCenter && !synced.IsLocal);
            Assert.Equal(2002, synced.PlatformkeyID);
            Assert.Equal("P2003", TestStore.Platforms.GetEntityByPlatformCode("2003").PlatformName);

            // A numeric 2004 and a non-numeric abc then arrive together: sync throws and 2004 is
            // not kept either, so the whole batch is undone.
            _center.Platform.Platforms["2004"] = new Dto { PlatformCode = "2004" };
            _center.Platform.Platforms["abc"] = new Dto { PlatformCode = "abc" };
            Assert.ThrowsAny<Exception>(() => new PlatformManager().SyncPlatformFromTrustCenter());
            Assert.Equal(0, TestStore.Platforms.ExistByPlatformCode("2004"));
        }

        [Fact]
        public void JoinTrustCenter_AgreesAndCallsOthers_FailureRollsBackBatch()
        {
            TestStore.AddPlatform("1001", isLocal: true, isTrustCenter: true);
            TestStore.AddPlatform("2001", internet: _target.Url);
            TestStore.AddPlatform("2002", internet: StubHost.Unreachable);
            TestStore.AddPlatform("2003", internet: _target.Url);
            TrustCenterManager manager = new TrustCenterManager();

            // Joining 1001 and 2001 is expected to mark 2001 agreed, keep its name and address,
            // and send only code 2001 to the target.
            Assert.True(manager.JoinTrustCenter(new[] { "1001", "2001" }));
            Platform joined = TestStore.Platforms.GetEntityByPlatformCode("2001");
            Assert.True(joined.IsAgree);
            Assert.Equal("P2001", joined.PlatformName);
            Assert.Equal(_target.Url, joined.PlatformInternet);
            Assert.Equal(new[] { "2001" }, _target.Platform.Joined);

            // The target refuses 2001, already joined: the batch rolls back and reports false.
            Assert.False(manager.JoinTrustCenter(new[] { "2001", "2003" }));
            Assert.False(TestStore.Platforms.GetEntityByPlatformCode("2003").IsAgree);

            // A batch holding unreachable 2002 throws instead of returning false, and 2003 again
            // stays unagreed.
            Assert.ThrowsAny<Exception>(() => manager.JoinTrustCenter(new[] { "2003", "2002" }));
            Assert.False(TestStore.Platforms.GetEntityByPlatformCode("2003").IsAgree);
        }

        /// <summary>
        /// From the trust center, a request is expected to create row 1001→2001 with state 0 and
        /// record it as pending at the target. Nothing is sent to the center host.
        /// </summary>
        [Fact]
        public void SendTrustCenter_FromCenter_CallsTarget_OncePerPair_FailureRollsBack()
        {
            TestStore.AddPlatform("1001", isLocal: true, isTrustCenter: true, trustCenter: _center.Url);
            TestStore.AddPlatform("2001", internet: _target.Url);
            TestStore.AddPlatform("2002", internet: StubHost.Unreachable);
            PlatformRelationManager manager = new PlatformRelationManager();

            Assert.True(manager.SendTrustCenter("2001"));
            Assert.Equal(0, Relation("1001", "2001").RelationState);
            Assert.False(_target.Platform.Relations[("1001", "2001")]);
            Assert.Empty(_center.Platform.Relations);

            // A second request for the same pair returns false and the row stays. A request to
            // unreachable 2002 returns false and leaves no relation.
            Assert.False(manager.SendTrustCenter("2001"));
            Assert.NotNull(Relation("1001", "2001"));

            Assert.False(manager.SendTrustCenter("2002"));
            Assert.False(manager.IsHasRelationWithTargetPlatID("1001", "2002"));
        }

        /// <summary>
        /// From a member, the request goes to its trust center instead: the center host records
        /// 2001→2002 as pending and the target host gets nothing.
        /// </summary>
        [Fact]
        public void SendTrustCenter_FromMember_CallsItsCenter()
        {
            TestStore.AddPlatform("2001", isLocal: true, trustCenter: _center.Url);
            TestStore.AddPlatform("2002", internet: _target.Url);

            Assert.True(new PlatformRelationManager().SendTrustCenter("2002"));
            Assert.NotNull(Relation("2001", "2002"));
            Assert.False(_center.Platform.Relations[("2001", "2002")]);
            Assert.Empty(_target.Platform.Relations);
        }

        /// <summary>
        /// Accepting an existing pending row from the center sets it to state 1 both locally and at
        /// the target. Accepting 2003, which has no row, returns false.
        /// </summary>
        [Fact]
        public void AcceptTrustCenter_FromCenter_CallsTarget_FalseWithoutRow()
        {
            TestStore.AddPlatform("1001", isLocal: true, isTrustCenter: true);
            TestStore.AddPlatform("2001", internet: _target.Url);
            TestStore.AddRelation("1001", "2001", 0);
            _target.Platform.Relations[("1001", "2001")] = false;
            PlatformRelationManager manager = new PlatformRelationManager();

            Assert.True(manager.AcceptTrustCenter("2001"));
            Assert.Equal(1, Relation("1001", "2001").RelationState);
            Assert.True(_target.Platform.Relations[("1001", "2001")]);

            Assert.False(manager.AcceptTrustCenter("2003"));
        }

        /// <summary>
        /// A member's accept goes to its center, which marks 2001→2002 accepted, and the local row
        /// moves to state 1.
        /// </summary>
        [Fact]
        public void AcceptTrustCenter_FromMember_CallsItsCenter()
        {
            TestStore.AddPlatform("2001", isLocal: true, trustCenter: _center.Url);
            TestStore.AddRelation("2001", "2002", 0);
            _center.Platform.Relations[("2001", "2002")] = false;

            Assert.True(new PlatformRelationManager().AcceptTrustCenter("2002"));
            Assert.Equal(1, Relation("2001", "2002").RelationState);
            Assert.True(_center.Platform.Relations[("2001", "2002")]);
        }

        /// <summary>
        /// With rows in both directions, relieving 2001 is expected to delete only the row that
        /// 2001 requested, keep 1001→2001 and clear the target's relation. A second call finds no
        /// row and returns false.
        /// </summary>
        [Fact]
        public void RelieveTrust_DeletesRequestersRelationAndCallsRequester()
        {
            TestStore.AddPlatform("1001", isLocal: true);
            TestStore.AddPlatform("2001", internet: _target.Url);
            TestStore.AddRelation("2001", "1001", 1);
            TestStore.AddRelation("1001", "2001", 1);
            _target.Platform.Relations[("2001", "1001")] = true;
            PlatformRelationManager manager = new PlatformRelationManager();

            Assert.True(manager.RelieveTrust("2001"));
            Assert.Null(Relation("2001", "1001"));
            Assert.NotNull(Relation("1001", "2001"));
            Assert.Empty(_target.Platform.Relations);

            Assert.False(manager.RelieveTrust("2001"));
        }

        /// <summary>
        /// A member's relieve empties the local platform table and removes its entry and relations
        /// at the center.
        /// </summary>
        [Fact]
        public void RelievePlatform_MemberTellsCenter_CenterOnlyClearsStore()
        {
            TestStore.AddPlatform("2001", isLocal: true, trustCenter: _center.Url);
            TestStore.AddPlatform("2002");
            _center.Platform.Platforms["2001"] = new Dto { PlatformCode = "2001" };
            _center.Platform.Relations[("2001", "2002")] = true;

            Assert.True(new PlatformManager().RelievePlatform());
            Assert.Empty(new TrustCenterManager().GetAllPlatform());
            Assert.Empty(_center.Platform.Platforms);
            Assert.Empty(_center.Platform.Relations);

            // A trust center's relieve empties its own table but leaves the center host's entry,
            // so the center is not told.
            TestStore.Reset();
            TestStore.AddPlatform("1001", isLocal: true, isTrustCenter: true, trustCenter: _center.Url);
            TestStore.AddPlatform("2001");
            _center.Platform.Platforms["1001"] = new Dto { PlatformCode = "1001" };

            Assert.True(new PlatformManager().RelievePlatform());
            Assert.Empty(new TrustCenterManager().GetAllPlatform());
            Assert.Single(_center.Platform.Platforms);
        }
    }
}
