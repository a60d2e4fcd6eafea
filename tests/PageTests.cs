/*
 * Drives the back-office pages Articleclass.aspx, Article.aspx and WebLink.aspx over HTTP as
 * different members, then checks the site's database through Execution. The tests share that
 * database and the fixture, so each uses names of its own (create-, edit-, list- and so on) and
 * finds its rows by name or title. Most setup goes through the pages themselves. AddClass posts
 * the category form as member 2, and SaveArticle posts an article and reads its new id back from
 * the page.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using AppCms.Model;
using Inter.Data.SqlQuery;
using Xunit;

namespace AppCms.Tests
{
    /// <summary>
    /// The back-office pages through the running site. Web.config: member 1 is a master, member 2
    /// has every menu, member 3 the web links only.
    /// </summary>
    [Collection("site")]
    public class PageTests
    {
        private SiteFixture site;
        private Execution<ArticleClassInfo> classes = new Execution<ArticleClassInfo>();
        private Execution<ArticleInfo> articles = new Execution<ArticleInfo>();

        public PageTests(SiteFixture site)
        {
            this.site = site;
            // Queries made here then read the same App_Data that the site writes.
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.Combine(site.Root, "App_Data"));
        }

        private string Get(string page, int member)
        {
            return site.Read("/Stagetor/" + page, member, null);
        }

        private string Post(string page, int member, params string[] fields)
        {
            // fields alternate names and values, as in the calls below.
            return site.Read("/Stagetor/" + page, member, SiteFixture.Form(fields));
        }

        private ArticleClassInfo Class(string name)
        {
            // Gives null when the page saved nothing, which the delete and access tests rely on.
            return classes.Select().Where(SqlLogic.And, SqlComparison.Equal, "Name", name).FirstOrDefault();
        }

        private ArticleClassInfo AddClass(string name, int parentid)
        {
            // Posted as member 2, which holds every menu, with id 0 for a new category; the lookup
            // gives null if nothing was saved.
            Post("Articleclass.aspx", 2, "act", "true", "id", "0", "ParentId", parentid.ToString(), "Name", name, "IsShow", "true", "Url", "");
            return Class(name);
        }

        private ArticleInfo[] Articles(string title)
        {
            return articles.Select().Where(SqlLogic.And, SqlComparison.Equal, "Title", title).ToArray();
        }

        // Saves an article and answers its id, from the link that the page shows after a save.
        private string SaveArticle(int member, string id, int anid, string title)
        {
            string page = Post("Article.aspx", member, "act", "true", "Id", id, "Anid", anid.ToString(), "Title", title, "articlecontent", "<p>Text</p>");
            // When nothing was saved, no link follows the sucess element, and the group gives an
            // empty string.
            return Regex.Match(page, "id=\"sucess\">[^<]*<a href=\"\\?aid=([^\"]+)\"").Groups[1].Value;
        }

        [Fact]
        public void CreatesACategory()
        {
            ArticleClassInfo root = AddClass("新闻中心", 0), child = AddClass("create-child", root.Id), grandchild = AddClass("create-grandchild", child.Id);
            // A root is expected at depth 1 with an empty Dir, and with Enm holding the lower-case
            // initials of its name.
            Assert.Equal(new object[] { 1, "", "xwzx" }, new object[] { root.Depth, root.Dir, root.Enm });
            // Each level adds one to Depth and appends its parent to Dir, so the grandchild gets
            // depth 3 and ,root,child,.
            Assert.Equal(new object[] { 3, "," + root.Id + "," + child.Id + "," }, new object[] { grandchild.Depth, grandchild.Dir });
            // A name of only a space is expected to be refused, so no sucess element appears.
            Assert.DoesNotContain("sucess", Post("Articleclass.aspx", 2, "act", "true", "id", "0", "ParentId", "0", "Name", " "));
        }

        [Fact]
        public void EditsACategory()
        {
            ArticleClassInfo from = AddClass("edit-from", 0), to = AddClass("edit-to", AddClass("edit-top", 0).Id), moved = AddClass("edit-moved", from.Id);
            AddClass("edit-moved-child", moved.Id);
            // moved goes from under from, at depth 2, to under to, which is itself a child of
            // edit-top.
            Assert.Contains("sucess", Post("Articleclass.aspx", 2, "act", "true", "id", moved.Id.ToString(), "ParentId", to.Id.ToString(), "Name", "edit-renamed"));
            moved = Class("edit-renamed");
            // With edit-top as 10 and to as 11 (to.Dir is ,10,), moved gets depth 3 and Dir
            // ,10,11,; its child then follows to depth 4 and ,10,11,<moved>,.
            Assert.Equal(new object[] { to.Id, 3, to.Dir + to.Id + "," }, new object[] { moved.ParentId, moved.Depth, moved.Dir });
            ArticleClassInfo child = Class("edit-moved-child");
            Assert.Equal(new object[] { 4, moved.Dir + moved.Id + "," }, new object[] { child.Depth, child.Dir });
            // Moving to under its own descendant must fail and leave its depth at 2.
            Assert.DoesNotContain("sucess", Post("Articleclass.aspx", 2, "act", "true", "id", to.Id.ToString(), "ParentId", child.Id.ToString(), "Name", "edit-to"));
            Assert.Equal(2, Class("edit-to").Depth);
        }

        [Fact]
        public void DeletesACategoryWithItsChildren()
        {
            ArticleClassInfo root = AddClass("delete-root", 0);
            AddClass("delete-grandchild", AddClass("delete-child", root.Id).Id);
            AddClass("delete-other", 0);
            Get("Articleclass.aspx?deleteid=" + root.Id, 2);
            // Deleting the root is expected to take its child and grandchild too, and to leave the
            // unrelated root.
            Assert.Equal(new[] { "delete-other" }, new[] { "delete-root", "delete-child", "delete-grandchild", "delete-other" }.Where(name => Class(name) != null));
        }

        [Fact]
        public void ShowsACategoryWithItsPath()
        {
            ArticleClassInfo root = AddClass("show-root", 0), child = AddClass("show-child", root.Id);
            string page = Get("Articleclass.aspx?clsid=" + child.Id, 2);
            // The page is expected to link each ancestor by clsid and to fill the form with the
            // category's fields.
            Assert.Contains("<a href=\"?clsid=" + root.Id + "\">show-root</a>", page);
            Assert.Contains("name=\"Name\" value=\"show-child\"", page);
        }

        [Fact]
        public void SavesAnArticle()
        {
            int anid = AddClass("save-class", 0).Id;
            // The content carries a script, Review is blank, and attachment names a stored path,
            // with attnm as its display name.
            MultipartFormDataContent form = SiteFixture.Form("act", "true", "Id", "", "Anid", anid.ToString(), "Title", "save-title", "Review", "",
                "articlecontent", "<p>Body</p><script>alert(1)</script>", "IsTop", "true", "attachment", "@AttachLoad/a.txt", "attnm", "a.txt");
            ByteArrayContent icon = new ByteArrayContent(new byte[] { 137, 80, 78, 71 });
            icon.Headers.ContentType = new MediaTypeHeaderValue("image/png");
            form.Add(icon, "Icon", "icon.png");
            string page = site.Read("/Stagetor/Article.aspx", 2, form);
            ArticleInfo article = Articles("save-title").Single();
            Assert.Contains("?aid=" + article.Id, page);
            // The list row after the save is expected to show the title, the category name and the
            // marker for an article with attachments.
            Assert.Contains("<td>save-title</td><td>save-class</td><td>有附件</td>", page);
            // Mid is the poster, member 2. A blank Review is expected to be filled from the
            // content without its tags.
            Assert.Equal(new object[] { 2, anid, "Body", true }, new object[] { article.Mid, article.Anid, article.Review, article.IsTop });
            // The script is expected to be stripped from the stored content.
            Assert.Equal("<p>Body</p>", new Execution<ArticleContentInfo>().Select().Where(SqlLogic.And, SqlComparison.Equal, "Id", article.Id).Single().Content);
            // Icon is a path which, appended to the site's root, names the saved file.
            Assert.True(File.Exists(site.Root + article.Icon));
            Assert.Equal("a.txt", new Execution<ArticleAttachmentInfo>().Select().Where(SqlLogic.And, SqlComparison.Equal, "Aid", article.Id).Single().Name);
        }

        [Fact]
        public void SavesNothingWithoutCategoryTitleOrContentAndATitleAtMostTwice()
        {
            int anid = AddClass("rules-class", 0).Id;
            // Neither post is expected to save: the first has no category, and the second's
            // content is empty once the script is removed.
            Post("Article.aspx", 2, "act", "true", "Anid", "0", "Title", "rules-title", "articlecontent", "x");
            Post("Article.aspx", 2, "act", "true", "Anid", anid.ToString(), "Title", "rules-title", "articlecontent", "<script>x</script>");
            Assert.Empty(Articles("rules-title"));
            for (int i = 0; i < 3; i++)
                SaveArticle(2, "", anid, "rules-title");
            // Three saves of one title are expected to leave two rows, since a title is saved at
            // most twice.
            Assert.Equal(2, Articles("rules-title").Length);
        }

        [Fact]
        public void EditsAnArticleAndSavesAnotherMembersIdAsNew()
        {
            int anid = AddClass("edit-article-class", 0).Id;
            string id = SaveArticle(2, "", anid, "edit-title");
            string page = Get("Article.aspx?aid=" + id, 2);
            Assert.Contains("name=\"Title\" value=\"edit-title\"", page);
            // The content is shown HTML-encoded inside the textarea.
            Assert.Contains("&lt;p&gt;Text&lt;/p&gt;</textarea>", page);
            // Member 1 does not own the article, so the form is expected to be empty even though
            // member 1 is a master.
            Assert.Contains("name=\"Title\" value=\"\"", Get("Article.aspx?aid=" + id, 1));
            Assert.Equal(id, SaveArticle(2, id, anid, "edit-retitled"));
            // Saving another member's id is expected to create a new article instead of changing
            // member 2's, so edit-retitled ends with one row for each member.
            Assert.NotEqual(id, SaveArticle(1, id, anid, "edit-retitled"));
            Assert.Equal(new[] { 1, 2 }, Articles("edit-retitled").Select(a => a.Mid).OrderBy(mid => mid));
        }

        [Fact]
        public void ListsAMembersArticlesOfACategoryAPageAtATime()
        {
            ArticleClassInfo root = AddClass("list-root", 0), child = AddClass("list-child", root.Id);
            SaveArticle(2, "", root.Id, "list-first");
            string id = SaveArticle(2, "", child.Id, "list-second");
            SaveArticle(2, "", AddClass("list-other", 0).Id, "list-other");
            string page = Get("Article.aspx?clsid=" + root.Id, 2);
            Assert.Contains("文章列表：list-root", page);
            Assert.Contains("<td>list-first</td><td>list-root</td>", page);
            // The child's article is listed under the parent, with its attachment cell empty
            // because none was posted.
            Assert.Contains("<td>list-second</td><td>list-child</td><td></td>", page);
            Assert.Contains("?deleteid=" + id, page);
            Assert.DoesNotContain("list-other", page);
            // pi and ps ask for page 2 of size 1: of the rows list-first and list-second, only the
            // second is left.
            page = Get("Article.aspx?clsid=" + root.Id + "&pi=2&ps=1", 2);
            Assert.Contains("list-second", page);
            Assert.DoesNotContain("list-first", page);
        }

        [Fact]
        public void RecyclesAnArticle()
        {
            int anid = AddClass("recycle-class", 0).Id;
            string id = SaveArticle(2, "", anid, "recycle-title");
            // Member 1 is a master but not the owner, so this delete is expected to leave the
            // article untouched.
            Get("Article.aspx?deleteid=" + id, 1);
            Assert.False(Articles("recycle-title").Single().Recycled);
            Assert.DoesNotContain("recycle-title", Get("Article.aspx?deleteid=" + id, 2));
            // Deleting only marks the row Recycled: the row still exists, and the list no longer
            // shows it.
            Assert.True(Articles("recycle-title").Single().Recycled);
        }

        [Fact]
        public void SavesAWebLink()
        {
            Assert.Contains("sucess", Post("WebLink.aspx", 3, "act", "true", "id", "0", "Title", "save-link", "Url", "http://example.org/", "IsShow", "true", "Description", "<b>A</b> link"));
            // A link without a title, and one without a URL, are expected not to be saved.
            Post("WebLink.aspx", 3, "act", "true", "id", "0", "Title", "", "Url", "http://example.org/");
            Post("WebLink.aspx", 3, "act", "true", "id", "0", "Title", "save-link-nourl", "Url", "");
            // Single holds because no other test saves links as member 3.
            WebLinkInfo link = new Execution<WebLinkInfo>().Select().Where(SqlLogic.And, SqlComparison.Equal, "Mid", 3).Single();
            // Description is expected to be stored with its tags removed.
            Assert.Equal(new object[] { "save-link", "http://example.org/", true, "A link" }, new object[] { link.Title, link.Url, link.IsShow, link.Description });
        }

        [Fact]
        public void ListsAndShowsOnlyTheMembersOwnWebLinks()
        {
            Post("WebLink.aspx", 1, "act", "true", "id", "0", "Title", "list-link-mine", "Url", "http://example.org/");
            Post("WebLink.aspx", 2, "act", "true", "id", "0", "Title", "list-link-theirs", "Url", "http://example.com/");
            int id = new Execution<WebLinkInfo>().Select().Where(SqlLogic.And, SqlComparison.Equal, "Title", "list-link-mine").Single().Id;
            string page = Get("WebLink.aspx", 1);
            Assert.Contains("<td>list-link-mine</td>", page);
            Assert.Contains("?wid=" + id, page);
            Assert.DoesNotContain("list-link-theirs", page);
            Assert.Contains("name=\"Title\" value=\"list-link-mine\"", Get("WebLink.aspx?wid=" + id, 1));
            // Opening another member's link id is expected to give an empty form.
            Assert.Contains("name=\"Title\" value=\"\"", Get("WebLink.aspx?wid=" + id, 2));
        }

        [Fact]
        public void RefusesAccessBeforeAnyOperation()
        {
            int id = AddClass("access-class", 0).Id;
            foreach (string page in new[] { "Articleclass.aspx", "Article.aspx", "WebLink.aspx" })
            {
                // Member 0 is refused on every page with 403, while member 1, the master, gets
                // each page.
                Assert.Equal(HttpStatusCode.Forbidden, site.Send("/Stagetor/" + page, 0, null).StatusCode);
                Assert.Equal(HttpStatusCode.OK, site.Send("/Stagetor/" + page, 1, null).StatusCode);
            }
            // Member 3 lacks the category menu. The category still existing afterwards shows that
            // the refusal comes before the delete runs.
            Assert.Equal(HttpStatusCode.Forbidden, site.Send("/Stagetor/Articleclass.aspx?deleteid=" + id, 3, null).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, site.Send("/Stagetor/Article.aspx", 3, null).StatusCode);
            Assert.NotNull(Class("access-class"));
        }
    }
}
