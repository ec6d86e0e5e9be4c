/*
 * Lists every stored platform and approves platforms joining the trust center. JoinTrustCenter
 * marks each given code as agreed in the local store. For each code other than the local
 * platform's, it also asks that platform over WCF to accept the join. All of it runs in one
 * TransactionScope, so a refusal or an error leaves nothing committed.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Runtime.Biz.Query;
using VALRELIO.Services.TrustManagement;
using System.ServiceModel;
using System.ServiceModel.Channels;
using VALRELIO.Services.TrustManagement.Services.WcfPlatformService;
using System.Transactions;
using VALRELIO.Services.TrustManagement.Entities;

namespace VALRELIO.Services.TrustManagement.Services
{
    public class TrustCenterManager
    {
        private IPlatformService _platFormService;
        private string _platFormServiceUrl;
        public TrustCenterManager()
        {
            _platFormService = ServiceFactory.GetService<IPlatformService>();
            _platFormServiceUrl = "/WebService/Trust/PlatformInternalService.svc";
        }

        public IList<Platform> GetAllPlatform()
        {
            // An empty Criteria applies no filter, so this returns every platform row in the
            // store.
            return _platFormService.GetEntityList(new Criteria());
        }

        public bool JoinTrustCenter(string[] platformCodes)
        {
            // An empty array skips the loop: the scope completes with nothing written and false is
            // returned.
            bool result = false;

            using (TransactionScope scope = new TransactionScope())
            {
                try
                {
                    foreach (string item in platformCodes)
                    {
                        long platformID = _platFormService.ExistByPlatformCode(item);
                        // Only the ID, code and agreement flag are set; the ID is whatever
                        // ExistByPlatformCode gives for that code.
                        Platform platform = new Platform { PlatformID = platformID, IsAgree = true, PlatformCode = item };
                        result = _platFormService.SaveChanges(platform) > 0;

                        //如果不是中心平台，就远程调用接收方的方法更改请求为True
                        if (PlatformFactory.Current.PlatformCode != item)
                        {
                            Binding binding = new BasicHttpBinding();
                            EndpointAddress endPoint = new EndpointAddress(_platFormService.GetEntityByPlatformCode(item).PlatformInternet + _platFormServiceUrl);
                            PlatformContractClient proxy = new PlatformContractClient(binding, endPoint);
                            result = proxy.JoinTrustCenter(item);
                            proxy.Close();
                            // A platform that refuses the join fails the batch: nothing is
                            // committed and false is returned.
                            if (!result)
                            {
                                return false;
                            }
                        }
                    }

                    scope.Complete();
                }
                catch (Exception ex)
                {
                    result = false;
                    // Errors leave the scope uncompleted, so the updates roll back, and are
                    // rethrown as a new Exception carrying only the message.
                    throw new Exception(ex.Message);
                }
            }

            return result;
        }
    }
}
