/*
 * Plain result row that Query fills from platform columns plus relationstate. It has no PlatformID
 * or flag properties, so those columns are skipped.
 */
namespace VALRELIO.Services.TrustManagement.Entities
{
    /// <summary>
    /// 带关系状态的平台（-1 无关系）
    /// </summary>
    public class PlatformWithState
    {
        public string PlatformCode { get; set; }

        public string PlatformName { get; set; }

        public string PlatformInternet { get; set; }

        public string PlatformIntranet { get; set; }

        public string TrustCenterWebSite { get; set; }

        public int RelationState { get; set; }
    }
}
