/*
 * Reads the S_Module table through SQLHelper, using the connection string that DataBaseConnection
 * loads on first use. ListModule returns every row, and GetModuleCode looks up the ModuleCode for
 * one FileCode.
 */
using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
    public class SModule
    {
        public SModule()
        { }



        /// <summary>
        /// 获得程序模块
        /// </summary>
        public DataTable ListModule()
        {
            string strSql = "select * from S_Module";

            DataSet dataSet = new DataSet();
            // The name array labels the filled table "S_Module", and the first table in the set is
            // the one returned.
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql, dataSet, new string[] { "S_Module" });

            return dataSet.Tables[0];
        }



        /// <summary>
        /// 获得模块代码
        /// </summary>
        /// <param name="fileCode">文件代码</param>
        public string GetModuleCode(string fileCode)
        {
            string moduleCode = "";

            string strSql = "select * from S_Module where FileCode=@FileCode";

            DataSet dataSet = new DataSet();
            SqlParameter parameter = new SqlParameter("@FileCode", fileCode);

            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql, dataSet, null, parameter);

            // When several rows share a FileCode, only the first one counts; with no match, the
            // empty string set above is returned, not null.
            if (dataSet.Tables[0].Rows.Count > 0)
                moduleCode = dataSet.Tables[0].Rows[0]["ModuleCode"].ToString();

            dataSet.Dispose();

            return moduleCode;
        }
    }
}
