/*
 * A plain class, not an Entity, so it is never stored.
 */
namespace VALRELIO.Services.TrustManagement.Entities
{
    /// <summary>
    /// 关系状态查询条件："0"、"1"，负数为全部
    /// </summary>
    public class PlatformRelationState
    {
        public string Value { get; set; }
    }
}
