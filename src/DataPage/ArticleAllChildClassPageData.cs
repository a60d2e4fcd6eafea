/*
 * Pages one class together with every class beneath it at any depth, ordered by Odr ascending. A
 * row matches when its own Id equals the class id, or when its Dir ancestor list contains that id
 * wrapped in commas. Dir uses the ",1,5," form that Articleclass.ChildDir writes.
 */
using System.Data;
using System.Linq;
using Inter.Data.Config;
using Inter.UI;
using AppBase;
using AppBase.Config;
using AppBase.Agent.Signon;
using AppBase.Headler;
using AppCms.Model;
using Inter.Data.SqlQuery;

namespace AppCms.DataPage
{
    public class ArticleAllChildClassPageData : DataList<ArticleClassInfo>
    {
        private int mid;
        private int pi;
        private int ps;
        private int rc;

        private DataQuery<ArticleClassInfo> query = null;

        public ArticleAllChildClassPageData(int clsid, int pi, int ps, int rc)
        {
            this.mid = clsid;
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
            get { return rc; }
            set { rc = value; }
        }

        protected override DataQuery<ArticleClassInfo> Query
        {
            get
            {
                if (query == null)
                {                  

                    query = this.ExecData.Select();
                    // For class 5 the pattern is ",5,". A grandchild with Dir ",1,5," contains it,
                    // while a class under 15 with Dir ",15," does not, which is why the commas are
                    // added around the id.
                    query.Like(SqlLogic.Or, "Dir", "," + this.Mid + ",");
                    query.Or(SqlComparison.Equal, "Id", this.Mid);
                    query.OrderBy(SortType.ASC, "Odr");

                }
                return query;
            }
        }
    }
}
