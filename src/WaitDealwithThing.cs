/*
 * Keeps to-do items in S_WaitDealwithThing, each keyed by ThingsID. Get and Delete work on one
 * item by that key, and Query lists the items sent by one user. Add inserts a new item built from
 * an S_WaitDealwithThing model object.
 */
using Model;

using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
    public class WaitDealwithThing
    {
        public WaitDealwithThing()
        { }

        /// <summary>
        /// 获取待办事宜
        /// </summary>
        public DataTable Get(int thingsID)
        {
            string strSql = "select * from S_WaitDealwithThing where ThingsID=@ThingsID";

            DataSet dataSet = new DataSet();
            SqlParameter parameter = new SqlParameter("@ThingsID", thingsID);
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql, dataSet, null, parameter);

            // A ThingsID with no row gives an empty table rather than null.
            return dataSet.Tables[0];



        }

        /// <summary>
        /// 查询待办事宜,此信息从哪个用户 
        /// </summary>
        /// <param name="strFromUserCode">用户代码</param>
        public DataTable Query(string strFromUserCode)
        {
            // Filters on the sender, FromUserCode, not on AcceptUserCode, so it returns the items
            // a user sent rather than the ones sent to them.
            string strSql = "select * from S_WaitDealwithThing where FromUserCode=@FromUserCode";

            DataSet dataSet = new DataSet();
            SqlParameter parameter = new SqlParameter("@FromUserCode", strFromUserCode);
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql, dataSet, null, parameter);

            return dataSet.Tables[0];
        }

        /// <summary>
        /// 添加待办事宜
        /// </summary>
        public void Add(S_WaitDealwithThing myWaitThing)
        {
            // ThingsID is not in the column list, so its value comes from the table itself. The
            // caller sets every other column on the model object, including SeenMark and SendTime.
            string strSql = "insert into S_WaitDealwithThing(Title, Content, AcceptUserCode, AcceptPeople, SeenMark, FromUserCode, FromPeople, SendTime) " +
                            "values(@Title, @Content, @AcceptUserCode, @AcceptPeople, @SeenMark, @FromUserCode, @FromPeople, @SendTime)";

            SqlParameter[] parameter = { new SqlParameter("@Title", myWaitThing.Title),
                                           new SqlParameter("@Content", myWaitThing.Content), 
                                           new SqlParameter("@AcceptUserCode", myWaitThing.AcceptUserCode),
                                           new SqlParameter("@AcceptPeople", myWaitThing.AcceptPeople), 
                                           new SqlParameter("@SeenMark", myWaitThing.SeenMark),  
                                           new SqlParameter("@FromUserCode", myWaitThing.FromUserCode), 
                                           new SqlParameter("@FromPeople", myWaitThing.FromPeople),     
                                           new SqlParameter("@SendTime", myWaitThing.SendTime) 
                                       };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, strSql, parameter);
        }



        /// <summary>
        /// 删除待办事宜
        /// </summary>
        public void Delete(int thingsID)
        {
            // An unknown ThingsID deletes nothing. The affected-row count from ExecuteNonQuery is
            // ignored, so no error is raised in that case.
            string strSql = "delete S_WaitDealwithThing where ThingsID=@ThingsID";
            SqlParameter parameter = new SqlParameter("@ThingsID", thingsID);

            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, strSql, parameter);
        }
    }
}
