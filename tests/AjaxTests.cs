/*
 * Exercises the site's Ajax handlers over HTTP through the shared fixture: uploading an
 * attachment, listing the categories under a parent, and listing the attachments of an article.
 * Rows that a handler must read are appended with Execution. The handler's reply is then compared
 * with what those rows should give. The upload test checks the saved file on disk and fetches it
 * back through the site.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using AppCms.Model;
using Inter.Data.SqlQuery;
using Xunit;

namespace AppCms.Tests
{
    [Collection("site")]
    public class AjaxTests
    {
        private SiteFixture site;

        // Rows that a handler reads are put in the site's database directly.
        public AjaxTests(SiteFixture site)
        {
            this.site = site;
            // DataDirectory is one setting for the whole AppDomain, so each test class sets it in
            // its constructor; here it points at the site's own App_Data rather than a temporary
            // copy.
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.Combine(site.Root, "App_Data"));
        }

        private string Upload(string text)
        {
            // Each call is a separate upload of a file named note.txt under the field attachment,
            // so two equal texts still give two files.
            MultipartFormDataContent form = new MultipartFormDataContent();
            form.Add(new StringContent(text), "attachment", "note.txt");
            return site.Read("/Ajax/ArticleAttachmentUpLoad.ashx", 0, form);
        }

        private static string[] Names(string json)
        {
            // Keeps the name of each object in the order the handler wrote them, because the tests
            // compare that order.
            return new JavaScriptSerializer().Deserialize<List<Dictionary<string, object>>>(json).Select(row => (string)row["name"]).ToArray();
        }

        [Fact]
        public void UploadsAnAttachment()
        {
            string first = Upload("hello"), second = Upload("hello");
            // The reply is the saved path and the size in bytes, joined by a comma: a folder named
            // with today's date under @AttachLoad, a name of word characters and the .txt
            // extension, then 5 for the five bytes of hello.
            Assert.Matches(new Regex(@"^@AttachLoad/" + DateTime.Now.ToString("yyyyMMdd") + @"/\w+\.txt,5$"), first);
            // Posting equal content twice must still give two different names.
            Assert.NotEqual(first, second);
            string path = first.Split(',')[0];
            // The path is relative to the site's root: the file is on disk there, and the site
            // serves it back at the same path.
            Assert.Equal("hello", File.ReadAllText(Path.Combine(site.Root, path)));
            Assert.Equal("hello", site.Read("/" + path, 0, null));
            // A post without the attachment field is expected to answer an empty JSON object.
            Assert.Equal("{}", site.Read("/Ajax/ArticleAttachmentUpLoad.ashx", 0, SiteFixture.Form("other", "x")));
        }

        [Fact]
        public void ListsTheCategoriesOfAParent()
        {
            Execution<ArticleClassInfo> classes = new Execution<ArticleClassInfo>();
            foreach (string name in new[] { "second", "link", "first" })
            {
                ArticleClassInfo cls = new ArticleClassInfo();
                cls.Name = name;
                cls.ParentId = 9000;
                // Odr is the name's length, so second, link and first get 6, 4 and 5; 9000 is used
                // only as the parent of these rows.
                cls.Odr = name.Length;
                cls.Url = name == "link" ? "http://example.org/" : "";
                classes.Append(cls).Realize();
            }
            // Sorted by Odr, the expected order is link (4), first (5), second (6); with inside
            // set, the link, the only one with a Url, is expected to be left out.
            Assert.Equal(new[] { "link", "first", "second" }, Names(site.Read("/Ajax/ArticleClass.ashx", 0, SiteFixture.Form("pid", "9000"))));
            Assert.Equal(new[] { "first", "second" }, Names(site.Read("/Ajax/ArticleClass.ashx", 0, SiteFixture.Form("pid", "9000", "inside", "true"))));
        }

        [Fact]
        public void ListsTheAttachmentsOfAnArticle()
        {
            Guid aid = Guid.NewGuid();
            foreach (string name in new[] { "a.txt", "b.txt" })
            {
                ArticleAttachmentInfo attachment = new ArticleAttachmentInfo();
                attachment.Aid = aid;
                attachment.Name = name;
                attachment.Path = "@AttachLoad/" + name;
                new Execution<ArticleAttachmentInfo>().Append(attachment).Realize();
            }
            // Name and path of each attachment of that aid are expected in the order appended; an
            // aid with no rows is expected to give an empty array.
            Assert.Equal("[{\"name\":\"a.txt\",\"path\":\"@AttachLoad/a.txt\"},{\"name\":\"b.txt\",\"path\":\"@AttachLoad/b.txt\"}]", site.Read("/Ajax/ArticleGetAttachment.ashx?aid=" + aid, 0, null));
            Assert.Equal("[]", site.Read("/Ajax/ArticleGetAttachment.ashx?aid=" + Guid.NewGuid(), 0, null));
        }
    }
}
