using System;
using System.Linq;
using Inter.UI;
using Inter.Data.SqlQuery;
using AppCms.Model;

namespace AppCms.DataPage
{
    /// <summary>
    /// Paged list of one member's articles that are not in the recycle bin, newest update first.
    /// </summary>
    public class ArticlePageData:DataList<ArticleInfo>
    {
        private int pi;
        private int ps;
        private int rc;
        private int classid = 0;
        private int mid;
        public ArticlePageData(int mid, int cid, int pageindex, int pagesize, int recordcount)
        {
            this.mid = mid;
            pi = pageindex;
            ps = pagesize;
            rc = recordcount;
            classid = cid;
        }

        protected int ClassId
        {
            get { return classid; }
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

        protected override DataQuery<ArticleInfo> Query
        {
            get
            {
                // A new query is built on every read, unlike the category list, so each access
                // starts from fresh conditions.
                var query = ExecData.Select();
                // A class id of 0 means all categories; then the Mid condition is the first one
                // added.
                if (ClassId != 0)
                {
                    query.Where(SqlLogic.And, SqlComparison.Equals, "Anid", ClassId);
                }
                query.And(SqlComparison.Equals, "Mid", Mid);
                query.And(SqlComparison.Equals, "Recycled",false).OrderBy(SortType.Desc, "UpdateTime");
                return query;
            }
        }
    }
}
