/*
 * Keeps one process-wide cached record of the local platform and offers static lookups against the
 * platform service. Current loads the local record through PlatformManager on first read. Every
 * read then refills the record's relation list from the service, so each read costs a service
 * query even once the record is cached. The managers assign Current after saving the local
 * platform and set it to null after a failure or a removal, which makes the next read load from
 * the store again.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Runtime.Biz.Query;
using VALRELIO.Services.TrustManagement;
using VALRELIO.Services.TrustManagement.Entities;

namespace VALRELIO.Services.TrustManagement.Services
{
    public class PlatformFactory
    {
        #region 属性


        /// <summary>
        /// Guards the one-time load, the refill of the relation list and the setter, so none of
        /// them interleaves with another.
        /// </summary>
        private static readonly object _loadLock = new object();

        /// <summary>
        /// 当前本地平台
        /// </summary>
        private static Platform _platform;

        public static Platform Current
        {
            get
            {
                // Double-checked load: the outer test skips the lock once a platform is cached,
                // and the inner test stops two threads that both saw null from loading twice.
                if(_platform == null)
                {
                    lock(_loadLock)
                    {
                        if (_platform == null)
                        {
                            PlatformManager platMgr = new PlatformManager(); //平台管理对象
                            _platform = platMgr.LoadLocalPlatform();
                        }
                    }
                }

                /*添加当前本地平台对应的中心平台列表*/
                lock (_loadLock)
                {
                    // Still null when the store has no local platform; null is then returned with
                    // no relation refill.
                    if (_platform != null)
                    {
                        // Clearing before refilling keeps entries from an earlier read out of the
                        // list, which is replaced in place on the shared cached instance.
                        _platform.PlatRelationList.Clear();
                        foreach (Platform item in GetRelationPlatByPlatformCode(_platform.PlatformCode))
                        {
                            _platform.PlatRelationList.Add(item);
                        }
                    }
                }

                return _platform;
            }
            set
            {
                lock (_loadLock)
                {
                    _platform = value;
                }
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 根据平台编码获取平台
        /// </summary>
        /// <param name="platformCode"></param>
        /// <returns></returns>
        public static Platform GetPlatformByCode(string platformCode)
        {
            IPlatformService platService = ServiceFactory.GetService<IPlatformService>();
            Platform platform = platService.GetEntityByPlatformCode(platformCode);
            // The key ID is the code read as a number: code "1001" gives 1001. A non-numeric code
            // throws FormatException; an unknown code gives null.
            if (platform != null)
            {
                platform.PlatformkeyID = Convert.ToInt64(platform.PlatformCode);
            }
            return platform;
        }


        public static List<Platform> GetRelationPlatByPlatformCode(string platformCode)
        {
            List<Platform> result = new List<Platform>();
            IPlatformService platService = ServiceFactory.GetService<IPlatformService>();

            // Each returned row is copied field by field into a new Platform. A non-numeric code
            // throws FormatException and ends the whole call. An empty answer gives an empty list,
            // never null.
            foreach (PlatformWithState p in platService.GetRelationPlatByPlatformCode(platformCode))
            {
                Platform plat = new Platform();
                plat.PlatformkeyID = Convert.ToInt64(p.PlatformCode);
                plat.PlatformInternet = p.PlatformInternet;
                plat.PlatformIntranet = p.PlatformIntranet;
                plat.TrustCenterWebSite = p.TrustCenterWebSite;
                plat.PlatformCode = p.PlatformCode;
                plat.PlatformName = p.PlatformName;

                result.Add(plat);
            }

            return result;
        }
        #endregion

        /// <summary>
        /// 获取中心平台PlatformID
        /// </summary>
        /// <returns></returns>
        public static long GetTrustCenterPlatformID()
        {
            IPlatformService platService = ServiceFactory.GetService<IPlatformService>();
            Criteria ca = new Criteria();
            Filter f = Filter.Equal("IsTrustCenter", true);
            ca.SetFilter(f);

            IList<Platform> list = platService.GetEntityList(ca);
            // Only exactly one trust center counts: none, several or a null list all give 0. The
            // value returned is the key ID, not the row ID.
            if (list != null && list.Count == 1)
            {
                return list[0].PlatformkeyID;
            }

            return 0;
        }
    }
}
