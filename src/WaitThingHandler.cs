/*
 * Queries and deletes S_WaitThingHandler rows keyed by UserCode and ThingsID through SQLHelper.
 * Get narrows the rows to one user and thing, List returns all rows for a user, and Delete removes
 * the rows that match both keys; none of them keeps state between calls.
 */
using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
    public class WaitThingHandler
    {
        public WaitThingHandler()
        { }

        #region WaitThingHandler
        public DataTable Get(string userCode, int thingsID)
        {
            //SQL语句
            string strSQL = "select * from S_WaitThingHandler where UserCode=@UserCode and ThingsID=@ThingsID";
            //创建数据集合用来保存查询结果
            DataSet ds = new DataSet();

            // Both filters are parameters; if several rows share the pair, all of them are
            // returned, and an empty table means no match.
            SqlParameter[] parameters = new SqlParameter[] 
		    {                
                new SqlParameter("@UserCode",userCode),       
		        new SqlParameter("@ThingsID", thingsID)          
		    }; 

            //执行SQL语句获得结果集
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSQL, ds, null, parameters);

            return ds.Tables[0];
        }

       /// <summary>
		///列表
		/// </summary>
		public DataTable List(string strUserCode)
		{
			//SQL语句
			string strSQL = "select * from S_WaitThingHandler where UserCode=@UserCode";


            SqlParameter paraUserCode = new SqlParameter("@UserCode", strUserCode);

			//创建数据集合用来保存查询结果
			DataSet ds = new DataSet();
			//执行SQL语句获得结果集，添加到数据集中，表名为Table
			SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSQL, ds, null, paraUserCode);

            return ds.Tables[0];
		}
   

        /// <summary>
        ///删除
        /// </summary>
		public void Delete(int thingsID, string strUserCode)
		{
            //SQL语句
            string strSQL = "delete S_WaitThingHandler where ThingsID=@ThingsID and UserCode=@UserCode ";
           

            // The parameter order differs from the SQL text, but SqlClient binds by name. A delete
            // that matches nothing is not reported, since the affected-row count is discarded.
            SqlParameter[] parameters = new SqlParameter[] 
		    {       
		        new SqlParameter("@ThingsID", thingsID),  
                new SqlParameter("@UserCode",strUserCode)               
		    }; 

            //执行SQL语句
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, strSQL, parameters);
		}
		#endregion
    }
}
