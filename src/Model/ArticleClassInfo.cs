/*
 * Maps one node of the article class tree stored in the ArticleClass table. Each node keeps its
 * parent id, its depth and its ancestor path. Articleclass writes these on save and rewrites them
 * for all descendants when a node moves, and ArticleAllChildClassPageData and ArticlePageData read
 * the path to find subtrees.
 */
using System;
using Inter.Data.Mapping;

namespace AppCms.Model
{
    [Table("ArticleClass")]
    public class ArticleClassInfo : IDataModel<ArticleClassInfo>
    {
        private int _Id;
        private string _Name = String.Empty;
        /// <summary>
        /// 0 marks a root class; Articleclass stores 0 whenever the chosen parent is not found.
        /// </summary>
        private int _ParentId = 0;
        /// <summary>
        /// A root has depth 1 and each level below adds one: root 1 is at depth 1, its child 5 at
        /// depth 2, and 5's child 9 at depth 3.
        /// </summary>
        private int _Depth = 1;
        /// <summary>
        /// Holds the ancestor ids from the root down, with a comma before the first id and after
        /// each one. It is empty for root 1, ",1," for class 5 and ",1,5," for class 9.
        /// </summary>
        private string _Dir = String.Empty;
        /// <summary>
        /// Articleclass fills this from the name through CharacterTrans.AlephToLower only when a
        /// class is created; later edits keep the old value.
        /// </summary>
        private string _Enm = String.Empty;
        private string _Template = String.Empty;
        private string _AtricleTemplate = String.Empty;
        /// <summary>
        /// Ascending sort key for subtree lists and ancestor paths.
        /// </summary>
        private int _Odr = 0;
        private bool _IsShow = true;
        private string _Url = String.Empty;

        public ArticleClassInfo()
        {
        }

        public ArticleClassInfo New()
        {
            return new ArticleClassInfo();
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

        /// <summary>
        /// 栏目名称
        /// </summary>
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

        /// <summary>
        /// 父类
        /// </summary>
        public int ParentId
        {
            get
            {
                return _ParentId;
            }
            set
            {
                _ParentId = value;
            }
        }

        /// <summary>
        /// 深度
        /// </summary>
        public int Depth
        {
            get
            {
                return _Depth;
            }
            set
            {
                _Depth = value;
            }
        }

        /// <summary>
        /// 目录的位置
        /// </summary>
        public string Dir
        {
            get
            {
                return _Dir;
            }
            set
            {
                _Dir = value;
            }
        }

        public string Enm
        {
            get
            {
                return _Enm;
            }
            set
            {
                _Enm = value;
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

        public string AtricleTemplate
        {
            get
            {
                return _AtricleTemplate;
            }
            set
            {
                _AtricleTemplate = value;
            }
        }

        public int Odr
        {
            get
            {
                return _Odr;
            }
            set
            {
                _Odr = value;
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
    }
}
