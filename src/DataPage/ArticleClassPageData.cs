/*
 * Supplies one page of article classes under a given parent to the paging base class it extends.
 * The constructors only store the parent id, page index, page size and record count, plus optional
 * filters. The query is built on the first read of Query and then reused. It filters by ParentId,
 * can also require an empty Url or a given IsShow value, and orders rows by Odr ascending.
 */
using System;
using System.Linq;
using Inter.Data.SqlQuery;
using Inter.UI;
using AppCms.Model;

namespace AppCms.DataPage
{
    public class ArticleClassPageData:DataList<ArticleClassInfo>
    {
        private int mid;
        /// <summary>
        /// Stays null unless the six-argument constructor is used, so the other two constructors
        /// leave the IsShow filter off.
        /// </summary>
        private object isshow;
        private int pi;
        private int ps;
        private int rc;
        private DataQuery<ArticleClassInfo> query;
        private bool inside = false;
        public ArticleClassPageData(int pid, int pi, int ps, int rc)
        {
            mid = pid;
            this.pi = pi;
            this.ps = ps;
            this.rc = rc;
        }
        public ArticleClassPageData(int pid, int pi, int ps, int rc,bool inside)
        {
            mid = pid;
            this.pi = pi;
            this.ps = ps;
            this.rc = rc;
            this.inside = inside;
        }
        public ArticleClassPageData(int pid,int pi, int ps, int rc,bool inside,bool show)
        {
            mid = pid;
            this.pi = pi;
            this.ps = ps;
            this.rc = rc;
            this.inside = inside;
            isshow = show;
        }

        public override int Mid
        {
            get { return mid; }
        }

        protected bool Inside
        {
            get { return inside; }
        }

        protected object IsShow
        {
            get { return isshow; }
        }

        protected override int PageIndex
        {
            get { return pi; }
        }

        protected override int PageSize
        {
            get { return ps; }
        }

        /// <summary>
        /// Unlike the other paging values this has a setter, so the count passed to the constructor
        /// can be replaced later.
        /// </summary>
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

        protected override DataQuery<ArticleClassInfo> Query
        {
            get {
                if(query==null)
                 {
                    query = ExecData.Select();
                    query.Where(SqlLogic.And, SqlComparison.Equal, "ParentId", Mid);
                    if (Inside) query.And(SqlComparison.Equal, "Url", string.Empty);
                    if (IsShow != null) query.And(SqlComparison.Equal, "IsShow", IsShow);
                    query.OrderBy(SortType.ASC, "Odr");
                 }
                return query;
            }
        }
    }
}
