/*
 * Keeps one table as an XML file in the application root and offers query, insert and update on
 * the first table of the DataSet read from it. Each public operation calls Open only while tempDs
 * is null, so one instance reads the file once and then works on its in-memory copy. Insert and
 * Update write the whole DataSet back through Save. Fields and Datas are parallel arrays matched
 * by index.
 */
using System;
using System.Linq;
using System.Web;
using System.IO;
using System.Data;

namespace XML测试
{
    public class XMLdata
    {
        #region 私有变量
        private string tableName = null;
        private DataSet tempDs = null;//数据集 dataset
        private string where = null;//条件
        private string sort = null;//排序
        private string[] fields = null;
        private string[] datas = null;
        #endregion

        #region 公有属性

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }
        public DataSet TempDs
        {
            get { return tempDs; }
            set { tempDs = value; }
        }
        public string Where
        {
            get { return where; }
            set { where = value; }
        }
        public string Sort
        {
            get { return sort; }
            set { sort = value; }
        }
        public string[] Fields
        {
            set { fields = value; }
        }

        public string[] Datas
        {
            set { datas = value; }
        }
        #endregion

        #region 私有方法
        private void Open()
        {


            try
            {
                tempDs = new DataSet();
                // For TableName "test" the path is the application root followed by "test.xml".
                // FileShare.ReadWrite lets the read go ahead while another stream has the file
                // open for writing.
                string tempPath = System.Web.HttpRuntime.AppDomainAppPath + tableName + ".xml";
    FileStream fs = new FileStream(tempPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                tempDs.ReadXml(fs);
                fs.Close();
            }
            catch (Exception e)
            {
            }

        }
        private void Save()
        {
            try
            {
                string tempPath = System.Web.HttpRuntime.AppDomainAppPath + tableName + ".xml";
                // The schema is written inline so that the next ReadXml restores column types, not
                // just text values; the file is rewritten in full each time.
                tempDs.WriteXml(tempPath, XmlWriteMode.WriteSchema);

            }
            catch (Exception e)
            {
                throw;
            }
        }
        #endregion

        public XMLdata() { }
        #region 查询操作
        /// <summary>
        /// 查询操作
        /// </summary>
       
        public DataTable Result()
        {
            if (tempDs == null) Open();
            DataView obDataView = new DataView(tempDs.Tables[0]);
            // A null or empty Where leaves all rows visible.
            if (where != null) obDataView.RowFilter = where;
            obDataView.Sort = sort;
            // The rows come back as a new table, so binding or editing the result does not touch
            // tempDs.
            return GetDataTable(obDataView);
        }
        private DataTable GetDataTable(DataView obDataView)
        {//DataView 数据视图 过滤、排序 C#数据过滤主要有rowFilter这个属性实现的

            DataTable dataTable;

            if (null == obDataView)
            {
                throw new ArgumentNullException("DataView", "Invalid DataView object specified");
            }
            // Copy the DataTable structure 
            dataTable = obDataView.Table.Clone();

            int count = 0;
            string[] strColumnNames = new string[dataTable.Columns.Count];
            // Extract the column names from the cloned DataTable
            foreach (DataColumn column in dataTable.Columns)
            {
                strColumnNames[count++] = column.ColumnName;
            }
            // Loop through each DataRowView in the DataView 
            foreach (DataRowView drowview in obDataView)
            {
                // Create new DataRow objects and add to the DataTable   
                DataRow drow = dataTable.NewRow();
                try
                {
                    foreach (string strColName in strColumnNames)
                    {
                        drow[strColName] = drowview[strColName];
                    }

                }
                catch (Exception e)
                {
                }
                dataTable.Rows.Add(drow);
            }
            // Return the populated DataTable 
            return dataTable;
        }
        //数据筛选
        public DataRow[] SelectRows()
        {
            if (tempDs == null) Open();
            // Select returns the live rows of the loaded table rather than copies, and a null or
            // empty Where returns all of them.
            DataRow[] rows = tempDs.Tables[0].Select(where);
            return rows;
        }
        /// <summary>
        /// 插入操作
        /// </summary>
        public bool Insert()
        {
            if (tempDs == null) Open();
            try
            {
                DataRow dr = tempDs.Tables[0].NewRow();
                // Fields[i] names the column that receives Datas[i], and each string is converted
                // to the column's type on assignment. A missing column, an unconvertible value, or
                // Datas shorter than Fields throws, and Insert then returns false.
                for (int i = 0; i < fields.Length; i++)
                {
                    dr[fields[i]] = datas[i];
                }
                tempDs.Tables[0].Rows.Add(dr);
                Save();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// 更新操作
        /// </summary>
         public bool Update()
        {
            if (tempDs == null) Open();
            try
            {
                DataRow[] rows = tempDs.Tables[0].Select(where);
                // Every matching row gets the same values. When no row matches, nothing changes,
                // but the file is still saved and true is returned.
                for (int i = 0; i < rows.Length; i++)
                {
                    for (int j = 0; j < fields.Length; j++)
                    {
                        rows[i][fields[j]] = datas[j];
                    }
                }
                Save();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
         #endregion
    }
}
