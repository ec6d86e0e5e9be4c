/*
 * Binds PlatformRelation to table platformrelation with key column ID; all storage comes from
 * EntityService.
 */
using VALRELIO.Services.TrustManagement.Entities;

namespace VALRELIO.Services.TrustManagement
{
    /// <summary>
    /// 平台关系服务（PostgreSQL 表 platformrelation）
    /// </summary>
    public class PlatformRelationService : EntityService<PlatformRelation>, IPlatformRelationService
    {
        public PlatformRelationService() : base("platformrelation", "ID")
        {
        }
    }
}
