/*
 * Pages the articles of one Mid whose Recycled flag is false, optionally limited to one class and
 * all of its descendants, ordered by Anid and then CreateTime ascending. The query is built on
 * first access and cached in the query field, so the constructor arguments fix it for the object's
 * life.
 */
using System.Data;
using System.Linq;
using Inter.UI;
using AppBase;
using AppBase.Config;
using AppBase.Agent.Signon;
using AppBase.Headler;
using AppCms.Model;
using Inter.Common;
using Inter.Data.SqlQuery;

namespace AppCms.DataPage
{
    public class ArticlePageData : DataList<ArticleInfo>
    {
        private int anid = 0;
        private int mid = 0;
        private int pi = 0;
        private int ps = 0;
        private int rc = 0;

        private DataQuery<ArticleInfo> query = null;

        public ArticlePageData(int mid, int pi, int ps, int rc)
        {
            this.mid = mid;
            this.pi = pi;
            this.ps = ps;
            this.rc = rc;
        }

        /// <summary>
        /// Through the four-argument constructor anid stays 0, which turns the class filter below
        /// off.
        /// </summary>
        public ArticlePageData(int mid,int anid, int pi, int ps, int rc)
        {
            this.mid = mid;
            this.anid = anid;
            this.pi = pi;
            this.ps = ps;
            this.rc = rc;
        }

        public override int Mid
        {
            get { return mid; }
        }

        protected int Anid
        {
            get { return anid; }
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
                if (query == null)
                {

                    query = this.ExecData.Select();
                    query.Where(SqlLogic.And, SqlComparison.Equal, "Recycled", false);
                    query.And(SqlComparison.Equal, "Mid", this.Mid);
                    if (Anid > 0)
                    {
                        // Reads the class subtree through ArticleAllChildClassPageData. For class
                        // 5 with children 9 and 12, clsids holds 5, 9 and 12, and the filter
                        // becomes Anid in those three ids.
                        ArticleAllChildClassPageData cls = new ArticleAllChildClassPageData(Anid, 1, 0, 0);
                        int[] clsids = cls.list.Select(a => a.Id).ToArray();
                        // When the class id matches no row, clsids is empty and no class filter is
                        // added, so every non-recycled article of the Mid is returned.
                        if (clsids.Length > 0)
                            query.In(SqlLogic.None, "Anid", clsids);
                    }
                    query.OrderBy(SortType.ASC, "Anid", "CreateTime");


                }
                return query;
            }
        }
     
    }
}
