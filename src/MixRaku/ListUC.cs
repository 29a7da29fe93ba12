/*
 * Drives an embedded WinForms browser and plain HTTP requests against a web site, using
 * credentials read from login.xml. The constructor loads the home page, waits for it by pumping
 * messages and submits the login form if the page shows one. Send and View then navigate that same
 * browser. GetMyMix, GetMyLog and GetMemberList4_MyComu don't use the browser: each posts the
 * login again with its own cookie container. The first two then save an Atom feed to a file, and
 * the third scrapes member rows from HTML pages.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Net;

namespace MixRaku
{
    public class ListUC : UserControl
    {
        /// <summary>
        /// Shared by the constructor, Send and View. Each navigation waits until ReadyState is
        /// Complete before Document is read.
        /// </summary>
        private System.Windows.Forms.WebBrowser webBrowser;

        public ListUC()
        {
            this.InitializeComponent();

            webBrowser.Navigate("http://mixi.jp/home.pl");
            // DoEvents pumps messages so the browser can load on the UI thread. The loop blocks
            // the caller until the page reports Complete.
            do
            {
                Application.DoEvents();
            } while (webBrowser.ReadyState != WebBrowserReadyState.Complete);

            XmlDocument doc = new XmlDocument();

            // login.xml is read from the working directory. It must contain Login/User and
            // Login/Pass; if a node is missing, SelectSingleNode returns null and reading
            // InnerText throws.
            doc.Load("login.xml");
            string sId = doc.SelectSingleNode("Login/User").InnerText;
            string sPass = doc.SelectSingleNode("Login/Pass").InnerText;
            HtmlElement el = webBrowser.Document.GetElementById("email");
            // If the page has no element with id email, no login is attempted.
            if (el != null)
            {
                el.InnerText = sId;
                el = webBrowser.Document.GetElementById("password");
                el.InnerText = sPass;
                // The first form on the page is the one submitted.
                webBrowser.Document.Forms[0].InvokeMember("submit");
            }
        }

        private void InitializeComponent()
        {
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(231, 207);
            this.webBrowser.TabIndex = 0;
            this.Controls.Add(this.webBrowser);
            this.Name = "ListUC";
            this.Size = new System.Drawing.Size(231, 207);
            this.ResumeLayout(false);
        }

        public void Send(string sTxtID, string sTxtName, string sTxtSubject, string sTxtMsg)
        {
            // sTxtID is concatenated into the query without escaping, so it must already be
            // URL-safe, like the numeric ids scraped below.
            string sU = "http://mixi.jp/send_message.pl?id=" + sTxtID + "&mode=from_show_friend";
            webBrowser.Navigate(new Uri(sU));
            do
            {
                Application.DoEvents();
            } while (webBrowser.ReadyState != WebBrowserReadyState.Complete);

            // If the subject field is missing, nothing is filled or submitted, but the user is
            // still asked to confirm below.
            HtmlElement el = webBrowser.Document.GetElementById("subject");
            if (el != null)
            {
                el.InnerText = sTxtSubject;

                el = webBrowser.Document.GetElementById("body");
                // The body is the recipient name with a fixed suffix, a blank line, then the
                // message.
                el.InnerText = sTxtName + "様へ\n\n" + sTxtMsg;
                // Submitting the form only loads the next page. Sending completes when the element
                // with id yes is clicked further down.
                webBrowser.Document.Forms[0].InvokeMember("submit");
            }

            // Choosing No leaves the browser on the page the submit produced, and nothing is
            // logged.
            if (MessageBox.Show("送信しますか？", "選択", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // If the status text starts with a fixed prefix, the method shows a retry message
                // and returns before clicking, so nothing is logged.
                if (webBrowser.StatusText.Length != 0 && webBrowser.StatusText.StartsWith("待機中", StringComparison.Ordinal))
                {
                    MessageBox.Show("待機中です。しばらくたってから送ってください。");

                    return;
                }
                webBrowser.Document.GetElementById("yes").InvokeMember("click");
                // Only a confirmed send is logged, written as name,subject. Commas inside either
                // value are written as they are.
                SendLog.WriteLog(sTxtName + "," + sTxtSubject);
            }
        }

        public void View(string sTxtID)
        {
            // Returns once the profile page has finished loading in the browser.
            webBrowser.Navigate("http://mixi.jp/show_friend.pl?id=" + sTxtID);
            do
            {
                Application.DoEvents();
            } while (webBrowser.ReadyState != WebBrowserReadyState.Complete);
        }

        /// <summary>
        /// Fetches the friends Atom feed for the member in Login/Id and writes it to mymix.xml as
        /// UTF-8. Errors from the feed request are shown in a message box and returned from, while
        /// errors from the login post reach the caller.
        /// </summary>
        public void GetMyMix()
        {
            XmlDocument doc = new XmlDocument();

            doc.Load("login.xml");
            string sId = doc.SelectSingleNode("Login/User").InnerText;
            string sPass = doc.SelectSingleNode("Login/Pass").InnerText;
            string sBossId = doc.SelectSingleNode("Login/Id").InnerText;

            // 文字コードを指定して文字列をバイト型配列に格納
            Encoding enc = Encoding.ASCII;

            // Values are URL-encoded as UTF-8, so the body itself is plain ASCII.
            string sendString = string.Join("&", new string[] { 
				"next_url=/home.pl",
				"email=" + Uri.EscapeDataString(sId),
				"password=" + Uri.EscapeDataString(sPass)
            });

            byte[] postDate = enc.GetBytes(sendString);

            // クッキーコンテナを作っておく
            CookieContainer cookie = new CookieContainer();

            // メソッドをPOSTに、ContentTypeを変更してリクエスト先を作っておく
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://mixi.jp/login.pl");
            request.CookieContainer = cookie;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // Must equal the number of bytes written to the request stream below.
            request.ContentLength = postDate.Length;

            // 書き込みストリームを作ってデータをPOSTで送る
            using (Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(postDate, 0, postDate.Length);
            }

            // レスポンスを受けとり、終わったらレスポンスは掃除しておく
            request.GetResponse().Close();

            HttpWebRequest request1 = (HttpWebRequest)WebRequest.Create("http://mixi.jp/atom/friends/r=1/member_id=" + sBossId);
            // Sharing the container sends the cookies set by the login response with this request.
            request1.CookieContainer = cookie;

            try
            {
                WebResponse response = request1.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(stream, Encoding.GetEncoding("utf-8")))
                    {
                       string sXml = sr.ReadToEnd();
                       // false overwrites any earlier file instead of appending to it.
                       StreamWriter sw = new StreamWriter("mymix.xml",false, Encoding.GetEncoding("utf-8"));
                       sw.Write(sXml);
                       sw.Close();
                       
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }

            return;
        }

        /// <summary>
        /// Same login flow and error handling as GetMyMix, but fetches the tracks feed into
        /// mylog.xml.
        /// </summary>
        public void GetMyLog()
        {
            XmlDocument doc = new XmlDocument();

            doc.Load("login.xml");
            string sId = doc.SelectSingleNode("Login/User").InnerText;
            string sPass = doc.SelectSingleNode("Login/Pass").InnerText;
            string sBossId = doc.SelectSingleNode("Login/Id").InnerText;

            // 文字コードを指定して文字列をバイト型配列に格納
            Encoding enc = Encoding.ASCII;

            string sendString = string.Join("&", new string[] { 
				"next_url=/home.pl",
				"email=" + Uri.EscapeDataString(sId),
				"password=" + Uri.EscapeDataString(sPass)
            });

            byte[] postDate = enc.GetBytes(sendString);

            // クッキーコンテナを作っておく
            CookieContainer cookie = new CookieContainer();

            // メソッドをPOSTに、ContentTypeを変更してリクエスト先を作っておく
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://mixi.jp/login.pl");
            request.CookieContainer = cookie;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = postDate.Length;

            // 書き込みストリームを作ってデータをPOSTで送る
            using (Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(postDate, 0, postDate.Length);
            }

            // レスポンスを受けとり、終わったらレスポンスは掃除しておく
            request.GetResponse().Close();

            HttpWebRequest request1 = (HttpWebRequest)WebRequest.Create("http://mixi.jp/atom/tracks/r=2/member_id=" + sBossId);
            request1.CookieContainer = cookie;

            try
            {
                WebResponse response = request1.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(stream, Encoding.GetEncoding("utf-8")))
                    {
                        string sXml = sr.ReadToEnd();
                        StreamWriter sw = new StreamWriter("mylog.xml", false, Encoding.GetEncoding("utf-8"));
                        sw.Write(sXml);
                        sw.Close();

                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }

            return;
        }

        /// <summary>
        /// Logs in, then scrapes up to five pages of a member listing for a fixed id and returns
        /// Member objects with Id and Name. On any page or parse error it shows the message and
        /// returns the members gathered so far.
        /// </summary>
        public ArrayList GetMemberList4_MyComu()
        {
            ArrayList memberList = new ArrayList();

            XmlDocument doc = new XmlDocument();

            doc.Load("login.xml");
            string sId = doc.SelectSingleNode("Login/User").InnerText;
            string sPass = doc.SelectSingleNode("Login/Pass").InnerText;
            _ = doc.SelectSingleNode("Login/Id").InnerText;

            // 文字コードを指定して文字列をバイト型配列に格納
            Encoding enc = Encoding.ASCII;

            string sendString = string.Join("&", new string[] { 
				"next_url=/home.pl",
				"email=" + Uri.EscapeDataString(sId),
				"password=" + Uri.EscapeDataString(sPass)
            });

            byte[] postDate = enc.GetBytes(sendString);

            // クッキーコンテナを作っておく
            CookieContainer cookie = new CookieContainer();

            // メソッドをPOSTに、ContentTypeを変更してリクエスト先を作っておく
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://mixi.jp/login.pl");
            request.CookieContainer = cookie;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = postDate.Length;

            // 書き込みストリームを作ってデータをPOSTで送る
            using (Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(postDate, 0, postDate.Length);
            }

            // レスポンスを受けとり、終わったらレスポンスは掃除しておく
            request.GetResponse().Close();

            // iPage is raised before the check, so pages 1 to 5 are fetched and the sixth pass
            // breaks. Otherwise the loop ends only through the catch.
            bool bRead = true;
            int iPage = 0;
            while (bRead)
            {
                iPage++;
                if (iPage.Equals(6))
                {
                    break;
                }

                HttpWebRequest request1 = (HttpWebRequest)WebRequest.Create("http://mixi.jp/edit_member.pl?page=" + iPage + "&id=1939209");
                request1.CookieContainer = cookie;
                try
                {
                    WebResponse response = request1.GetResponse();
                    using (Stream stream = response.GetResponseStream())
                    {
                        // These HTML pages are decoded as EUC-JP, unlike the UTF-8 Atom feeds.
                        using (StreamReader sr = new StreamReader(stream, Encoding.GetEncoding("euc-jp")))
                        {
                            string txtHtml = sr.ReadToEnd();
                            // The HTML is parsed by writing it into an MSHTML document, and then
                            // each TR element is examined.
                            MSHTML.HTMLDocument doc1 = new MSHTML.HTMLDocumentClass();
                            MSHTML.IHTMLDocument2 doc2 = (MSHTML.IHTMLDocument2)doc1;
                            doc2.write(new object[] { txtHtml });
                            MSHTML.IHTMLElementCollection eles = ((MSHTML.DispHTMLDocument)doc1).all.tags("TR") as MSHTML.IHTMLElementCollection;

                            foreach (MSHTML.IHTMLElement ele in eles)
                            {
                                // The added CRLF gives the id scan a non-digit to stop on when a
                                // row ends right after the digits.
                                string s = ele.innerHTML + "\r\n";
                                int iId = s.IndexOf("show_friend.pl?id=");
                                if (iId != -1)
                                {
                                    Member member = new Member();

                                    bool bRead2 = true;
                                    string sId1 = string.Empty;
                                    while (bRead2)
                                    {
                                        // The marker is 18 characters long, so iId+18 is the first
                                        // character after it. iId moves forward one step per
                                        // digit; with a marker at 5 and id 123, iId ends at 8.
                                        char cRead = s[iId + 18];
                                        if (char.IsNumber(cRead))
                                        {
                                            sId1 += cRead;
                                            iId++;
                                        }
                                        else
                                        {
                                            bRead2 = false;
                                        }
                                    }

                                    // int.Parse throws on an empty or overlong digit run, which
                                    // ends the scrape through the catch. The id is right-aligned
                                    // to width 10, so 123 becomes seven spaces followed by 123.
                                    member.Id = string.Format("{0,10}", int.Parse(sId1));

                                    bool bRead3 = true;
                                    string sName = string.Empty;
                                    while (bRead3)
                                    {
                                        // iId has already moved by the digit count, so iId+20
                                        // skips the marker and two characters after the id. In the
                                        // example above the name starts at 28, and characters are
                                        // copied up to the next '<'.
                                        char cRead = s[iId + 20];
                                        if (!cRead.Equals('<'))
                                        {
                                            sName += cRead;
                                            iId++;
                                        }
                                        else
                                        {
                                            bRead3 = false;
                                        }
                                    }

                                    member.Name = sName;

                                    // No duplicate check is made. Every TR whose inner HTML
                                    // contains the marker adds a member, including an outer row
                                    // that wraps a nested matching one.
                                    memberList.Add(member);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return memberList;
                }
            }

            return memberList;
        }
    }
}
