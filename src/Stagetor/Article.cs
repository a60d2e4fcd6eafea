/*
 * Handles a member's article management page. On init it first soft-deletes an article named in
 * the query string, then saves a posted article, both before the base initialisation runs. Saving
 * creates or updates the article row, its separate content row keyed by the same Id, an optional
 * uploaded icon, and the full set of attachment rows. Reads and writes of articles are limited to
 * rows whose Mid is the current member's Id. The class, article, content and paging lookups are
 * loaded on first access and cached on the page instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Inter.Common.Extensions;
using Inter.Data;
using Inter.Data.SqlQuery;
using System.IO;
using Inter.IO;
using AppBase.Stagetor;
using AppCms.DataPage;
using AppCms.Model;
using AppBase.Config;


namespace AppCms.Stagetor
{
    public class Article:MgmtBase
    {
        protected override bool EnableValidateOption
        {
            get
            {
                // Options are enabled for the master account, or when the menu check passes for
                // the value configured under the WZHGL key.
                return this.IsMaster || CheckMenu(ValidateConfig.Instance.GetVal("WZHGL"));
            }
        }
        private Execution<ArticleClassInfo> _ExecArtClass = null;
        private Execution<ArticleClassInfo> ExecArtClass
        {
            get
            {
                if (_ExecArtClass == null) _ExecArtClass = new Execution<ArticleClassInfo>();
                return _ExecArtClass;
            }
        }

        private Execution<ArticleInfo> _ExecArticle = null;
        private Execution<ArticleInfo> ExecArticle
        {
            get
            {
                if (_ExecArticle == null) _ExecArticle = new Execution<ArticleInfo>();
                return _ExecArticle;
            }
        }

        private Execution<ArticleAttachmentInfo> _ExecArticleAttach = null;
        protected Execution<ArticleAttachmentInfo> ExecArticleAttach
        {
            get
            {
                if (_ExecArticleAttach == null) _ExecArticleAttach = new Execution<ArticleAttachmentInfo>();
                return _ExecArticleAttach;
            }
        }

        private Execution<ArticleContentInfo> _ExecArticleContent = null;
        private Execution<ArticleContentInfo> ExecArticleContent
        {
            get
            {
                if (_ExecArticleContent == null) _ExecArticleContent = new Execution<ArticleContentInfo>();
                return _ExecArticleContent;
            }
        }
        protected override void OnInit(EventArgs e)
        {
            // Delete and Option both read the request and may set Sucess before the base OnInit
            // runs. Delete goes first, so a request carrying both a delete id and a posted form
            // does both.
            Delete();
            Option();
            base.OnInit(e);
        }

        /// <summary>
        /// Returns a placeholder class with a fixed name instead of null when no row matches, so
        /// callers can read Name without checking.
        /// </summary>
        protected ArticleClassInfo GetArticleClass(int id)
        {
            var query = ExecArtClass.Select();
            query.Where(SqlLogic.And, SqlComparison.Equal, "Id", id);
            var cls = query.FirstOrDefault();
            if (cls == null)
            {
                cls = new ArticleClassInfo();
                cls.Name = "未知分类";
            }
            return cls;
        }

        private ArticleClassInfo _thisartcls = null;
        protected int ClassId { get { return Request.GetInt("clsid", 0); } }
        /// <summary>
        /// Holds the class chosen by ClassId. An empty ArticleClassInfo is cached when no row
        /// matches, so the lookup runs at most once.
        /// </summary>
        protected ArticleClassInfo thisartcls
        {
            get
            {
                if (_thisartcls == null)
                {
                    var query = ExecArtClass.Select();
                    query.Where(SqlLogic.And, SqlComparison.Equal, "Id", ClassId);
                    _thisartcls = query.FirstOrDefault();
                    if (_thisartcls == null) _thisartcls = new ArticleClassInfo();
                }
                return _thisartcls;
            }
        }

        private ArticlePageData _pagedata;
        protected ArticlePageData pagedata
        {
            get
            {
                if (_pagedata == null)
                {
                    // Paging defaults are page 1 and 20 rows; the record count is 0 unless the query
                    // string supplies it.
                    _pagedata = new ArticlePageData(member.Id, ClassId, Request.GetInt("pi", 1), Request.GetInt("ps", 20), Request.GetInt("rc", 0));
                }
                return _pagedata;
            }
        }

        /// <summary>
        /// Returns true when at least one attachment row references the article id aid. It uses a
        /// COUNT query rather than loading the rows.
        /// </summary>
        protected bool IsAttach(Guid aid)
        {
            var result = ExecArticleAttach.Count().Where(SqlLogic.And, SqlComparison.Equal, "Aid", aid);
            result.Realize();
            return (int)result.Result > 0;
        }

       
        private Guid ArticleId { get { return Request.GetGuid("aid"); } }

        private ArticleInfo _article = null;
        protected ArticleInfo article
        {
            get
            {
                if (_article == null)
                {
                    // Only the member's own article is loaded for display, as saving below checks
                    // the owner too.
                    var query = ExecArticle.Select().Where(SqlLogic.And, SqlComparison.Equal, "Id", ArticleId).And(SqlComparison.Equal, "Mid", member.Id);
                    _article = query.FirstOrDefault();
                    if (_article == null)
                        _article = new ArticleInfo();
                }
                return _article;
            }
        }

        private string _Content = null;
        /// <summary>
        /// Body text of the loaded article, taken from the separate content table. It stays null
        /// when no content row exists, and in that case every read queries again.
        /// </summary>
        protected string Content
        {
            get
            {
                if (_Content == null)
                {
                    var q = ExecArticleContent.Select().Where(SqlLogic.And, SqlComparison.Equal, "Id", article.Id);
                    var _ac = q.FirstOrDefault();
                    if (_ac != null)
                        _Content = _ac.Content;
                }
                return _Content;
            }
        }

        private ArticleClassInfo _artcls = null;
        /// <summary>
        /// Class of the loaded article, found through its Anid. An empty class is cached when none
        /// matches.
        /// </summary>
        protected ArticleClassInfo artcls
        {
            get
            {
                if (_artcls == null)
                {
                    var q = ExecArtClass.Select().Where(SqlLogic.And, SqlComparison.Equal, "Id", article.Anid);
                    _artcls = q.FirstOrDefault();
                    if (_artcls == null) _artcls = new ArticleClassInfo();
                }
                return _artcls;
            }
        }

        protected string GetDir()
        {
            // Dir is taken as wrapped by one character on each side; for ",2,3," the result is
            // "2,3". Lengths 1 and 2 give an empty string.
            if (artcls.Dir.Length == 0)
                return string.Empty;
            else if (artcls.Dir.Length >= 3)
            {
                return artcls.Dir.Substring(1, artcls.Dir.Length - 2);
            }
            return string.Empty;
        }

        private string _articleid=null;
        /// <summary>
        /// Null until Option saves an article, then the saved article's Id as a string.
        /// </summary>
        protected string articleid
        {
            get
            {
                return _articleid;
            }
        }
        protected string articleanid
        {
            get
            {
                return Request.PostInt("Anid",0).ToString();
            }
        }
        /// <summary>
        /// Saves a post only when act is true, Anid is non-zero, and both the title and the cleaned
        /// content are non-empty. Any failed check returns without writing anything or setting
        /// Sucess.
        /// </summary>
        private void Option()
        {
            if (!Request.PostBoolean("act")) return;
            Guid _id = Request.PostGuid("Id");
            int anid = Request.PostInt("Anid", 0);
            if (anid == 0) return;
            string title = Request.PostString("Title").HoldReadability(100);
            string content = Request.PostString("articlecontent").FilerScriptAndStyle();
            if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(content)) return;
            // Counts the member's non-recycled articles that already use this exact title. With
            // one such article the count is 1 and saving goes on; with two it is refused.
            var titlecount = ExecArticle.Count().Where(SqlLogic.And, SqlComparison.Equal, "Mid", member.Id).And(SqlComparison.Equal, "Title", title).And(SqlComparison.Equal, "Recycled", false);
            titlecount.Realize();
            if ((int)titlecount.Result >= 2)
            {
                return;
            }
            string review = Request.PostString("Review").HoldReadability(200);
            // When no summary is posted, one is derived from the content with HTML filtered out,
            // passing 200 as with the posted Review.
            if (review.IsEmpty())
            {
                review = content.FilterHtml(200);
            }
            bool istop = Request.PostBoolean("IsTop", false);
            bool isscroll = Request.PostBoolean("IsScroll", false);
            bool isrecommend = Request.PostBoolean("IsRecommend", false);
            bool isimage = Request.PostBoolean("IsImage", false);
            //上传缩略
            string imgpath = string.Empty;
            // The Icon upload is read with jpeg, gif, bmp and png as its allowed types. It is
            // saved under a per-day folder, e.g. @AttachLoad/<yyyyMMdd>/<random name><ext>.
            // imgpath stays empty when the upload reports an error.
            using (LoadedFile icon = LoadedFile.FromUpload("Icon", 0, FileMime.Jpeg, FileMime.Gif, FileMime.Bmp, FileMime.Png))
            {
                
                if (!icon.IsError)
                {
                    imgpath = @"@AttachLoad/" + DateTime.Now.ToString("yyyyMMdd") + "/" + icon.RandomName + icon.Extension;
                    icon.Save(imgpath, true);
                }
            }
            // An existing article is reused only when both the posted Id and the owner match.
            // Otherwise a new article with a fresh Guid is created, whatever Id was posted.
            var father = ExecArticle.Select().Where(SqlLogic.And, SqlComparison.Equal, "Id", _id).And(SqlComparison.Equal, "Mid", member.Id).FirstOrDefault();
            if (father == null)
            {
                father = new ArticleInfo();
                father.Id = Guid.NewGuid();
                father.Anid = anid;
                father.Title = title;
                father.Mid = this.member.Id;
                father.Review = review;
                father.CreateTime = DateTime.Now;
                father.UpdateTime = DateTime.Now;
                father.Icon = imgpath.IsNullOrEmpty()?"":"/"+imgpath;
                father.IsTop = istop;
                father.IsScroll = isscroll;
                father.IsRecommend = isrecommend;
                father.IsImage = isimage;
                father.Recycled = false;
                ExecArticle.Append(father).Realize();
                var child = new ArticleContentInfo();
                child.Id = father.Id;
                child.Content = content;
                child.CreateTime = DateTime.Now;

                ExecArticleContent.Append(child).Realize();
            }
            else
            {
                father.Anid = anid;
                father.Title = title;
                father.Review = review;
                father.UpdateTime = DateTime.Now;
                // Without a new upload the previous icon is kept. Saving an existing article also
                // clears Recycled, which restores it if it had been deleted.
                father.Icon = imgpath.IsNullOrEmpty() ? father.Icon : "/" + imgpath;
                father.IsTop = istop;
                father.IsScroll = isscroll;
                father.IsRecommend = isrecommend;
                father.IsImage = isimage;
                father.Recycled = false;
                ExecArticle.Update(father).Realize();

                //alter
                var child = ExecArticleContent.Select().Where(SqlLogic.And, SqlComparison.Equal, "Id", father.Id).FirstOrDefault() ?? new ArticleContentInfo();
                child.Id = father.Id;
                child.Content = content;
                ExecArticleContent.Update(child).Realize();
            }
            //附件
            ExecArticleAttach.Remove().Where(SqlLogic.And, SqlComparison.Equal, "Aid", father.Id).Realize();
            var attachs = Request.PostStringEnum("attachment");
            var attnms = Request.PostStringEnum("attnm");
            int ix = 0;
            foreach (string att in attachs)
            {
                // Names pair with paths by position. When fewer names than paths are posted, the
                // extra paths get a fixed default name; for example, three paths and two names
                // give the third path the default.
                AttachmentAdd(father.Id, attnms.Count() > ix ? attnms.ElementAt(ix) : "上传的文件", att);
                ix++;
            }
             _articleid = father.Id.ToString();
            this.Sucess = true;          
            
        }

        private void AttachmentAdd(Guid aid, string name, string path)
        {
            var attachment = new ArticleAttachmentInfo();
            attachment.Aid = aid;
            attachment.Name = name;
            attachment.Path = path;
            ExecArticleAttach.Append(attachment).Realize();
        }

        /// <summary>
        /// Soft-deletes by setting Recycled to true, but only when the deleteid query value names a
        /// non-recycled article owned by the current member. Otherwise it returns without setting
        /// Sucess.
        /// </summary>
        private void Delete()
        {
            Guid _delid = Request.GetGuid("deleteid");
            var result = ExecArticle.Count().Where(SqlLogic.And, SqlComparison.Equal, "Id", _delid).And(SqlComparison.Equal, "Mid", member.Id).And(SqlComparison.Equal, "Recycled", false);
            result.Realize();
            if ((int)result.Result == 0)
                return;

            ExecArticle.Update("Recycled", true).Where(SqlLogic.And, SqlComparison.Equal, "Id", _delid).And(SqlComparison.Equal, "Mid", member.Id).Realize();
            Sucess = true;
        }
    }
}
