/*
 * Tests the paged lists of categories and articles directly, without the site, each against a
 * database of its own. The assembly attribute turns off parallel runs for every test. This is
 * needed because DataDirectory is one AppDomain-wide setting, and a test running alongside could
 * redirect another's queries. xUnit builds a new instance for each test, so the constructor makes
 * a fresh database from the script before the helpers add rows with Execution and a list is read.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using AppCms.DataPage;
using AppCms.Model;
using Inter.Data.Config;
using Inter.Data.SqlQuery;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppCms.Tests
{
    public class DataPageTests
    {
        private Execution<ArticleClassInfo> classes = new Execution<ArticleClassInfo>();
        private Execution<ArticleInfo> articles = new Execution<ArticleInfo>();

        // Each test gets a database of its own, made from src/App_Data/cms.sql.
        public DataPageTests()
        {
            // A folder named with a new Guid, so no test meets another's files.
            string dir = Path.Combine(Path.GetTempPath(), "appcms-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            using (DbConnection conn = DataConfig.Open())
            using (DbCommand cmd = conn.CreateCommand())
            {
                // The script from the site's App_Data runs as one command before any row is added.
                cmd.CommandText = File.ReadAllText(Path.Combine(Site.Root, "App_Data", "cms.sql"));
                cmd.ExecuteNonQuery();
            }
        }

        private int AddClass(string name, int parentid, int odr, string url, bool isshow)
        {
            ArticleClassInfo cls = new ArticleClassInfo();
            cls.Name = name;
            cls.ParentId = parentid;
            // Dir holds the ancestors between commas: a child of category 5 gets ,5, and a root
            // gets an empty Dir. Only the parent is written, which matches the two levels these
            // tests build.
            cls.Dir = parentid == 0 ? "" : "," + parentid + ",";
            cls.Odr = odr;
            cls.Url = url;
            cls.IsShow = isshow;
            // Id stays 0, so Append leaves it out and the table numbers the row. The new Id is
            // then read back by the name, which is unique within each test.
            classes.Append(cls).Realize();
            return classes.Select().Where(SqlLogic.And, SqlComparison.Equal, "Name", name).First().Id;
        }

        private void AddArticle(string title, int mid, int anid, bool recycled)
        {
            ArticleInfo article = new ArticleInfo();
            // An article's Id is a Guid set here; Append leaves out only an int Id of 0, so this
            // one is written.
            article.Id = Guid.NewGuid();
            article.Title = title;
            article.Mid = mid;
            article.Anid = anid;
            article.Recycled = recycled;
            articles.Append(article).Realize();
        }

        private static string Names(ArticleClassPageData data)
        {
            return string.Join(",", data.list.Select(c => c.Name));
        }

        [Fact]
        public void ListsAParentsCategoriesInOrder()
        {
            int root = AddClass("root", 0, 0, "", true);
            AddClass("b", root, 2, "", true);
            AddClass("a", root, 1, "", true);
            AddClass("link", root, 3, "http://example.org/", true);
            AddClass("hidden", root, 4, "", false);
            // The children are expected in Odr order, a (1), b (2), link (3), hidden (4), even
            // though they were added in another order.
            Assert.Equal("a,b,link,hidden", Names(new ArticleClassPageData(root, 1, 0, 0)));
            // A fifth argument of true is expected to drop the link, the only child with a Url.
            Assert.Equal("a,b,hidden", Names(new ArticleClassPageData(root, 1, 0, 0, true)));
            // The sixth argument is expected to keep only hidden children when false and only
            // shown ones when true.
            Assert.Equal("hidden", Names(new ArticleClassPageData(root, 1, 0, 0, false, false)));
            Assert.Equal("a,b,link", Names(new ArticleClassPageData(root, 1, 0, 0, false, true)));
        }

        [Fact]
        public void ListsAMembersLiveArticles()
        {
            int news = AddClass("news", 0, 0, "", true);
            int local = AddClass("local", news, 0, "", true);
            int other = AddClass("other", 0, 0, "", true);
            AddArticle("in news", 7, news, false);
            AddArticle("in local", 7, local, false);
            AddArticle("in other", 7, other, false);
            AddArticle("recycled", 7, news, true);
            AddArticle("not mine", 8, news, false);
            // Only member 7's articles that are not recycled are expected, so recycled and not
            // mine never appear.
            Assert.Equal(new[] { "in news", "in local", "in other" }, new ArticlePageData(7, 1, 0, 0).list.Select(a => a.Title));
            // Filtering by news is expected to take in local too, whose Dir ,news, marks it a
            // descendant, but not other.
            Assert.Equal(new[] { "in news", "in local" }, new ArticlePageData(7, news, 1, 0, 0).list.Select(a => a.Title));
            // Page 2 of size 2: of the three rows in news, in local and in other, Skip(2) leaves
            // in other, and Take(2) keeps it.
            Assert.Equal(new[] { "in other" }, new ArticlePageData(7, 2, 2, 0).list.Select(a => a.Title));
        }
    }
}
