/*
 * Admin page that creates, edits, moves and deletes article classes, and exposes the class chosen
 * by clsid and its ancestors as protected members. OnInit runs ClassDelete, driven by the deleteid
 * request value, and then Option, driven by posted form fields, both before the base init. Saving
 * keeps each class's Depth and Dir in line with its parent, recursing through descendants after a
 * move, and deleting removes a whole subtree. Sucess is set only when an action completes.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AppBase.Stagetor;
using AppCms.Model;
using AppBase;
using AppCms.DataPage;
using AppBase.Model;
using Inter.Data.SqlQuery;
using AppBase.Headler;
using AppBase.Config;
using Inter.Common;
using Inter.Common.Extensions;
namespace AppCms.Stagetor
{
    public class Articleclass : MgmtBase
    {
        private Execution<ArticleClassInfo> _ExecArtClass;
        private DataQuery<ArticleClassInfo> _clspath;
        private ArticleClassInfo _artcls;

        /// <summary>
        /// Allowed for the master account, or for a user holding the menu right stored under the
        /// PDGL config key.
        /// </summary>
        protected override bool EnableValidateOption
        {
            get
            {
                return IsMaster || this.CheckMenu(ValidateConfig.Instance.GetVal("PDGL"));
            }
        }

        protected override void OnInit(EventArgs e)
        {
            ClassDelete();
            Option();
            base.OnInit(e);
        }
        private Execution<ArticleClassInfo> ExecArtClass
        {
            get
            {
                if (_ExecArtClass == null)
                    _ExecArtClass = new Execution<ArticleClassInfo>();
                return _ExecArtClass;
            }
        }

        private void Option()
        {
            if (!Request.PostBoolean("act")) return;
            int id = Request.PostInt("id", 0);
            int parentid = Request.PostInt("ParentId", 0);
            string name = Request.PostString("Name").Holdcn(20).Trim();
            bool isshow = Request.PostBoolean("IsShow");
            string url = Request.PostString("Url");
            if (string.IsNullOrEmpty(name))
                return;//判断分类名为空时就结束
            int MaxQty = 1;
            var result = ExecArtClass.Count().Where(SqlLogic.And, SqlComparison.Equal, "Name", name);//查询分类名称的个数
            result.Realize();//执行查询数量
            // Creating a second "News" sees a count of 1 and stops. Editing the existing "News"
            // without renaming it also sees 1, which is below 2, so the edit goes ahead.
            if ((int)result.Result >= (id == 0 ? MaxQty : MaxQty + 1)) return;//新建时不得重名，修改时计入自身
            // When no class has the posted ParentId, pcls is null and the saved class becomes a
            // root with ParentId 0, Depth 1 and an empty Dir.
            ArticleClassInfo pcls = ExecArtClass.Select().Where(SqlLogic.And, SqlComparison.Equal, "id", parentid).FirstOrDefault();//判断上级栏目是否为空
            ArticleClassInfo cls;
            if (id == 0)//id等于0时，为新建
            {
                cls = new ArticleClassInfo();
                cls.Name = name;
                cls.ParentId = pcls == null ? 0 : pcls.Id;
                cls.Depth = pcls == null ? 1 : pcls.Depth + 1;
                cls.Dir = pcls == null ? "" : ChildDir(pcls);
                cls.Enm = CharacterTrans.AlephToLower(name);
                cls.IsShow = isshow;
                cls.Url = url;
                ExecArtClass.Append(cls).Realize();
            }
            else//否则为修改
            {
                cls = ExecArtClass.Select().Where(SqlLogic.And, SqlComparison.Equal, "id", id).FirstOrDefault();
                if (cls == null) return;
                // Moving class 5 under class 9, whose Dir is ",1,5,", finds ",5," and returns,
                // which keeps a cycle out of the tree.
                if (pcls != null && (pcls.Id == id || pcls.Dir.Contains("," + id + ","))) return;//上级栏目不能是自身或其子栏目
                cls.Name = name;
                cls.ParentId = pcls == null ? 0 : pcls.Id;
                cls.Depth = pcls == null ? 1 : pcls.Depth + 1;
                cls.Dir = pcls == null ? "" : ChildDir(pcls);
                cls.IsShow = isshow;
                cls.Url = url;
                ExecArtClass.Update(cls).Realize();
                // This has to run after the parent row is updated, because each child's Depth and
                // Dir are rebuilt from cls's new values.
                UpdateChildren(cls);//更新子栏目的深度与路径
            }
            Sucess = true;//为真时执行成功
        }
        /// <summary>
        /// 栏目删除
        /// </summary>
        private void ClassDelete()
        {
            // Unlike the form fields that Option reads with PostInt, this is read with GetInt; a
            // value of 0 or an absent value does nothing.
            int deleteid = Request.GetInt("deleteid",0);
            if (deleteid == 0)
                return;
            Delete(deleteid);
            Sucess = true;
        }
        /// <summary>
        /// 按上级栏目更新子栏目的深度与路径
        /// </summary>
        private void UpdateChildren(ArticleClassInfo pcls)
        {
            // After class 5 moves to the root, its child 9 gets Depth 2 and Dir ",5,", and then
            // 9's children get Depth 3 and ",5,9,". ToList reads every child before any update
            // runs.
            foreach (ArticleClassInfo cls in ExecArtClass.Select().Where(SqlLogic.And, SqlComparison.Equal, "ParentId", pcls.Id).ToList())
            {
                cls.Depth = pcls.Depth + 1;
                cls.Dir = ChildDir(pcls);
                ExecArtClass.Update(cls).Realize();
                UpdateChildren(cls);
            }
        }
        /// <summary>
        /// 子栏目的路径：上级栏目的路径加上级栏目的id
        /// </summary>
        private static string ChildDir(ArticleClassInfo pcls)
        {
            // A parent 1 with an empty Dir gives ",1,", and a parent 5 with Dir ",1," gives
            // ",1,5,".
            return string.IsNullOrEmpty(pcls.Dir) ? "," + pcls.Id + "," : pcls.Dir + pcls.Id + ",";
        }
        /// <summary>
        /// 删除栏目
        /// </summary>
        /// <param name="id"></param>
        private void Delete(int id)
        {
            // Children are deleted first, so the subtree is removed bottom-up and each row is
            // deleted only after all of its descendants.
            foreach (ArticleClassInfo cls in ExecArtClass.Select().Where(SqlLogic.And, SqlComparison.Equal, "ParentId", id).ToList())//查找该栏目的子栏目
            {
                Delete(cls.Id);//递归调用删除栏目
            }
            ExecArtClass.Remove().Where(SqlLogic.And, SqlComparison.Equal, "Id", id).Realize();//删除栏目
        }

        protected DataQuery<ArticleClassInfo> clspath
        {
            get
            {
                if (_clspath == null)
                {
                    // GetDir strips the outer commas, turning ",1,5," into "1,5", which Split
                    // turns into the ids 1 and 5 for the In filter. For a root or missing class
                    // this property stays null rather than holding an empty query.
                    string dirstr = GetDir();
                    if (!string.IsNullOrEmpty(dirstr))
                    {
                        _clspath = ExecArtClass.Select();
                        _clspath.In(SqlLogic.Or, "Id", dirstr.Split(','));
                        // The ancestors come back ordered by Odr, not by depth.
                        _clspath.OrderBy(SortType.ASC, "Odr");
                    }
                }
                return _clspath;
            }
        }

        protected int ClassId
        {
            get
            {
                return Request.GetInt("clsid",0);
            }
        }

        protected ArticleClassInfo artcls
        {
            get
            {
                // The lookup runs once. A missing class is replaced by a default instance that is
                // cached as well, so callers never get null and the query is not repeated.
                if (_artcls == null)
                    _artcls = ExecArtClass.Select().Where(SqlLogic.And, SqlComparison.Equal, "Id", ClassId).FirstOrDefault();
                if (_artcls == null)
                    _artcls = new ArticleClassInfo();
                return _artcls;
            }
        }

        protected string GetDir()
        {
            // A Dir shorter than 3 characters cannot hold ",id," and yields an empty string; ",7,"
            // gives "7".
            if (artcls.Dir.Length == 0)
                return string.Empty;
            else if (artcls.Dir.Length >= 3)
            {
                return artcls.Dir.Substring(1, artcls.Dir.Length - 2);
            }
            else
                return string.Empty;
        }
    }
}
