/*
 * Shows rows of the "test" XML table in GridView1, and its two buttons add or change a row.
 * Page_Load binds the rows with id above 1, highest id first. On a postback Page_Load runs before
 * the click handler, and the handler's later bind replaces that result. Each handler uses its own
 * XMLdata.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace XML测试
{
    public partial class _Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            XMLdata xd = new XMLdata();
            xd.TableName = "test";

            xd.Where = "id>1";

            xd.Sort = "id desc";
            GridView1.DataSource = xd.Result();
            GridView1.DataBind();
        }
        protected void Button1_Click(object sender, EventArgs e)
        {
            //插入
            Random r = new Random();
            string[] arrayFields = { "id",  "userName", "userPass" };
            // Next(100, 999) yields 100 to 998, so the new id and the name suffix both have three
            // digits, e.g. 457 and "user812".
            string[] arrayDatas = { r.Next(100, 999).ToString(),  "user" + r.Next(100, 999), "test" };
            XMLdata xd2 = new XMLdata();
            xd2.TableName = "test";
            xd2.Fields = arrayFields;
            xd2.Datas = arrayDatas;
            xd2.Insert();
            GridView1.DataSource = xd2.Result();
            GridView1.DataBind();
        }
        protected void Button2_Click(object sender, EventArgs e)
        {
            
            //更新
            Random r = new Random();
            XMLdata xd2 = new XMLdata();
            xd2.TableName = "test";
            string[] arrayFields = {  "userName"};
            string[] arrayDatas = { "user" + r.Next(100, 999)  };
            xd2.TableName = "test";
            xd2.Fields = arrayFields;
            xd2.Datas = arrayDatas;
            xd2.Where = "id=2";
            xd2.Update();
            // An empty filter shows every row, so the grid includes the updated id=2 row.
            xd2.Where = "";
            GridView1.DataSource = xd2.Result();
            GridView1.DataBind();
            
        }
    }
}
