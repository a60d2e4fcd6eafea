// Stand-in for the Inter.UI library, which can't be had: the paged lists of src/DataPage.
using System.Collections.Generic;
using System.Linq;
using Inter.Data.Mapping;
using Inter.Data.SqlQuery;

namespace Inter.UI
{
    public abstract class DataList<T> where T : IDataModel<T>, new()
    {
        private Execution<T> _ExecData;
        private List<T> _list;

        public abstract int Mid { get; }

        protected abstract int PageIndex { get; }

        protected abstract int PageSize { get; }

        protected abstract int RecordCount { get; set; }

        protected abstract DataQuery<T> Query { get; }

        protected Execution<T> ExecData
        {
            get
            {
                if (_ExecData == null)
                    _ExecData = new Execution<T>();
                return _ExecData;
            }
        }

        /// <summary>
        /// Page PageIndex (from 1) of PageSize rows of the Query, or all of them when PageSize is 0.
        /// </summary>
        public List<T> list
        {
            get
            {
                if (_list == null)
                {
                    List<T> rows = Query.ToList();
                    if (RecordCount == 0)
                        RecordCount = rows.Count;
                    _list = PageSize == 0 ? rows : rows.Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList();
                }
                return _list;
            }
        }
    }
}
