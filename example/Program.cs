// Example caller: registers a local member platform with the trust center, syncs the platform
// list, sends a trust request to a second platform and prints the platforms by relation state.
// Usage: dotnet run --project example -- <trust center address> <local code> <second code>
using System;
using VALRELIO.Services.TrustManagement;
using VALRELIO.Services.TrustManagement.Entities;
using VALRELIO.Services.TrustManagement.Services;

string trustCenter = args[0], localCode = args[1], secondCode = args[2];
PlatformManager platformManager = new PlatformManager();

Platform local = new Platform { PlatformCode = localCode, PlatformName = "Platform " + localCode, IsLocal = true, TrustCenterWebSite = trustCenter };
Console.WriteLine("PlatformSubmit: " + platformManager.PlatformSubmit(local));

platformManager.SyncPlatformFromTrustCenter();
Console.WriteLine("SyncPlatformFromTrustCenter: done");

Console.WriteLine("SendTrustCenter " + secondCode + ": " + new PlatformRelationManager().SendTrustCenter(secondCode));

foreach (PlatformWithState platform in platformManager.QueryRelationByState(localCode, new PlatformRelationState { Value = "-1" }))
{
    Console.WriteLine("state " + platform.RelationState + ": " + platform.PlatformCode + " " + platform.PlatformName);
}
