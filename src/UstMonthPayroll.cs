/*
 * Runs p_QueryMonthPayroll with the given start and end times and returns a standalone copy of the
 * first table it fills, named Ust_Month_Payroll; that routine decides whether either bound is
 * inclusive.
 */
using System;
using System.Data.SqlClient;
using System.Data;

namespace DataAccess
{
    public class UstMonthPayroll
    {
        public UstMonthPayroll() { }


        public DataTable Query(DateTime startTime, DateTime endTime)
        {
            DataSet ds=new DataSet();
            SqlParameter[] parameters ={
                                       new SqlParameter("@StartTime", startTime),
                                       new SqlParameter("@EndTime", endTime)
                                   };
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, "p_QueryMonthPayroll", ds, new string[] { "Ust_Month_Payroll" }, parameters);

            return ds.Tables[0].Copy();
        }
    }
}
