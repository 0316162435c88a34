/*
 * Reads and writes the S_HeartEveryDay table through SQLHelper with
 * DataBaseConnection.ConnectionString. List returns every row ordered by OrderID, GetHeartContent
 * looks up one HeartContent value by HeartDay, and Save writes a changed DataTable back to the
 * table.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
    public class SHeartEveryDay
    {
        public SHeartEveryDay()
        { }
        #region SHeartEveryDay
        public DataTable List()
        {
            //SQL语句
            string strSQL = "select * from S_HeartEveryDay order by OrderID";

            DataSet ds = new DataSet();
            //执行SQL语句获得结果集，添加到数据集中，表名为S_HeartEveryDay
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSQL, ds, new string[] { "S_HeartEveryDay"}, null);

            return ds.Tables[0];
        }


        public string GetHeartContent(string strHeartDay)
        {

            //SQL语句
            string strSQL = "select HeartContent from S_HeartEveryDay where HeartDay=@HeartDay";

            DataSet ds = new DataSet();


            SqlParameter paraHeartDay = new SqlParameter("@HeartDay", strHeartDay);

            //执行SQL语句获得结果集，添加到数据集中，表名为Table
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSQL, ds, null, paraHeartDay);



            // Only the first matching row is read; no match and a NULL HeartContent both give an
            // empty string, so a caller cannot tell them apart.
            if (ds.Tables[0].Rows.Count > 0)
                return Convert.IsDBNull(ds.Tables[0].Rows[0]["HeartContent"]) ? "" : ds.Tables[0].Rows[0]["HeartContent"].ToString();

            else
                return "";
        }

        public void Save(DataTable table)
        {
            //SQL获取结果集
            string strSql = "select * from S_HeartEveryDay";
            SqlDataAdapter adapter = new SqlDataAdapter(strSql, DataBaseConnection.ConnectionString);
            // The builder derives insert, update and delete commands from the adapter's select,
            // and update and delete need a primary key or unique column on the table.
            SqlCommandBuilder builder = new SqlCommandBuilder(adapter);

            SQLHelper.UpdateDataTable(builder, table);
        }
        #endregion
    }
}
