/*
 * Runs the jobs that touch only the local store: submitting a trust center's own row, loading
 * PlatformFactory.Current with its related platforms, code and trust-center lookups, and the
 * relation queries. Each test starts and ends with TestStore.Reset and seeds rows with
 * TestStore.AddPlatform and AddRelation. Results are read back through the managers,
 * PlatformFactory or TestStore.Platforms.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VALRELIO.Services.TrustManagement;
using VALRELIO.Services.TrustManagement.Entities;
using VALRELIO.Services.TrustManagement.Services;
using Xunit;

namespace TrustManagement.Tests
{
    /// <summary>
    /// The jobs that need no other platform, against the local store.
    /// </summary>
    public sealed class StoreJobTests : IDisposable
    {
        public StoreJobTests()
        {
            TestStore.Reset();
        }

        public void Dispose()
        {
            TestStore.Reset();
        }

        /// <summary>
        /// A trust center is expected to be stored as agreed, with PlatformkeyID 1001 from its
        /// code, and to become PlatformFactory.Current by reference. A second submit with code 1001
        /// updates the same PlatformID row rather than adding one, and Current becomes the new
        /// object.
        /// </summary>
        [Fact]
        public void PlatformSubmit_TrustCenter_InsertsAgreedThenUpdatesSameRow()
        {
            PlatformManager manager = new PlatformManager();
            Platform center = new Platform { PlatformCode = "1001", PlatformName = "A", IsTrustCenter = true, IsLocal = true };

            Assert.True(manager.PlatformSubmit(center));
            Platform stored = TestStore.Platforms.GetEntityByPlatformCode("1001");
            Assert.True(stored.IsAgree);
            Assert.Equal(1001, stored.PlatformkeyID);
            Assert.Same(center, PlatformFactory.Current);

            Platform renamed = new Platform { PlatformCode = "1001", PlatformName = "B", IsTrustCenter = true, IsLocal = true };
            Assert.True(manager.PlatformSubmit(renamed));
            Platform updated = Assert.Single(new TrustCenterManager().GetAllPlatform());
            Assert.Equal(stored.PlatformID, updated.PlatformID);
            Assert.Equal("B", updated.PlatformName);
            Assert.Same(renamed, PlatformFactory.Current);
        }

        /// <summary>
        /// With no local row, both LoadLocalPlatform and Current give null. After 1001 is stored as
        /// local with relations 1001→1002 (state 0) and 1003→1001 (state 1), Current is expected to
        /// list 1002 and 1003, whichever side requested and whatever the state, but not the
        /// unrelated 1004.
        /// </summary>
        [Fact]
        public void Current_LoadsLocalRowWithRelatedPlatforms()
        {
            PlatformManager manager = new PlatformManager();
            Assert.Null(manager.LoadLocalPlatform());
            Assert.Null(PlatformFactory.Current);

            Platform local = TestStore.AddPlatform("1001", isLocal: true);
            TestStore.AddPlatform("1002");
            TestStore.AddPlatform("1003");
            TestStore.AddPlatform("1004");
            TestStore.AddRelation("1001", "1002", 0);
            TestStore.AddRelation("1003", "1001", 1);

            Platform current = PlatformFactory.Current;
            Assert.Equal(local.PlatformID, current.PlatformID);
            Assert.Equal(new[] { "1002", "1003" }, current.PlatRelationList.Select(p => p.PlatformCode).OrderBy(c => c));
            // Related platforms also get PlatformkeyID from their code, here 1003.
            Assert.Equal(1003, current.PlatRelationList.Single(p => p.PlatformCode == "1003").PlatformkeyID);

            // Reads at one moment refill the one cached list: it must end with each related platform once.
            using (Barrier start = new Barrier(8))
            {
                // LongRunning gives each task its own thread, so all eight can wait in
                // SignalAndWait at once. On pool threads fewer tasks might start, and the barrier
                // would not release.
                Task.WaitAll(Enumerable.Range(0, 8).Select(i => Task.Factory.StartNew(() =>
                {
                    start.SignalAndWait();
                    return PlatformFactory.Current;
                }, TaskCreationOptions.LongRunning)).ToArray());
            }
            Assert.Equal(2, current.PlatRelationList.Count);

            // IsExistsLocalPlatform is expected to be true for the local row's ID and false for
            // that ID plus 100.
            Assert.True(manager.IsExistsLocalPlatform(local.PlatformID));
            Assert.False(manager.IsExistsLocalPlatform(local.PlatformID + 100));
        }

        /// <summary>
        /// The key comes from the code as a number, so code abc makes the lookup throw
        /// FormatException.
        /// </summary>
        [Fact]
        public void GetPlatformByCode_KeyFromCode_NonNumericThrows()
        {
            TestStore.AddPlatform("1002");
            TestStore.AddPlatform("abc");

            Assert.Equal(1002, PlatformFactory.GetPlatformByCode("1002").PlatformkeyID);
            Assert.Throws<FormatException>(() => PlatformFactory.GetPlatformByCode("abc"));
        }

        /// <summary>
        /// Expected 0 with no trust center, 1001 with exactly one, and 0 again once a second one,
        /// 1003, is added.
        /// </summary>
        [Fact]
        public void GetTrustCenterPlatformID_OnlyForASingleCenter()
        {
            Assert.Equal(0, PlatformFactory.GetTrustCenterPlatformID());
            TestStore.AddPlatform("1002");
            TestStore.AddPlatform("1001", isTrustCenter: true);
            Assert.Equal(1001, PlatformFactory.GetTrustCenterPlatformID());
            TestStore.AddPlatform("1003", isTrustCenter: true);
            Assert.Equal(0, PlatformFactory.GetTrustCenterPlatformID());
        }

        /// <summary>
        /// GetAllPlatform is expected to include the local and trust center rows as well as
        /// ordinary ones.
        /// </summary>
        [Fact]
        public void GetAllPlatform_ReturnsEveryRow()
        {
            TestStore.AddPlatform("1001", isLocal: true);
            TestStore.AddPlatform("1002", isTrustCenter: true);
            TestStore.AddPlatform("1003");

            Assert.Equal(new[] { "1001", "1002", "1003" }, new TrustCenterManager().GetAllPlatform().Select(p => p.PlatformCode).OrderBy(c => c));
        }

        /// <summary>
        /// State 0 matches 1002, where 1001 is requester, and state 1 matches 1003, where 1001
        /// replies. State -1 returns every other platform, with -1 for the unrelated 1004, and
        /// leaves out 1001 itself.
        /// </summary>
        [Fact]
        public void QueryRelationByState_FiltersBothDirections()
        {
            TestStore.AddPlatform("1001", isLocal: true);
            TestStore.AddPlatform("1002");
            TestStore.AddPlatform("1003");
            TestStore.AddPlatform("1004");
            TestStore.AddRelation("1001", "1002", 0);
            TestStore.AddRelation("1003", "1001", 1);
            PlatformManager manager = new PlatformManager();

            Assert.Equal("1002", Assert.Single(manager.QueryRelationByState("1001", new PlatformRelationState { Value = "0" })).PlatformCode);
            Assert.Equal("1003", Assert.Single(manager.QueryRelationByState("1001", new PlatformRelationState { Value = "1" })).PlatformCode);
            PlatformWithState[] all = manager.QueryRelationByState("1001", new PlatformRelationState { Value = "-1" });
            Assert.Equal(new[] { "1002:0", "1003:1", "1004:-1" }, all.Select(p => p.PlatformCode + ":" + p.RelationState).OrderBy(s => s));
        }

        /// <summary>
        /// Lookups go by direction: 1001→1002 is found but 1002→1001 is not. Once a second
        /// 1001→1002 row exists, IsHasRelationWithTargetPlatID still answers true while
        /// GetEntityByRequestAndReplyCode gives null.
        /// </summary>
        [Fact]
        public void RelationLookup_ByRequesterAndReplier()
        {
            PlatformRelationManager manager = new PlatformRelationManager();
            Assert.False(manager.IsHasRelationWithTargetPlatID("1001", "1002"));
            Assert.Null(manager.GetEntityByRequestAndReplyCode("1001", "1002"));

            long id = TestStore.AddRelation("1001", "1002", 0);
            TestStore.AddRelation("1002", "1003", 0);
            Assert.True(manager.IsHasRelationWithTargetPlatID("1001", "1002"));
            Assert.False(manager.IsHasRelationWithTargetPlatID("1002", "1001"));
            Assert.Equal(id, manager.GetEntityByRequestAndReplyCode("1001", "1002").ID);

            TestStore.AddRelation("1001", "1002", 1);
            Assert.True(manager.IsHasRelationWithTargetPlatID("1001", "1002"));
            Assert.Null(manager.GetEntityByRequestAndReplyCode("1001", "1002"));
        }
    }
}
