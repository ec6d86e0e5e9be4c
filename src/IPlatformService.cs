/*
 * Storage contract for platform rows. The four CRUD members match EntityService's public methods,
 * so PlatformService inherits them; the rest are its own queries. Lookups go by code, except
 * Exist, which takes the row ID. The two relation queries return other platforms paired with their
 * relation state to the given code.
 */
using System.Collections.Generic;
using VALRELIO.Runtime.Biz.Query;
using VALRELIO.Services.TrustManagement.Entities;

namespace VALRELIO.Services.TrustManagement
{
    /// <summary>
    /// 平台服务
    /// </summary>
    public interface IPlatformService
    {
        Platform GetEntityByPlatformCode(string platformCode);

        /// <summary>
        /// 返回该编码平台的PlatformID，不存在为0
        /// </summary>
        long ExistByPlatformCode(string platformCode);

        bool Exist(long platformID);

        IList<Platform> GetEntityList(Criteria criteria);

        long InsertEntity(Platform entity);

        int SaveChanges(Platform entity);

        int DeleteEntity(long platformID);

        /// <summary>
        /// 与该编码平台有关系记录的平台，带该记录的关系状态
        /// </summary>
        IList<PlatformWithState> GetRelationPlatByPlatformCode(string platformCode);

        /// <summary>
        /// 其他所有平台，带与该编码平台的关系状态，无关系为-1
        /// </summary>
        PlatformWithState[] QueryPlatforms(string platformCode);
    }
}
