/*
 * Looks up the attachment rows stored for the Guid in the aid request value and writes their name
 * and path as a JSON array. A lazily built Execution supplies the query, and getattach filters it
 * on the Aid column.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using AppCms.DataPage;
using System.Web.Script.Serialization;
using System.Text;
using AppCms.Model;
using Inter.Data.SqlQuery;
using Inter.Common.Extensions;
using AppBase;
using AppBase.Config;
using AppBase.Agent.Signon;
using AppBase.Model;

namespace AppCms.Ajax
{
    /// <summary>
    /// ArticleGetAttachment 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class ArticleGetAttachment : IHttpHandler
    {
        private Execution<ArticleAttachmentInfo> _ExecArticleAttachment;
        private Execution<ArticleAttachmentInfo> ExecArticleAttachment
        {
            get
            {
                if (_ExecArticleAttachment == null)
                    _ExecArticleAttachment = new Execution<ArticleAttachmentInfo>();
                return _ExecArticleAttachment;
            }
        }

        private MemberInfo member
        {
            get
            {
                return SystemSignon.GetIdentity(HttpContext.Current);//判断是否有登录成功
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            // The fallback is a freshly generated Guid, so a missing aid makes the filter look for
            // a value no stored row should hold, and the reply is in practice an empty array.
            Guid attachid = context.Request.GetGuid("aid", Guid.NewGuid());
            JavaScriptSerializer jcript = new JavaScriptSerializer();
            StringBuilder sb = new StringBuilder();
            // Linq Select is deferred, so the sequence is walked only when Serialize enumerates
            // it.
            var attach = getattach(attachid).Select(att => new { name = att.Name, path = att.Path });
            jcript.Serialize(attach, sb);
            context.Response.Write(sb.ToString());//以JSON格式返回
        }

        /// <summary>
        /// The query is returned without being run; the caller decides when it is enumerated.
        /// </summary>
        private DataQuery<ArticleAttachmentInfo> getattach(Guid eid)
        {
            var query = ExecArticleAttachment.Select();
            query.Where(SqlLogic.And, SqlComparison.Equal, "Aid", eid);
            return query;
        }
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
