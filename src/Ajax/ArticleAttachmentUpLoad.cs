/*
 * Receives one uploaded file from the form field named by fileinput and stores it under a per-day
 * folder, named in yyyyMMdd form, with a random file name. It then replies with the file's
 * relative path and size. The reply is plain text "path,size" when the file exists on disk
 * afterwards, and otherwise an empty JSON object "{}", so the client has to tell the two shapes
 * apart.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.Services;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;
using Inter.Data;
using AppBase.Agent.Signon;
using AppCms.Model;
using AppCms.DataPage;
using Inter.IO;
using AppBase.Model;
using AppBase.Headler;
using Inter.Common;
using AppBase;
namespace AppCms.Ajax
{
    /// <summary>
    /// ArticleAttachmentUpLoad 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class ArticleAttachmentUpLoad : IHttpHandler
    {
        /// <summary>
        /// This is the form field the upload is read from. IsReusable is false, so each request
        /// gets a new handler and these fields never carry over between requests.
        /// </summary>
        public string fileinput="attachment";
        public bool success;

        public void ProcessRequest(HttpContext context)
        {

            string savedpath = string.Empty;
            int size = 0;
            using (LoadedFile lf = LoadedFile.FromUpload(fileinput, 0, FileMime.OctetStream))
                if (!lf.IsError)
                {
                    savedpath = "@AttachLoad/" + DateTime.Now.ToString("yyyyMMdd") +
                        "/" + lf.RandomName + lf.Extension;
                    lf.Save(savedpath, true);//将上传的文件保存到虚拟目录中
                }
          
            // When the upload failed, savedpath is empty and Path.Combine returns oadir itself,
            // which is a directory; File.Exists reports false for it, so the "{}" branch runs.
            string serveraddress = Path.Combine(IssConfig.Instance.oadir, savedpath);

            if (File.Exists(serveraddress))
            {
                FileInfo fi = new FileInfo(serveraddress);
                size = (int)fi.Length;

                context.Response.Write(savedpath + "," + size.ToString());
            }
            else
            {
                JavaScriptSerializer jcript = new JavaScriptSerializer();
                StringBuilder sb = new StringBuilder();
                jcript.Serialize(new { }, sb);
                context.Response.Write(sb.ToString());//以JSON格式返回
            }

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
