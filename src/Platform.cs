/*
 * Platform row entity. Stored properties go through Entity, so inserts and updates write only the
 * assigned ones, and PlatformID, the key, stays out of the INSERT and SET lists and is generated
 * on insert. PlatRelationList is an ordinary property outside AssignedValues, so it is never
 * written to the table.
 */
using System.Collections.Generic;

namespace VALRELIO.Services.TrustManagement
{
    /// <summary>
    /// 平台
    /// </summary>
    public class Platform : Entity
    {
        public long PlatformID { get { return Get<long>(); } set { Set(value); } }

        public long PlatformkeyID { get { return Get<long>(); } set { Set(value); } }

        public string PlatformCode { get { return Get<string>(); } set { Set(value); } }

        public string PlatformName { get { return Get<string>(); } set { Set(value); } }

        public string PlatformInternet { get { return Get<string>(); } set { Set(value); } }

        public string PlatformIntranet { get { return Get<string>(); } set { Set(value); } }

        public string TrustCenterWebSite { get { return Get<string>(); } set { Set(value); } }

        public bool IsTrustCenter { get { return Get<bool>(); } set { Set(value); } }

        public bool IsAgree { get { return Get<bool>(); } set { Set(value); } }

        public bool IsLocal { get { return Get<bool>(); } set { Set(value); } }

        /// <summary>
        /// 有关系的平台列表（不存储）
        /// </summary>
        public List<Platform> PlatRelationList { get; } = new List<Platform>();
    }
}
