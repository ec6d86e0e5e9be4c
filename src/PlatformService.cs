/*
 * Extends EntityService for table platform with lookups by code or ID and two relation queries.
 * Each query passes the platform code or ID as @p0 and maps result columns onto Platform or
 * PlatformWithState by name.
 */
using System.Collections.Generic;
using System.Linq;
using VALRELIO.Services.TrustManagement.Entities;

namespace VALRELIO.Services.TrustManagement
{
    /// <summary>
    /// 平台服务（PostgreSQL 表 platform）
    /// </summary>
    public class PlatformService : EntityService<Platform>, IPlatformService
    {
        /// <summary>
        /// 平台与其关系状态：p 为另一方平台，r 为以 @p0 为请求方或接收方的关系
        /// </summary>
        private const string RelationJoin = " platformrelation r ON (r.requesterplat = @p0 AND r.replayplat = p.platformcode)"
            + " OR (r.replayplat = @p0 AND r.requesterplat = p.platformcode)";

        public PlatformService() : base("platform", "PlatformID")
        {
        }

        public Platform GetEntityByPlatformCode(string platformCode)
        {
            // Gives null when no row has the code.
            return Query<Platform>("SELECT * FROM platform WHERE platformcode = @p0", platformCode).FirstOrDefault();
        }

        public long ExistByPlatformCode(string platformCode)
        {
            Platform platform = GetEntityByPlatformCode(platformCode);
            return platform == null ? 0 : platform.PlatformID;
        }

        public bool Exist(long platformID)
        {
            return Query<Platform>("SELECT * FROM platform WHERE platformid = @p0", platformID).Count > 0;
        }

        public IList<PlatformWithState> GetRelationPlatByPlatformCode(string platformCode)
        {
            // Inner join: only platforms with a relation row to the code appear, once per matching
            // row. A platform related in both directions therefore appears twice.
            return Query<PlatformWithState>("SELECT p.*, r.relationstate FROM platform p JOIN" + RelationJoin, platformCode);
        }

        public PlatformWithState[] QueryPlatforms(string platformCode)
        {
            // The left join keeps unrelated platforms, which get state -1 through COALESCE, and
            // the code's own row is left out.
            return Query<PlatformWithState>("SELECT p.*, COALESCE(r.relationstate, -1) AS relationstate FROM platform p LEFT JOIN" + RelationJoin
                + " WHERE p.platformcode <> @p0", platformCode).ToArray();
        }
    }
}
