/*
 * Maps one row of the ArticleAttachment table: a stored file's name, path, size, type and creation
 * time, tied to an article through Aid. ArticleGetAttachment filters these rows on Aid and returns
 * only Name and Path.
 */
using System;
using Inter.Data.Mapping;

namespace AppCms.Model
{
    [Table("ArticleAttachment")]
    public class ArticleAttachmentInfo : IDataModel<ArticleAttachmentInfo>
    {
        /// <summary>
        /// Id and Aid both start as fresh Guids, so a new instance already carries a distinct key.
        /// Aid has to be set to the owning article's id for ArticleGetAttachment's Aid filter to
        /// find the row.
        /// </summary>
        private Guid _Id = Guid.NewGuid();
        private Guid _Aid = Guid.NewGuid();
        private string _Name = String.Empty;
        private byte _AttachType = 0;
        /// <summary>
        /// Defaults to the local time at which the object is constructed.
        /// </summary>
        private DateTime _CreateTime = System.DateTime.Now;
        private decimal _Size = 0;
        private string _Path = string.Empty;
        #region 生成结构
        public ArticleAttachmentInfo()
        {
        }

        /// <summary>
        /// Returns a new default instance, as the IDataModel&lt;T&gt; contract asks; it shares no
        /// field values with this one.
        /// </summary>
        public ArticleAttachmentInfo New()
        {
            return new ArticleAttachmentInfo();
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

        public Guid Aid
        {
            get
            {
                return _Aid;
            }
            set
            {
                _Aid = value;
            }
        }


        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        public byte AttachType
        {
            get
            {
                return _AttachType;
            }
            set
            {
                _AttachType = value;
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

        public decimal Size
        {
            get
            {
                return _Size;
            }
            set
            {
                _Size = value;
            }
        }

        public string Path
        {
            get
            {
                return _Path;
            }
            set
            {
                _Path = value;
            }
        }
        #endregion
    }

}
