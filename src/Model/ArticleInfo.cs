/*
 * Maps two tables. Article holds one row per article, owned by a Mid and filed under a class
 * through Anid; WebLink holds one row per link, owned by a Mid. ArticlePageData lists articles by
 * Mid, Recycled and Anid, while WebLinkPageData and the WebLink page read and write links by Mid.
 * Every property only wraps its field, so the field defaults carry all the behaviour.
 */
using System;
using Inter.Data.Mapping;

namespace AppCms.Model
{
    [Table("Article")]
    public class ArticleInfo : IDataModel<ArticleInfo>
    {
        /// <summary>
        /// Has no initializer, so a new article starts at 0, outside any class. ArticlePageData
        /// compares this value with ArticleClassInfo.Id values.
        /// </summary>
        private int _Anid;
        /// <summary>
        /// Unlike the attachment and content models, the key starts as Guid.Empty, so every new
        /// article shares that value until an Id is assigned.
        /// </summary>
        private Guid _Id = Guid.Empty;
        /// <summary>
        /// This is the owner id; ArticlePageData returns only the articles whose Mid equals its own
        /// Mid.
        /// </summary>
        private int _Mid = 0;
        private string _Title = String.Empty;
        private string _Url = String.Empty;
        private string _Review = String.Empty;
        /// <summary>
        /// Both timestamps default to the local time at construction. ArticlePageData sorts by
        /// CreateTime within each class.
        /// </summary>
        private DateTime _CreateTime = System.DateTime.Now;
        private DateTime _UpdateTime = System.DateTime.Now;
        private string _Icon = String.Empty;
        /// <summary>
        /// ArticlePageData leaves out rows where this is true, so the false default keeps a new
        /// article in its lists.
        /// </summary>
        private bool _Recycled = false;
        private int _Pageview = 0;
        private bool _IsTop = false;
        private bool _IsScroll = false;
        private bool _IsRecommend = false;
        private bool _IsImage = false;
        private string _Template = String.Empty;

        public ArticleInfo()
        {
        }

        public ArticleInfo New()
        {
            return new ArticleInfo();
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

        public int Mid
        {
            get
            {
                return _Mid;
            }
            set
            {
                _Mid = value;
            }
        }

        public int Anid
        {
            get
            {
                return _Anid;
            }
            set
            {
                _Anid = value;
            }
        }

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                _Title = value;
            }
        }

        public string Url
        {
            get
            {
                return _Url;
            }
            set
            {
                _Url = value;
            }
        }

        public string Review
        {
            get
            {
                return _Review;
            }
            set
            {
                _Review = value;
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

        public DateTime UpdateTime
        {
            get
            {
                return _UpdateTime;
            }
            set
            {
                _UpdateTime = value;
            }
        }

        public string Icon
        {
            get
            {
                return _Icon;
            }
            set
            {
                _Icon = value;
            }
        }


        public bool Recycled
        {
            get
            {
                return _Recycled;
            }
            set
            {
                _Recycled = value;
            }
        }

        public int Pageview
        {
            get
            {
                return _Pageview;
            }
            set
            {
                _Pageview = value;
            }
        }

        public bool IsTop
        {
            get
            {
                return _IsTop;
            }
            set
            {
                _IsTop = value;
            }
        }

        public bool IsScroll
        {
            get
            {
                return _IsScroll;
            }
            set
            {
                _IsScroll = value;
            }
        }

        public bool IsRecommend
        {
            get
            {
                return _IsRecommend;
            }
            set
            {
                _IsRecommend = value;
            }
        }

        public bool IsImage
        {
            get
            {
                return _IsImage;
            }
            set
            {
                _IsImage = value;
            }
        }

        public string Template
        {
            get
            {
                return _Template;
            }
            set
            {
                _Template = value;
            }
        }
    }

    [Table("WebLink")]
    public class WebLinkInfo : IDataModel<WebLinkInfo>
    {
        /// <summary>
        /// Id is 0 on a new link. The WebLink page appends whenever its Id and Mid lookup finds no
        /// row.
        /// </summary>
        private int _Id;
        /// <summary>
        /// This is the owner id; the WebLink page sets it from member.Id and only reads or edits
        /// links whose Mid matches it.
        /// </summary>
        private int _Mid = 0;
        private string _Title = String.Empty;
        private string _Description = String.Empty;
        private string _Url = "http://";
        private string _Icon = String.Empty;
        /// <summary>
        /// New links start hidden, but WebLinkPageData lists them whatever this flag holds.
        /// </summary>
        private bool _IsShow = false;
        /// <summary>
        /// The WebLink page sets this to DateTime.Now when it appends a link, and WebLinkPageData
        /// sorts by it.
        /// </summary>
        private DateTime _CreateTime = System.DateTime.Now;

        public WebLinkInfo()
        {
        }

        /// <summary>
        /// Factory required by IDataModel&lt;T&gt;; it returns a fresh link carrying the defaults
        /// above.
        /// </summary>
        public WebLinkInfo New()
        {
            return new WebLinkInfo();
        }

        public int Id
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

        public int Mid
        {
            get
            {
                return _Mid;
            }
            set
            {
                _Mid = value;
            }
        }

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                _Title = value;
            }
        }

        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }

        public string Url
        {
            get
            {
                return _Url;
            }
            set
            {
                _Url = value;
            }
        }

        public string Icon
        {
            get
            {
                return _Icon;
            }
            set
            {
                _Icon = value;
            }
        }

        public bool IsShow
        {
            get
            {
                return _IsShow;
            }
            set
            {
                _IsShow = value;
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
