/*
 * Returns every S_ModuleOperation row, unfiltered, as the first table of a new DataSet filled by
 * SQLHelper.
 */
using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
	public class SModuleOperation
	{
		public SModuleOperation()
        { }

        #region SModuleOperation
        public DataTable ListOperation()
        {
            //SQL语句
            string strSQL = "select * from S_ModuleOperation";

            DataSet ds = new DataSet();
            //执行SQL语句获得结果集，添加到数据集中，表名为S_ModuleOperation
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSQL, ds, new string[] { "S_ModuleOperation" });

            return ds.Tables[0];
        }
        #endregion
	}
}
