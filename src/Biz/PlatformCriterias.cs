/*
 * Builds Criteria for EntityService.GetEntityList, which turns each Equal condition into a column
 * = @pN test joined by AND, so the names given here must be column names. One class selects rows
 * with IsLocal true. The other selects relation rows by requester and replier code, bound in that
 * parameter order.
 */
using VALRELIO.Runtime.Biz.Query;

namespace VALRELIO.Services.TrustManagement
{
    /// <summary>
    /// 本地平台条件：IsLocal = true
    /// </summary>
    public class LocalPlatformCriteria
    {
        public Criteria GetCriteria()
        {
            Criteria ca = new Criteria();
            ca.SetFilter(Filter.Equal("IsLocal", true));
            return ca;
        }
    }
}

namespace VALRELIO.Services.TrustManagement.Biz.PlatformCriterias
{
    /// <summary>
    /// 请求方与接收方编码条件：RequesterPlat = requestCode AND ReplayPlat = replyCode
    /// </summary>
    public class RequestReplyCodeCriteria
    {
        private string _requestCode;
        private string _replyCode;

        public RequestReplyCodeCriteria(string requestCode, string replyCode)
        {
            _requestCode = requestCode;
            _replyCode = replyCode;
        }

        public Criteria GetCriteria()
        {
            Criteria ca = new Criteria();
            ca.SetFilter(Filter.And(Filter.Equal("RequesterPlat", _requestCode), Filter.Equal("ReplayPlat", _replyCode)));
            return ca;
        }
    }
}
