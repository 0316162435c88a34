/*
 * Lists Ust_Month_YGYJ rows by employee, runs the p_StaMonthYGYJ stored procedure for one month
 * report ID, and updates two editable columns of a single row. Each call passes
 * DataBaseConnection.ConnectionString to SQLHelper and keeps no state between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
	public class UstMonthYGYJ
	{
		public UstMonthYGYJ()
        { }

        #region UstMonthYGYJ
            /// <summary>
        ///获取奖金列表
        /// </summary>
		public DataTable List(string strEmployee)
		{
			//SQL语句
			string strSQL = "select * from Ust_Month_YGYJ where Employee like '%' + @Employee + '%'";
		
          
           
            // The value is bound as a parameter and the SQL wraps it in %, so a search for "Li"
            // matches any Employee containing Li, and an empty string matches every non-null
            // Employee.
            SqlParameter paraEmployee = new SqlParameter("@Employee", strEmployee);
			
			//创建数据集合用来保存查询结果
			DataSet ds = new DataSet();
			//执行SQL语句获得结果集，添加到数据集中，表名为Ust_Month_YGYJ
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSQL, ds, new string[] { "Ust_Month_YGYJ" }, paraEmployee);

            return ds.Tables[0];
		}

        /// <summary>
        ///统计
        /// </summary>
        public void Statistic(Guid monthRepID)
        {            
            //参数
            SqlParameter paraMonthRepID = new SqlParameter("@MonthRepID", monthRepID);
            //执行存储过程
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, "p_StaMonthYGYJ", paraMonthRepID);
        }

        /// <summary>
		/// 更新
		/// </summary>
		public void Update(DataRow row)
		{
			//SQL语句
            string strSQL = "UPDATE Ust_Month_YGYJ SET SuperviseFare=@SuperviseFare, Note=@Note WHERE ID=@ID";

            // Only SuperviseFare and Note are written back, matched by ID; changes to other
            // columns of the row are not saved.
            SqlParameter[] parameters = new SqlParameter[] 
		    {                              
                new SqlParameter("@ID", row["ID"]),
                new SqlParameter("@SuperviseFare", row["SuperviseFare"]),
		        new SqlParameter("@Note", row["Note"])           
		    }; 

            //执行SQL语句
			SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, strSQL, parameters);
		}
        #endregion
	}
}
