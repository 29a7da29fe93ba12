/*
 * Each test makes a throwaway working folder holding login.xml, builds a ListUC whose constructor
 * never runs, runs one fetch inside that folder and reads back the file it should have written.
 * Site registers itself for mixi.jp URLs, so WebRequest calls go to an HttpListener on a free
 * loopback port. One background thread answers the login post, the Atom feeds and the member pages
 * there. Sign-in lives only in a cookie, so a fetch passes only if it logs in first and sends that
 * cookie on later requests.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using MixRaku;
using Xunit;

namespace MixRaku.Tests
{
    /// <summary>
    /// Runs ListUC's fetches against a stand-in of the site on this machine. The stand-in signs in
    /// only the account in login.xml and hands its feeds and member pages only to a signed-in
    /// session. The constructor needs a browser engine, so it is skipped.
    /// </summary>
    public class ListUCTests
    {
        /// <summary>
        /// The '+', the '%20' and the non-ASCII text make login pass only when the form fields are
        /// URL-encoded, since the server decodes them and a bare '+' would turn into a space.
        /// </summary>
        const string User = "taro+mix@example.jp";
        const string Pass = "p+ss%20日本";
        const string BossId = "42";

        static readonly Site site = new Site();

        [Fact]
        public void TheFriendsFeedIsSavedToMyMixXml()
        {
            string feed = InFolder(uc => uc.GetMyMix(), "mymix.xml");
            Assert.Equal(Site.Feed("friends"), feed);
        }

        [Fact]
        public void TheVisitorsFeedIsSavedToMyLogXml()
        {
            string feed = InFolder(uc => uc.GetMyLog(), "mylog.xml");
            Assert.Equal(Site.Feed("tracks"), feed);
        }

        [Fact]
        public void TheCommunityMembersAreReadFromPagesOneToFive()
        {
            ArrayList list = null;
            InFolder(uc => list = uc.GetMemberList4_MyComu(), null);
            // Page p serves one link with id 100+p and name 会員p, so five entries show pages one to
            // five were each read in order; ids are expected right-aligned in ten characters.
            Assert.Equal(new[] { "       101", "       102", "       103", "       104", "       105" }, list.Cast<Member>().Select(m => m.Id));
            Assert.Equal(new[] { "会員1", "会員2", "会員3", "会員4", "会員5" }, list.Cast<Member>().Select(m => m.Name));
        }

        static string InFolder(Action<ListUC> fetch, string file)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string cwd = Directory.GetCurrentDirectory();
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "login.xml"), "<Login><User>" + User + "</User><Pass>" + Pass + "</Pass><Id>" + BossId + "</Id></Login>");
            // Creates the object without running any constructor, and SuppressFinalize keeps the
            // GC from finalizing an object whose constructor never ran.
            ListUC uc = (ListUC)FormatterServices.GetUninitializedObject(typeof(ListUC));
            GC.SuppressFinalize(uc);
            try
            {
                Directory.SetCurrentDirectory(dir);
                fetch(uc);
                return file == null ? null : File.ReadAllText(file, Encoding.UTF8);
            }
            finally
            {
                // The working directory is restored before the delete, as a folder that is the
                // current directory cannot be removed on Windows.
                Directory.SetCurrentDirectory(cwd);
                Directory.Delete(dir, true);
            }
        }

        class Site : IWebRequestCreate
        {
            readonly HttpListener listener = new HttpListener();
            readonly string local;

            public Site()
            {
                // Binding port 0 lets the OS pick a free port, which is released again so the
                // HttpListener can claim it.
                var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                local = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                listener.Prefixes.Add(local + "/");
                listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
                WebRequest.RegisterPrefix("http://mixi.jp/", this);
                WebRequest.RegisterPrefix("https://mixi.jp/", this);
            }

            public WebRequest Create(Uri uri)
            {
                // Keeps only the path and query, so both http and https mixi.jp addresses arrive
                // as plain http on the local port, with no proxy in between.
                WebRequest request = WebRequest.CreateDefault(new Uri(local + uri.PathAndQuery));
                request.Proxy = null;
                return request;
            }

            public static string Feed(string kind)
            {
                return "<feed xmlns=\"http://www.w3.org/2005/Atom\"><title>" + kind + " of " + BossId + "</title></feed>";
            }

            void Serve()
            {
                while (true)
                {
                    HttpListenerContext ctx = listener.GetContext();
                    HttpListenerRequest req = ctx.Request;
                    bool signedIn = req.Cookies["session"] != null && req.Cookies["session"].Value == "ok";
                    // The login page is the answer for the login post itself, for unsigned
                    // requests and for any unknown path.
                    string body = "<html><body><form action=\"/login.pl\"></form></body></html>";
                    Encoding enc = Encoding.UTF8;
                    if (req.Url.AbsolutePath == "/login.pl")
                    {
                        string form = new StreamReader(req.InputStream, Encoding.ASCII).ReadToEnd();
                        var fields = form.Split('&').Select(f => f.Split('=')).ToDictionary(f => f[0], f => WebUtility.UrlDecode(f[1]));
                        if (fields["email"] == User && fields["password"] == Pass)
                        {
                            ctx.Response.AppendHeader("Set-Cookie", "session=ok; path=/");
                        }
                    }
                    else if (signedIn && req.Url.AbsolutePath.StartsWith("/atom/"))
                    {
                        string[] parts = req.Url.AbsolutePath.Split('/');
                        // For /atom/friends/x/member_id=42 the split gives "", atom, friends, x,
                        // member_id=42, so a feed titled "friends of 42" is served only for the
                        // boss id.
                        if (parts[4] == "member_id=" + BossId)
                            body = Feed(parts[2]);
                    }
                    else if (signedIn && req.Url.AbsolutePath == "/edit_member.pl")
                    {
                        int page = int.Parse(req.QueryString["page"]);
                        body = "<html><body><table><tr><td>メンバー</td></tr><tr><td><a href=\"show_friend.pl?id=" + (100 + page) + "\">会員" + page + "</a></td></tr></table></body></html>";
                        // Member pages go out in EUC-JP, so the names match only if the reader
                        // decodes that encoding.
                        enc = Encoding.GetEncoding("euc-jp");
                    }
                    byte[] bytes = enc.GetBytes(body);
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            }
        }
    }
}
