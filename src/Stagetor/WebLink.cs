/*
 * Admin page where the current member creates and edits web links and sees them listed. OnInit
 * runs Option before the base init. Option and the weblink property both look a link up by Id
 * together with Mid equal to member.Id, so a member reaches only their own rows. pagedata lists
 * all of that member's links through WebLinkPageData.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AppBase.Stagetor;
using AppBase.Model;
using AppBase;
using AppBase.Config;
using Inter.Data.SqlQuery;
using Inter.Common.Extensions;
using AppCms;
using AppCms.DataPage;
using AppCms.Model;

namespace AppCms.Stagetor
{
    public class WebLink : MgmtBase
    {
        private Execution<WebLinkInfo> _ExecWebLink;
        private Execution<WebLinkInfo> ExecWebLink
        {
            get
            {
                if (_ExecWebLink == null)
                    _ExecWebLink = new Execution<WebLinkInfo>();
                return _ExecWebLink;
            }
        }

        protected override bool EnableValidateOption
        {
            get
            {
                // Allowed for the master account, or for a user holding the menu right stored
                // under the YQLJ config key.
                return IsMaster || this.CheckMenu(ValidateConfig.Instance.GetVal("YQLJ"));
            }
        }

        protected override void OnInit(EventArgs e)
        {
            Option();
            base.OnInit(e);
        }

        private WebLinkPageData _pagedata;
        protected WebLinkPageData pagedata
        {
            get
            {
                if (_pagedata == null)
                    _pagedata = new WebLinkPageData(member.Id, 1, 0, 0);
                return _pagedata;
            }
        }


        private void Option()
        {
            if (!Request.PostBoolean("act"))
                return;
            int id = Request.PostInt("id", 0);
            string title = Request.PostString("Title").HoldReadability(50);
            string url = Request.PostString("Url");
            bool isshow = Request.PostBoolean("IsShow");
            string desc = Request.PostString("Description").HoldReadability(200); 
            // An empty title or Url ends the action silently, and Sucess stays unset.
            if (title.IsNullOrEmpty()) return;
            if (url.IsNullOrEmpty())return;   
            DataQuery<WebLinkInfo> linkquery = ExecWebLink.Select();
            linkquery.Where(SqlLogic.And, SqlComparison.Equal, "Id", id);
            linkquery.And(SqlComparison.Equal, "Mid", member.Id);
            // This local variable hides the weblink property. When no row has this Id and this
            // member, as with id 0 or another member's id, the branch below appends a new link
            // instead of editing.
            WebLinkInfo weblink = linkquery.FirstOrDefault();
            if (weblink == null)
            {
                weblink = new WebLinkInfo();
                weblink.Title = title;
                weblink.Mid = member.Id;
                weblink.Url = url;
                weblink.Description = desc;
                weblink.IsShow = isshow;
                weblink.CreateTime = DateTime.Now;
                ExecWebLink.Append(weblink).Realize();
            }
            else
            {
                weblink.Title = title;
                weblink.Url = url;
                weblink.Description = desc;
                weblink.IsShow = isshow;
                // Mid and CreateTime keep their loaded values, so an edit never moves a link to
                // another member.
                ExecWebLink.Update(weblink).Realize();               
            }
            Sucess = true;
        }

        private int weblinkid
        {
            get
            {
                return Request.GetInt("wid");
            }
        }

        private WebLinkInfo _weblink;
        protected WebLinkInfo weblink
        {
            get
            {
                if (_weblink == null)
                {
                    DataQuery<WebLinkInfo> linkquery = ExecWebLink.Select();
                    linkquery.Where(SqlLogic.And, SqlComparison.Equal, "Id", weblinkid);
                    linkquery.And(SqlComparison.Equal, "Mid", member.Id);
                    _weblink = linkquery.FirstOrDefault();
                }
                if (_weblink == null)
                    _weblink = new WebLinkInfo();
                return _weblink;
            }
        }
    }
}
