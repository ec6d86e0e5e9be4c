/*
 * Storage contract for relation rows. Its four members match EntityService's public methods, so
 * PlatformRelationService implements it through inheritance alone.
 */
using System.Collections.Generic;
using VALRELIO.Runtime.Biz.Query;
using VALRELIO.Services.TrustManagement.Entities;

namespace VALRELIO.Services.TrustManagement
{
    /// <summary>
    /// 平台关系服务
    /// </summary>
    public interface IPlatformRelationService
    {
        IList<PlatformRelation> GetEntityList(Criteria criteria);

        long InsertEntity(PlatformRelation entity);

        int SaveChanges(PlatformRelation entity);

        int DeleteEntity(long id);
    }
}
