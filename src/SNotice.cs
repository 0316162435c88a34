/*
 * Keeps the system notice as one fixed S_Notice row whose ID is 1: Get reads that row, and Save
 * overwrites its content, publisher and publish time.
 */
using Model;

using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
    public class SNotice
    {
        public SNotice()
        { }

        /// <summary>
        /// 获取系统公告
        /// </summary>
        public DataTable Get()
        {
            string strSql = "select * from S_Notice where ID=1";

            DataSet dataSet = new DataSet();
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql, dataSet, null);

            // The table holds one row when the notice row exists and none otherwise, so callers
            // must check Rows.Count before reading it.
            return dataSet.Tables[0];
        }

        /// <summary>
        /// 系统公告保存
        /// </summary>
        public void Save(S_Notice clsNotice)
        {
            // Only the existing row is changed; if no row with ID 1 exists, the update matches
            // nothing, and Save neither inserts a row nor reports it.
            string strSql = "update S_Notice set Content=@Content, People=@People, PublishTime=@PublishTime where ID=1";

            SqlParameter[] parameter = { new SqlParameter("@Content", clsNotice.Context),
                                           new SqlParameter("@People", clsNotice.People), 
                                           new SqlParameter("@PublishTime", clsNotice.PublishTime)
                                      };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, strSql, parameter);
        }
    }
}
