/*
 * Reads and writes per-user rows of S_Permission. The two ListPermission overloads select a user's
 * rows, either all of them or only those for one module. SavePermission writes an edited table of
 * those rows back through a command builder tied to the same user filter.
 */
using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
    public class SPermission
    {
        public SPermission()
        { }



        /// <summary>
        /// 获得指定用户的系统权限
        /// </summary>
        public DataTable ListPermission(string userCode)
        {
            string strSql = "select * from S_Permission where UserCode=@UserCode";
            SqlParameter parameter = new SqlParameter("@UserCode", userCode);

            DataSet dataSet = new DataSet();
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql, dataSet, new string[] { "S_Permission" }, parameter);

            return dataSet.Tables[0];
        }



        /// <summary>
        /// 获得指定用户的系统权限
        /// </summary>
        /// <param name="moduleCode">模块代码</param>
        /// <param name="userCode">用户代码</param>
        /// <returns>成功返回用户权限，失败则返回空</returns>
        public DataTable ListPermission(string moduleCode, string userCode)
        {
            // Both conditions must match, so a module with no row for this user yields an empty
            // table rather than null.
            string strSql = "select * from S_Permission where UserCode=@UserCode and ModuleCode=@ModuleCode";

            SqlParameter[] parameter = { 
                                          new SqlParameter("@UserCode", userCode),
                                          new SqlParameter("@ModuleCode", moduleCode)
                                       };
            DataSet dataSet = new DataSet();
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql, dataSet, new string[] { "S_Permission" }, parameter);

            return dataSet.Tables[0];
        }



        /// <summary>
        /// 系统权限保存
        /// </summary>
        /// <param name="table">将系统权限存入表中</param>
        ///<param name="userCode">与指定用户代码绑定</param>
        public void SavePermission(DataTable table, string userCode)
        {

            string strSql = "select * from S_Permission where UserCode=@UserCode";

            // SqlCommandBuilder derives the insert, update and delete commands from this select.
            // The select must therefore return a primary key or unique column of S_Permission for
            // update and delete commands to be generated.
            SqlDataAdapter dataAdapter = new SqlDataAdapter(strSql, DataBaseConnection.ConnectionString);
            dataAdapter.SelectCommand.Parameters.Add(new SqlParameter("@UserCode", userCode));

            // The builder attaches itself to the adapter, so it must be created before the table
            // is passed to SQLHelper.UpdateDataTable.
            SqlCommandBuilder sqlCmd = new SqlCommandBuilder(dataAdapter);
            SQLHelper.UpdateDataTable(sqlCmd, table);

        }
    }
}
