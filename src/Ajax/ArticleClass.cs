/*
 * Returns the article classes chosen by the posted pid and inside values as a JSON array, with
 * each item reduced to id, name, show, enm, depth, dir and url. A missing pid is read as 0 and a
 * missing inside as false.
 */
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

namespace AppCms.Ajax
{
    /// <summary>
    /// ArticleClass 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class ArticleClass : IHttpHandler
    {

       
        public void ProcessRequest(HttpContext context)
        {
            int pid = context.Request.PostInt("pid", 0);
            bool inside = context.Request.PostBoolean("inside", false); 
            ArticleClassPageData data = new ArticleClassPageData(pid, 1, 0, 0, inside);
            JavaScriptSerializer jcript = new JavaScriptSerializer();
            StringBuilder sb = new StringBuilder();

            // Only these seven fields reach the client, under these short names, so renaming one
            // of them changes the shape of the reply.
            var clses = data.list.Select(cls => new { id = cls.Id, name = cls.Name, show = cls.IsShow, enm = cls.Enm, depth = cls.Depth, dir = cls.Dir, url= cls.Url });
            jcript.Serialize(clses, sb);
            context.Response.Write(sb.ToString());//以JSON格式返回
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
