/*
 * Starts the site in a separate process for tests that share the "site" collection. The
 * constructor copies src into a fresh temporary directory, deletes obj, @AttachLoad and
 * App_Data/cms.db from the copy, picks a free loopback port, and runs the serve script with PORT
 * and SITE set. It then polls an Ajax handler once a second, up to 120 times, until it answers OK.
 * Send and Read issue requests to that address with an optional member cookie, and Dispose ends
 * the process and deletes the copy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace AppCms.Tests
{
    /// <summary>
    /// The site, started as ./serve starts it, on a free loopback port, serving a copy of src/ so
    /// that its database and uploads are the tests' own.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "appcms-site-" + Guid.NewGuid().ToString("N"));
        private readonly string address;
        /// <summary>
        /// Cookies are off so each request carries only the member cookie that Send adds, and
        /// redirects are not followed so tests see the redirect response itself.
        /// </summary>
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = false });
        private readonly Process serve;

        public SiteFixture()
        {
            Run("cp", "-r", Site.Root, Root);
            Run("rm", "-rf", Path.Combine(Root, "obj"), Path.Combine(Root, "@AttachLoad"), Path.Combine(Root, "App_Data", "cms.db"));
            // Binding to port 0 lets the operating system choose an unused port, and the listener
            // is stopped at once so the server can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            address = "http://127.0.0.1:" + port;
            ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(Path.GetDirectoryName(Site.Project), "serve"));
            start.UseShellExecute = false;
            start.EnvironmentVariables["PORT"] = port.ToString();
            start.EnvironmentVariables["SITE"] = Root;
            serve = Process.Start(start);
            for (int i = 0; i < 120 && !Answers(); i++)
                Thread.Sleep(1000);
        }

        private bool Answers()
        {
            try
            {
                // A request to a server that is not listening yet fails inside SendAsync and
                // reaches here through Result as an AggregateException, which counts as not ready.
                return Send("/Ajax/ArticleClass.ashx", 0, new StringContent("")).StatusCode == HttpStatusCode.OK;
            }
            catch (AggregateException)
            {
                return false;
            }
        }

        private static void Run(string command, params string[] args)
        {
            Process.Start(command, "'" + string.Join("' '", args) + "'").WaitForExit();
        }

        /// <summary>
        /// A GET, or a POST of content; member is the id in the sign-in stand-in's cookie, 0 for none.
        /// </summary>
        public HttpResponseMessage Send(string path, int member, HttpContent content)
        {
            HttpRequestMessage request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, address + path);
            request.Content = content;
            if (member > 0)
                request.Headers.Add("Cookie", "member=" + member);
            return client.SendAsync(request).Result;
        }

        public string Read(string path, int member, HttpContent content)
        {
            HttpResponseMessage response = Send(path, member, content);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// A multipart form of name and value pairs.
        /// </summary>
        public static MultipartFormDataContent Form(params string[] fields)
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            // Fields alternate name then value, so Form("title", "x") adds one part named title
            // with the content x.
            for (int i = 0; i < fields.Length; i += 2)
                form.Add(new StringContent(fields[i + 1]), fields[i]);
            return form;
        }

        public void Dispose()
        {
            Run("kill", "-TERM", serve.Id.ToString());
            serve.WaitForExit(10000);
            Run("rm", "-rf", Root);
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
