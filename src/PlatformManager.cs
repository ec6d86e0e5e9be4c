/*
 * Manages the local platform record and keeps it in step with the trust center over a WCF basic
 * HTTP endpoint built from a site address plus a fixed service path. Submitting writes the record
 * locally and, for a platform that is not the center, also registers or updates it at the center.
 * Syncing copies the center's platform list into the local store, and removing deletes local
 * records and tells the center. Each write runs in a TransactionScope with the remote call inside
 * it, so a remote exception before Complete rolls back the local change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALRELIO.Services.TrustManagement.Entities;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Runtime.Biz.Query;
using System.ServiceModel;
using System.ServiceModel.Channels;
using VALRELIO.Services.TrustManagement;
using VALRELIO.Services.TrustManagement.Services.WcfPlatformService;
using System.Transactions;

namespace VALRELIO.Services.TrustManagement.Services
{
    public class PlatformManager
    {
        #region 发向中心平台
        private IPlatformService _platFormService;
        /// <summary>
        /// Relative path appended to a site address, such as TrustCenterWebSite, to form the
        /// endpoint of each remote call.
        /// </summary>
        private string _platFormServiceUrl;
        public PlatformManager()
        {
            _platFormService = ServiceFactory.GetService<IPlatformService>();
            _platFormServiceUrl = "/WebService/Trust/PlatformInternalService.svc";
        }

        /// <summary>
        /// 发向中心平台
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool PlatformSubmit(Platform info)
        {
            bool result = false;
            PlatformContractClient platFormProxy = null;
            VALRELIO.Services.TrustManagement.Services.WcfPlatformService.Platform platFormDTO = null;

            //如果不是在中心，数据要同步到cp
            if(info.IsTrustCenter == false)
            {
                Binding binding = new BasicHttpBinding();
                EndpointAddress platformEndPoint = new EndpointAddress(info.TrustCenterWebSite + _platFormServiceUrl);
                platFormProxy = new PlatformContractClient(binding, platformEndPoint);

                platFormDTO = new VALRELIO.Services.TrustManagement.Services.WcfPlatformService.Platform();
                platFormDTO.PlatformCode = info.PlatformCode;
                platFormDTO.PlatformInternet = info.PlatformInternet;
                platFormDTO.PlatformIntranet = info.PlatformIntranet;
                platFormDTO.PlatformName = info.PlatformName;
                platFormDTO.TrustCenterWebSite = info.TrustCenterWebSite;
                platFormDTO.PlatformID = info.PlatformID;
                platFormDTO.PlatformkeyID = Convert.ToInt32(info.PlatformCode);
            }

            using (TransactionScope scope = new TransactionScope())
            {
                try
                {
                    // A result above zero is taken as the stored row's ID and picks the update
                    // path; anything else picks the insert.
                    long existPlatformID = _platFormService.ExistByPlatformCode(info.PlatformCode);

                    //如果存在，就更新
                    if (existPlatformID > 0)
                    {
                        // The submitted object takes the ID of the existing row, so the save below
                        // targets that row.
                        info.PlatformID = existPlatformID;

                        //更新本地Platform对象
                        PlatformFactory.Current = info;
                        // Current is set before the save, so the cached platform already holds the
                        // submitted values; if the save or the remote call then throws, the catch
                        // clears it.
                        result = _platFormService.SaveChanges(info) > 0;

                        if (info.IsTrustCenter == false)
                        {
                            // For a non-center platform the center's answer replaces the local
                            // result, so true means the remote update succeeded.
                            result = platFormProxy.UpdateLocalToTrustCenter(platFormDTO);
                            platFormProxy.Close();
                        }
                    }
                    else //不存在，就插入
                    {
                        if (info.IsTrustCenter)  //如果是中心平台，就自已点赞一下。
                        {
                            info.IsAgree = true;
                        }
                        // New rows take the code read as a number as their key ID; a non-numeric
                        // code throws here and the catch returns false.
                        info.PlatformkeyID = Convert.ToInt64(info.PlatformCode);
                        long platformID = _platFormService.InsertEntity(info);
                        info.PlatformID = platformID;

                        //更新本地Platform对象
                        PlatformFactory.Current = info;
                        result = platformID > 0;

                        if (info.IsTrustCenter == false)
                        {
                            // Registration at the center decides the result for a non-center
                            // platform; Close runs only when the call returns, and otherwise the
                            // catch aborts the channel.
                            result = platFormProxy.RegistToTrustCenter(platFormDTO);
                            platFormProxy.Close();
                        }
                    }

                    // Complete comes after the remote call, so the local write commits only if the
                    // center call did not throw; a false answer from the center still commits.
                    scope.Complete();
                }
                catch (Exception)
                {
                    // The scope is not completed, so the local write rolls back, and the cached
                    // platform is dropped: the next read of Current loads it from the store again.
                    PlatformFactory.Current = null;
                    if (platFormProxy != null)
                    {
                        platFormProxy.Abort();
                    }
                    result = false;
                }
            }

            return result;
        }
        #endregion

        #region 获取本地平台
        /// <summary>
        /// 获取本地平台
        /// </summary>
        /// <returns></returns>
        public Platform LoadLocalPlatform()
        {
            LocalPlatformCriteria localCriteria = new LocalPlatformCriteria();
            // Takes the first platform matched by LocalPlatformCriteria; with no match it returns
            // null, which leaves PlatformFactory.Current null.
            IList<Platform> list = _platFormService.GetEntityList(localCriteria.GetCriteria());

            if (list.Count > 0)
            {
                return list[0];
            }

            return null;
        }

        public bool IsExistsLocalPlatform(long platFormID)
        {
            return _platFormService.Exist(platFormID);
        }
        #endregion

        #region 根据关系状态获取平台列表
        /// <summary>
        /// 根据关系状态获取平台列表
        /// </summary>
        /// <param name="currentPlatformCode"></param>
        /// <param name="relationState"></param>
        /// <returns></returns>
        public PlatformWithState[] QueryRelationByState(string currentPlatformCode, PlatformRelationState relationState)
        {
            int _relationState = -1;

            // The state's Value is parsed as an integer filter: "1" keeps only relations in state
            // 1, while a negative number such as "-1" returns every platform from the query.
            int.TryParse(relationState.Value, out _relationState);

            IPlatformService platService = ServiceFactory.GetService<IPlatformService>();
            PlatformWithState[] list = platService.QueryPlatforms(currentPlatformCode);

            if (_relationState >= 0)
            {
                return list.Where(p => p.RelationState == _relationState).ToArray();
            }
            else
            {
                return list;
            }
        }

        #endregion

        #region 同步中心平台的信息
        /// <summary>
        /// 同步中心平台的信息
        /// </summary>
        public void SyncPlatformFromTrustCenter()
        {
            //远程调用
            Binding binding = new BasicHttpBinding();
            // Both the endpoint and the platform code come from PlatformFactory.Current, so a
            // local platform must be stored before syncing.
            EndpointAddress platformEndPoint = new EndpointAddress(PlatformFactory.Current.TrustCenterWebSite + _platFormServiceUrl);
            PlatformContractClient platformProxy = new PlatformContractClient(binding, platformEndPoint);

            using (TransactionScope scope = new TransactionScope())
            {
                try
                {
                    //如果没有同步，就同步
                    foreach (var item in platformProxy.GetAllPlatform(PlatformFactory.Current.PlatformCode))
                    {
                        // Only codes unknown locally are inserted; platforms already stored are
                        // left unchanged, so repeated syncs add nothing for them.
                        if (_platFormService.ExistByPlatformCode(item.PlatformCode) == 0)
                        {
                            Platform plateform = new Platform();
                            plateform.PlatformCode = item.PlatformCode;
                            plateform.PlatformName = item.PlatformName;
                            plateform.PlatformInternet = item.PlatformInternet;
                            plateform.PlatformIntranet = item.PlatformIntranet;
                            plateform.TrustCenterWebSite = item.TrustCenterWebSite;
                            plateform.PlatformkeyID = long.Parse(plateform.PlatformCode);
                            // Copied platforms are stored as agreed and non-local, keeping the
                            // IsTrustCenter flag the center reports.
                            plateform.IsAgree = true;
                            plateform.IsLocal = false;
                            plateform.IsTrustCenter = item.IsTrustCenter;
                            _platFormService.InsertEntity(plateform);
                        }
                    }
                    platformProxy.Close();

                    scope.Complete();
                }
                catch (Exception ex)
                {
                    platformProxy.Abort();
                    // Any failure aborts the channel, leaves the scope uncompleted so the inserts
                    // roll back, and rethrows as a new Exception carrying only the original
                    // message.
                    throw new Exception(ex.Message);
                }
            }
        }

        #endregion

        #region 解除平台

        /// <summary>
        /// 解除平台
        /// </summary>
        /// <returns></returns>
        public bool RelievePlatform()
        {
            bool result = false;

            // The lookup runs before the transaction starts; if the code is not in the store,
            // nothing is deleted, the scope still completes and false is returned.
            Platform localPlateform = _platFormService.GetEntityByPlatformCode(PlatformFactory.Current.PlatformCode);

            using (TransactionScope scope = new TransactionScope())
            {
                try
                {
                    if (localPlateform != null)
                    {
                        result = _platFormService.DeleteEntity(localPlateform.PlatformID) > 0;

                        TrustCenterManager cManager = new TrustCenterManager();
                        // Every platform the store holds is deleted next, and each delete
                        // overwrites result, as does the center's answer for a non-center
                        // platform.
                        IList<Platform> allPlatforms = cManager.GetAllPlatform();

                        foreach (var item in allPlatforms)
                        {
                            result = _platFormService.DeleteEntity(item.PlatformID) > 0;
                        }

                        // Current still returns the cached object here, since it is only cleared
                        // after Complete.
                        if (!PlatformFactory.Current.IsTrustCenter)
                        {
                            Binding binding = new BasicHttpBinding();
                            EndpointAddress platformEndPoint = new EndpointAddress(localPlateform.TrustCenterWebSite + _platFormServiceUrl);
                            PlatformContractClient platformProxy = new PlatformContractClient(binding, platformEndPoint);

                            result = platformProxy.RelievePlatform(localPlateform.PlatformCode);
                            platformProxy.Close();
                        }
                    }

                    scope.Complete();
                    // The local record is gone: the next read of Current loads from the store again.
                    PlatformFactory.Current = null;
                }
                catch
                {
                    // On any failure the scope is left uncompleted, so the deletes roll back, and
                    // Current keeps its cached platform.
                    result = false;
                }
            }

            return result;
        }

        #endregion
    }
}
