/*
 * Maps one row of the ArticleContent table, holding a text body keyed by a Guid. A new instance
 * gets a fresh Id and the local construction time, so both have values before anything is
 * assigned.
 */
using System;
using Inter.Data.Mapping;

namespace AppCms.Model
{
    [Table("ArticleContent")]
    public class ArticleContentInfo : IDataModel<ArticleContentInfo>
    {
        private Guid _Id = Guid.NewGuid();
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string _Content = String.Empty;
        private DateTime _CreateTime = System.DateTime.Now;

        public ArticleContentInfo()
        {
        }

        public ArticleContentInfo New()
        {
            return new ArticleContentInfo();
        }

        public Guid Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
            }
        }

        public string Content
        {
            get
            {
                return _Content;
            }
            set
            {
                _Content = value;
            }
        }

        public DateTime CreateTime
        {
            get
            {
                return _CreateTime;
            }
            set
            {
                _CreateTime = value;
            }
        }
    }
}
