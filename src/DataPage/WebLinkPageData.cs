/*
 * Pages the WebLink rows whose Mid equals the given value, oldest CreateTime first. The query is
 * built on first access and cached. RecordCount is the only value that can change after
 * construction, through its setter.
 */
using System.Data;
using System.Linq;
using Inter.UI;
using AppBase;
using AppBase.Config;
using AppBase.Agent.Signon;
using AppBase.Headler;
using AppCms.Model;
using Inter.Data.SqlQuery;

namespace AppCms.DataPage
{
    public class WebLinkPageData : DataList<WebLinkInfo>
    {
        private int mid = 0;
        private int pi = 0;
        private int ps = 0;
        private int rc = 0;

        private DataQuery<WebLinkInfo> query = null;

        public WebLinkPageData(int mid, int pi, int ps, int rc)
        {
            this.mid = mid;
            this.pi = pi;
            this.ps = ps;
            this.rc = rc;
        }

        public override int Mid
        {
            get { return mid; }
        }

        protected override int PageIndex
        {
            get { return pi; }
        }

        protected override int PageSize
        {
            get { return ps; }
        }

        protected override int RecordCount
        {
            get
            {
                return rc;
            }
            set
            {
                rc = value;
            }
        }

        protected override DataQuery<WebLinkInfo> Query
        {
            get
            {
                if (query == null)
                {
                    query = this.ExecData.Select();
                    // Mid is the only filter, so links whose IsShow is false are listed too.
                    query.Where(SqlLogic.And, SqlComparison.Equal, "Mid", this.Mid);
                    query.OrderBy(SortType.ASC, "CreateTime");

                }
                return query;
            }
        }
    }    
}
