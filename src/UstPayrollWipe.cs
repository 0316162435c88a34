/*
 * Reads every Ust_PayrollWipe row whose ProjectID matches, ordered by OrderID, and returns it as a
 * table copied out of a local DataSet, so no DataSet owns the returned table.
 */
using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
    public class UstPayrollWipe
    {
        public UstPayrollWipe() { }


        /// <summary>
        /// 查询投入人员核查费
        /// </summary>
        public DataTable ListByProjectID(int projectID)
        {
            DataSet ds = new DataSet();

            SqlParameter sqlParam = new SqlParameter("@ProjectID", projectID);

            string strSql = "SELECT * from Ust_PayrollWipe WHERE ProjectID=@ProjectID ORDER BY OrderID";

            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql, ds, new string[] { "PayrollWipe" }, sqlParam);

            return ds.Tables[0].Copy();
        }
    }
}
