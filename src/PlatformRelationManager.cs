/*
 * Records trust relations between platforms as rows holding a requester code, a replier code and a
 * state, and mirrors each change at another platform over WCF. Sending a request inserts a state-0
 * row, accepting sets a row to state 1, and relieving deletes the row. Each of these writes
 * locally first and calls the remote side second inside one TransactionScope, so a thrown remote
 * error rolls the local write back. When the local platform is the trust center, the call goes to
 * the other platform's internet address; otherwise it goes to the center's site. The three
 * changing methods return false on any exception instead of throwing.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Runtime.Biz.Query;
using VALRELIO.Services.TrustManagement.Entities;
using VALRELIO.Services.TrustManagement.Services;
using VALRELIO.Services.TrustManagement.Services.WcfPlatformService;
using System.ServiceModel;
using System.ServiceModel.Channels;
using VALRELIO.Services.TrustManagement.Biz.PlatformCriterias;
using System.Transactions;

namespace VALRELIO.Services.TrustManagement.Services
{
    public class PlatformRelationManager
    {
        #region 
        private IPlatformRelationService _platFormRelationService;
        private string _platFormServiceUrl;
        public PlatformRelationManager()
        {
            _platFormRelationService = ServiceFactory.GetService<IPlatformRelationService>();
            _platFormServiceUrl = "/WebService/Trust/PlatformInternalService.svc";
        }
        #endregion

        #region 生产者提交注册请求
        /// <summary>
        /// 生产者提交注册请求
        /// </summary>
        /// <param name="targetPlatformCode"></param>
        /// <returns></returns>
        public bool SendTrustCenter(string targetPlatformCode)
        {
            IPlatformService platFormService = ServiceFactory.GetService<IPlatformService>();
            // PlatformFactory.Current must hold a local platform; reading it also refreshes its
            // relation list.
            string localPlatFormCode = PlatformFactory.Current.PlatformCode;
            bool result = false;

            // A second request for the same requester and replier pair is refused: nothing is
            // written and false is returned.
            if (!IsHasRelationWithTargetPlatID(localPlatFormCode, targetPlatformCode))
            {
                using (TransactionScope scope = new TransactionScope())
                {
                    try
                    {
                        PlatformRelation relation = new PlatformRelation();
                        relation.ReplayPlat = targetPlatformCode;
                        relation.RequesterPlat = localPlatFormCode;
                        // State 0 marks a request still waiting; AcceptTrustCenter later moves it
                        // to 1.
                        relation.RelationState = 0;
                        relation.CreateTime = DateTime.Now;

                        result = _platFormRelationService.InsertEntity(relation) > 0;

                        //如果本地是中心平台，将信息发给目标（消费者）平台，否则把信息发送给中心平台
                        if (PlatformFactory.Current.IsTrustCenter)
                        {
                            Binding binding = new BasicHttpBinding();
                            // The target must be in the local store, since its internet address
                            // plus the service path forms the endpoint; an unknown target throws
                            // here and rolls back the insert.
                            EndpointAddress platformEndPoint = new EndpointAddress(platFormService.GetEntityByPlatformCode(targetPlatformCode).PlatformInternet + _platFormServiceUrl);
                            PlatformContractClient platformProxy = new PlatformContractClient(binding, platformEndPoint);

                            result = platformProxy.AcceptTrustRequest(localPlatFormCode, targetPlatformCode);
                            platformProxy.Close();
                        }
                        else
                        {
                            Binding binding = new BasicHttpBinding();
                            EndpointAddress platformEndPoint = new EndpointAddress(PlatformFactory.Current.TrustCenterWebSite + _platFormServiceUrl);
                            PlatformContractClient platformProxy = new PlatformContractClient(binding, platformEndPoint);

                            // The remote answer replaces the insert's result, so the method
                            // reports what the other side said; a false answer still lets the
                            // scope complete.
                            result = platformProxy.TrustCenterRegistRelation(localPlatFormCode, targetPlatformCode);
                            platformProxy.Close();
                        }

                        scope.Complete();
                    }
                    catch
                    {
                        scope.Dispose();
                        result = false;
                    }
                }
            }

            return result;
        }
        #endregion

        #region 同意
        /// <summary>
        /// 同意
        /// </summary>
        /// <param name="targetPlatformCode"></param>
        /// <returns></returns>
        public bool AcceptTrustCenter(string targetPlatformCode)
        {
            IPlatformService platFormService = ServiceFactory.GetService<IPlatformService>();
            string localPlatFormCode = PlatformFactory.Current.PlatformCode;
            bool result = false;

            using (TransactionScope scope = new TransactionScope())
            {
                try
                {
                    PlatformRelation relation = new PlatformRelation();
                    // The row is found with the local code as requester and the target as replier.
                    // When not exactly one row matches, the lookup gives null, reading ID throws
                    // and the catch returns false.
                    relation.ID = GetEntityByRequestAndReplyCode(localPlatFormCode, targetPlatformCode).ID;
                    // Only the ID and the new state are set on this object before it is passed to
                    // SaveChanges.
                    relation.RelationState = 1;

                    result = _platFormRelationService.SaveChanges(relation) > 0;

                    //如果本地是中心平台，将信息发给目标（消费者）平台，否则把信息发送给中心平台
                    if (PlatformFactory.Current.IsTrustCenter)
                    {
                        Binding binding = new BasicHttpBinding();
                        EndpointAddress platformEndPoint = new EndpointAddress(platFormService.GetEntityByPlatformCode(targetPlatformCode).PlatformInternet + _platFormServiceUrl);
                        PlatformContractClient platformProxy = new PlatformContractClient(binding, platformEndPoint);

                        // The remote calls get the target code first and the local code second,
                        // the reverse of the lookup above.
                        result = platformProxy.ChangeLocalRelationState(targetPlatformCode, localPlatFormCode);
                        platformProxy.Close();
                    }
                    else
                    {
                        Binding binding = new BasicHttpBinding();
                        EndpointAddress platformEndPoint = new EndpointAddress(PlatformFactory.Current.TrustCenterWebSite + _platFormServiceUrl);
                        PlatformContractClient platformProxy = new PlatformContractClient(binding, platformEndPoint);

                        result = platformProxy.ChangeTrustCenterRelationState(targetPlatformCode, localPlatFormCode);
                        platformProxy.Close();
                    }

                    // Both branches end here, so the state change commits even when the remote
                    // side answers false.
                    scope.Complete();
                }
                catch
                {
                    scope.Dispose();
                    result = false;
                }
            }

            return result;
        }
        #endregion

        #region 是否已有关系
        /// <summary>
        /// 是否已有关系
        /// </summary>
        /// <param name="currentPlatformCode"></param>
        /// <param name="targetPlatformCode"></param>
        /// <returns></returns>
        public bool IsHasRelationWithTargetPlatID(string currentPlatformCode, string targetPlatformCode)
        {
            RequestReplyCodeCriteria relationCriteria = new RequestReplyCodeCriteria(currentPlatformCode, targetPlatformCode);
            // True for any number of matching rows above zero, unlike
            // GetEntityByRequestAndReplyCode, which needs exactly one.
            IList<PlatformRelation> list = _platFormRelationService.GetEntityList(relationCriteria.GetCriteria());

            if (list.Count > 0)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region 根据生产者编码和消费者编码获得实体
        /// <summary>
        /// 根据生产者编码和消费者编码获得消息实体
        /// </summary>
        /// <param name="requestCode"></param>
        /// <param name="replayCode"></param>
        /// <returns></returns>
        public PlatformRelation GetEntityByRequestAndReplyCode(string requestCode, string replayCode)
        {
            RequestReplyCodeCriteria relationCriteria = new RequestReplyCodeCriteria(requestCode, replayCode);
            IList<PlatformRelation> list = _platFormRelationService.GetEntityList(relationCriteria.GetCriteria());

            // Zero or several matches both give null; the two codes go to RequestReplyCodeCriteria
            // in the order given.
            if (list.Count == 1)
            {
                return list[0];
            }

            return null;
        }
        #endregion

        #region 解除关系
        /// <summary>
        /// 删除信任下级的请求
        /// </summary>
        /// <param name="requestCode"></param>
        /// <returns></returns>
        public bool RelieveTrust(string requestCode)
        {
            string localPlatFormCode = PlatformFactory.Current.PlatformCode;
            IPlatformService platFormService = ServiceFactory.GetService<IPlatformService>();
            bool result = false;

            // Here the given code is the requester and the local platform the replier. When no
            // single row matches, relation is null, the delete below throws into the catch, and
            // false is returned.
            PlatformRelation relation = this.GetEntityByRequestAndReplyCode(requestCode, localPlatFormCode);
            IPlatformRelationService relationService = ServiceFactory.GetService<IPlatformRelationService>();

            using (TransactionScope scope = new TransactionScope())
            {
                try
                {
                    //删除主键
                    result = relationService.DeleteEntity(relation.ID) > 0;

                    Binding binding = new BasicHttpBinding();
                    // The endpoint is the requester's internet address from the local store, so
                    // the notice goes straight to that platform, not through the trust center.
                    EndpointAddress platformEndPoint = new EndpointAddress(platFormService.GetEntityByPlatformCode(requestCode).PlatformInternet + _platFormServiceUrl);
                    PlatformContractClient platformProxy = new PlatformContractClient(binding, platformEndPoint);

                    //通知上级把对应的关系信息删除
                    result = platformProxy.RelieveTrust(requestCode, localPlatFormCode);
                    platformProxy.Close();

                    scope.Complete();
                }
                catch
                {
                    // Leaving the scope without Complete undoes the delete when the remote notice
                    // throws.
                    scope.Dispose();
                    result = false;
                }
            }

            return result;
        }
        #endregion
    }
}
