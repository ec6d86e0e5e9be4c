/*
 * Relation row entity: RequesterPlat and ReplayPlat hold platform codes and RelationState holds
 * the state. Values go through Entity, so only assigned columns are written, and ID, the key,
 * comes from the database on insert.
 */
using System;

namespace VALRELIO.Services.TrustManagement.Entities
{
    /// <summary>
    /// 平台信任关系：0 请求中，1 已同意
    /// </summary>
    public class PlatformRelation : Entity
    {
        public long ID { get { return Get<long>(); } set { Set(value); } }

        public string RequesterPlat { get { return Get<string>(); } set { Set(value); } }

        public string ReplayPlat { get { return Get<string>(); } set { Set(value); } }

        public int RelationState { get { return Get<int>(); } set { Set(value); } }

        public DateTime CreateTime { get { return Get<DateTime>(); } set { Set(value); } }
    }
}
