/*
 * Starts the site with its start script on port 18080, then drives Default.aspx over HTTP as a
 * browser would. Each postback reuses the previous page's hidden ASP.NET state fields, so the test
 * must press the buttons in order, one page feeding the next. After each press, test.xml is reread
 * from disk and its rows are compared with the returned HTML table. The shipped file is saved
 * first and written back at the end, because the site changes it.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace XML测试.Tests
{
    // Starts the site with the README's start command and uses Default.aspx over HTTP.
    public class PageTests
    {
        public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        public static readonly string TestXml = Path.Combine(Root, "src", "XML__", "test.xml");
        private const string Url = "http://127.0.0.1:18080/";

        /// <summary>
        /// Walks up one parent directory at a time until it finds a folder holding a file named
        /// start; trimming the slash makes GetDirectoryName move up a level.
        /// </summary>
        private static string FindRoot(string dir)
        {
            while (!File.Exists(Path.Combine(dir, "start"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        private static string[] Rows()
        {
            DataSet ds = new DataSet();
            ds.ReadXml(TestXml);
            // Each row becomes its cell values joined by a pipe, for example 2|admin|x.
            return ds.Tables[0].Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();
        }

        private static string Field(string page, string name)
        {
            // Reads the value attribute of the hidden input with this id from the HTML.
            return Regex.Match(page, "id=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value;
        }

        /// <summary>
        /// Posting the button's name with its text is how WebForms knows which button was clicked;
        /// the view state and event validation fields must come from the page just received, or the
        /// postback is rejected.
        /// </summary>
        private static string Press(WebClient web, string page, string button, string text)
        {
            NameValueCollection form = new NameValueCollection();
            form["__VIEWSTATE"] = Field(page, "__VIEWSTATE");
            form["__EVENTVALIDATION"] = Field(page, "__EVENTVALIDATION");
            form[button] = text;
            return Encoding.UTF8.GetString(web.UploadValues(Url + "Default.aspx", form));
        }

        private static string Open(WebClient web)
        {
            // Retries once a second while the site is still starting, and rethrows the last
            // WebException after two minutes.
            for (DateTime end = DateTime.Now.AddMinutes(2); ; Thread.Sleep(1000))
            {
                try { return web.DownloadString(Url); }
                catch (WebException) { if (DateTime.Now > end) throw; }
            }
        }

        [Fact]
        public void PageListsInsertsAndUpdatesTheTable()
        {
            byte[] shipped = File.ReadAllBytes(TestXml);
            ProcessStartInfo start = new ProcessStartInfo("bash", "start") { WorkingDirectory = Root, UseShellExecute = false };
            start.EnvironmentVariables["PORT"] = "18080";
            Process site = Process.Start(start);
            try
            {
                WebClient web = new WebClient { Encoding = Encoding.UTF8 };
                string page = Open(web);
                // The first page lists rows with id above 1 in descending order, so 3 comes before
                // 2 and 1 is absent.
                Assert.True(page.IndexOf("<td>3</td>") < page.IndexOf("<td>2</td>"));
                Assert.DoesNotContain("<td>1</td>", page);

                page = Press(web, page, "Button1", "插入");
                string[] rows = Rows();
                Assert.Equal(4, rows.Length);
                // The inserted fourth row must appear on the returned page as consecutive table
                // cells.
                Assert.Contains("<td>" + rows[3].Replace("|", "</td><td>") + "</td>", page);

                page = Press(web, page, "Button2", "更新");
                string[] after = Rows();
                // Rows that differ from the pre-update snapshot; the update must change exactly
                // one row.
                string[] changed = after.Where(r => !rows.Contains(r)).ToArray();
                Assert.Equal(4, after.Length);
                Assert.Single(changed);
                Assert.Matches(@"^2\|user\d+\|123456$", changed[0]);
                Assert.Contains("<td>" + changed[0].Replace("|", "</td><td>") + "</td>", page);
            }
            finally
            {
                // Sends SIGTERM to the bash process and waits for it, then restores the shipped
                // file whether or not the asserts passed.
                Process.Start("kill", "-TERM " + site.Id).WaitForExit();
                site.WaitForExit();
                File.WriteAllBytes(TestXml, shipped);
            }
        }
    }
}
