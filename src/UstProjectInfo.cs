/*
 * Stores projects in Ust_ProjectInfo and their child entries in Ust_ProjectInfo_ChildType, and
 * reads the project type list from Sys_ProjectType. Reads fill a DataSet through SQLHelper and
 * return its first table. Writes take values from a caller's DataRow by column name and run
 * parameterized statements against the connection string from DataBaseConnection. AddProject
 * returns the identity value created by its insert. Child rows are keyed by ID together with
 * ProjectID. UpdateAudit sets one of three flag-and-auditor pairs on a project.
 */
using System;
using Model;

using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
    /// <summary>
    /// 项目信息类
    /// </summary>
    public class UstProjectInfo
    {
        public UstProjectInfo()
        { }



        /// <summary>
        /// 获得某个特定者的项目资料
        ///参数:项目ID
        /// </summary>
        public DataTable GetProjectInfo(int projectID)
        {
            // A projectID that matches no project gives a table with no rows, not null.
            string strSql = @"SELECT * FROM Ust_ProjectInfo WHERE ProjectID = @ProjectID";

            DataSet dataSet = new DataSet();
            SqlParameter parameter = new SqlParameter("@ProjectID", projectID);
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql, dataSet, null, parameter);

            return dataSet.Tables[0];
        }




        /// <summary>
        /// 判断项目编号是否已经存在
        /// </summary>
        public bool IsExistProjectNumber(string projectNumber, int mode, int projectID)
        {
            DataSet dataSet = new DataSet();
            string strSql = "";
            SqlParameter parameter;

            // Mode 0 searches all projects and ignores projectID.
            if (mode == 0)
            {
                strSql = "SELECT * FROM Ust_ProjectInfo WHERE ProjectNumber=@ProjectNumber";
                parameter = new SqlParameter("@ProjectNumber", projectNumber);
                SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql, dataSet, null, parameter);

                if (dataSet.Tables[0].Rows.Count > 0)
                {

                    return true;
                }
            }
            else if (mode == 1)
            {
                // Mode 1 leaves out the row whose ProjectID equals projectID, so a project keeping
                // its own number is not reported as a duplicate. For example, number "A1" held
                // only by project 7 gives false for projectID 7 and true for projectID 8.
                strSql = "SELECT * FROM Ust_ProjectInfo WHERE ProjectNumber=@ProjectNumber and ProjectID<>@ProjectID";
                SqlParameter[] param = { new SqlParameter("@ProjectNumber", projectNumber), 
                                         new SqlParameter("@ProjectID", projectID)};
                SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql, dataSet, null, param);

                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    return true;
                }
            }

            // Any mode other than 0 or 1 runs no query and reports the number as not taken.
            return false;

        }



        /// <summary>
        /// 获得项目类别
        /// </summary>
        public DataTable GetProjectType()
        {
            // Types come back ordered by their ID column.
            string strSql = "SELECT * FROM Sys_ProjectType ORDER BY ID";

            DataSet dataSet = new DataSet();
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql, dataSet, new string[] { "Sys_ProjectType" });
            // An empty result returns a new DataTable with no columns instead of the filled one,
            // so code that reads column names from the result must handle a column-less table.
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
            {
                return dataSet.Tables[0];
            }
            else
            {
                return new DataTable();
            }
        }



        /// <summary>
        /// 获得项目子类别
        /// </summary>
        public DataTable GetChildType(int id)
        {

            // Here id is a ProjectID, not a child ID; child rows come back in OrderID order.
            string strSql = "SELECT * FROM Ust_ProjectInfo_ChildType WHERE ProjectID=@ProjectID ORDER BY OrderID";

            DataSet dataSet = new DataSet();
            SqlParameter parameter = new SqlParameter("@ProjectID", id);
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql, dataSet, null, parameter);

            return dataSet.Tables[0];

        }


        #region 数据操作

        /// <summary>
        /// 增加项目
        /// </summary>
        /// <param name="row">DataRow数据源行</param>

        public int AddProject(DataRow row)
        {

            // The trailing scope_identity() select returns the identity value created by this
            // insert in this scope as a one-cell result set, which FillDataset brings back.
            // IfMoneyAccepted, EncourageDetract, PayNumber and the two payroll print columns are
            // not set here and take the table defaults. Within this class, only UpdateProject
            // writes them.
            string strSql = "INSERT INTO Ust_ProjectInfo("

                          + "ProjectNumber, ProjectNumber_Client, ProjectName, ProjectTotalMoney, "
                          + "ClientCompany, ClientLink, City, ContractTime, MainSupervise, AidanceSupervise, "
                          + "IfInvoiced, InvoiceNumber, Note"

                          + ") VALUES("

                          + "@ProjectNumber, @ProjectNumber_Client, @ProjectName, @ProjectTotalMoney, "
                          + "@ClientCompany, @ClientLink, @City, @ContractTime, @MainSupervise, @AidanceSupervise, "
                          + "@IfInvoiced, @InvoiceNumber, @Note"

                          + ") SELECT id = scope_identity()";

            // Text columns go through ToString, so a DBNull cell is stored as an empty string
            // rather than NULL. ProjectTotalMoney and IfInvoiced pass the cell object itself, so
            // DBNull there is sent as NULL. ContractTime is parsed from its string form, so an
            // empty or unparsable cell throws FormatException before any SQL runs.
            SqlParameter[] param = {
             
                                       new SqlParameter("@ProjectNumber", row["ProjectNumber"].ToString()),
                                       new SqlParameter("@ProjectNumber_Client", row["ProjectNumber_Client"].ToString()),
                                       new SqlParameter("@ProjectName", row["ProjectName"].ToString()),
                                       new SqlParameter("@ProjectTotalMoney", row["ProjectTotalMoney"]),

                                       new SqlParameter("@ClientCompany", row["ClientCompany"].ToString()),
                                       new SqlParameter("@ClientLink", row["ClientLink"].ToString()),
                                       new SqlParameter("@City", row["City"].ToString()),
                                       new SqlParameter("@ContractTime", Convert.ToDateTime(row["ContractTime"].ToString())),

                                       new SqlParameter("@MainSupervise", row["MainSupervise"].ToString()),
                                       new SqlParameter("@AidanceSupervise", row["AidanceSupervise"].ToString()),
                                       new SqlParameter("@IfInvoiced", row["IfInvoiced"]),
                                       new SqlParameter("@InvoiceNumber", row["InvoiceNumber"].ToString()),
                                      
                                       new SqlParameter("@Note", row["Note"].ToString())
                                   };
            DataSet ds = new DataSet();
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql,ds, null, param);

            // scope_identity() yields a decimal, so the cell is turned into a string and then into
            // an int; for example, 42 becomes "42" and then 42. If the set holds no table, the
            // method returns 0.
            if (ds.Tables.Count > 0)
                return int.Parse(ds.Tables[0].Rows[0][0].ToString());
            else
                return 0;
        }





        /// <summary>
        /// 更新项目
        /// </summary>
        /// <param name="row">DataRow数据源行</param>
        public bool UpdateProject(DataRow row)
        {

            // Rows are matched on ProjectID, so the row's ProjectID must already hold the key of
            // an existing project; ProjectID itself is never changed.
            string strSql = "UPDATE Ust_ProjectInfo set ProjectNumber=@ProjectNumber, ProjectNumber_Client=@ProjectNumber_Client, ProjectName=@ProjectName, ProjectTotalMoney=@ProjectTotalMoney, "
                          + "ClientCompany=@ClientCompany, ClientLink=@ClientLink, City=@City, ContractTime=@ContractTime, MainSupervise=@MainSupervise, AidanceSupervise=@AidanceSupervise, "
                          + "IfInvoiced=@IfInvoiced, InvoiceNumber=@InvoiceNumber, IfMoneyAccepted=@IfMoneyAccepted, EncourageDetract=@EncourageDetract, "
                          + "PayNumber=@PayNumber, Note=@Note, PayrollPrint_Local=@PayrollPrint_Local, PayrollPrint_Fare=@PayrollPrint_Fare "
                          + "WHERE ProjectID=@ProjectID";

            // As in AddProject, text cells are stored as empty strings when DBNull, the other
            // cells are passed as they are, and ContractTime must parse as a date.
            SqlParameter[] param = {
                                       new SqlParameter("@ProjectID", row["ProjectID"]),

                                       new SqlParameter("@ProjectNumber", row["ProjectNumber"].ToString()),
                                       new SqlParameter("@ProjectNumber_Client", row["ProjectNumber_Client"].ToString()),
                                       new SqlParameter("@ProjectName", row["ProjectName"].ToString()),
                                       new SqlParameter("@ProjectTotalMoney", row["ProjectTotalMoney"]),

                                       new SqlParameter("@ClientCompany", row["ClientCompany"].ToString()),
                                       new SqlParameter("@ClientLink", row["ClientLink"].ToString()),
                                       new SqlParameter("@City", row["City"].ToString()),
                                       new SqlParameter("@ContractTime", Convert.ToDateTime(row["ContractTime"].ToString())),

                                       new SqlParameter("@MainSupervise", row["MainSupervise"].ToString()),
                                       new SqlParameter("@AidanceSupervise", row["AidanceSupervise"].ToString()),
                                       new SqlParameter("@IfInvoiced", row["IfInvoiced"]),
                                       new SqlParameter("@InvoiceNumber", row["InvoiceNumber"].ToString()),
                                      
                                       new SqlParameter("@IfMoneyAccepted", row["IfMoneyAccepted"]),
                                       new SqlParameter("@EncourageDetract", row["EncourageDetract"]),
                                       new SqlParameter("@PayNumber", row["PayNumber"].ToString()),
                                       new SqlParameter("@Note", row["Note"].ToString()),
                                       new SqlParameter("@PayrollPrint_Local", row["PayrollPrint_Local"]),
                                       new SqlParameter("@PayrollPrint_Fare", row["PayrollPrint_Fare"])
                                   };

            int i = SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, strSql, param);
            // Returns true when at least one row changed; an unknown ProjectID gives false rather
            // than an exception.
            return i > 0;
        }






        /// <summary>
        /// 增加子项目
        /// </summary>
        /// <param name="row">DataRow数据源行</param>
        public void DataAdd_Child(DataRow row)
        {
            // The insert has no column list, so the eight values must match the column count and
            // order of Ust_ProjectInfo_ChildType. ID is supplied by the caller rather than
            // generated by this method.
            string strSql = "INSERT INTO Ust_ProjectInfo_ChildType VALUES"
                          + "(@ID, @ProjectID, @OrderID, @ProjectType, @SampleNumber, @UnitPrice, @ChildMoney, @Note)";

            // Every cell is passed as stored, with no conversion, so DBNull values reach the
            // database as NULL.
            SqlParameter[] param = {
                                       new SqlParameter("@ID", row["ID"]),
                                       new SqlParameter("@ProjectID", row["ProjectID"]),
                                       new SqlParameter("@OrderID", row["OrderID"]),

                                       new SqlParameter("@ProjectType", row["ProjectType"]),
                                       new SqlParameter("@SampleNumber", row["SampleNumber"]),
                                       new SqlParameter("@UnitPrice", row["UnitPrice"]),
                                       new SqlParameter("@ChildMoney", row["ChildMoney"]),
                                       new SqlParameter("@Note", row["Note"])
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, strSql, param);
        }




        /// <summary>
        /// 更新子项目
        /// </summary>
        /// <param name="row">DataRow数据源行</param>
        public void DataUpdate_Child(DataRow row)
        {
            // A child row is found by ID and ProjectID together, and the update changes neither
            // key.
            string strSql = "UPDATE Ust_ProjectInfo_ChildType "
                          + "SET OrderID=@OrderID, ProjectType=@ProjectType, SampleNumber=@SampleNumber, UnitPrice=@UnitPrice, ChildMoney=@ChildMoney, Note=@Note "
                          + "WHERE ID=@ID AND ProjectID=@ProjectID";

            SqlParameter[] param = {
                                       new SqlParameter("@ID", row["ID"]),
                                       new SqlParameter("@ProjectID", row["ProjectID"]),
                                       new SqlParameter("@OrderID", row["OrderID"]),

                                       new SqlParameter("@ProjectType", row["ProjectType"]),
                                       new SqlParameter("@SampleNumber", row["SampleNumber"]),
                                       new SqlParameter("@UnitPrice", row["UnitPrice"]),
                                       new SqlParameter("@ChildMoney", row["ChildMoney"]),
                                       new SqlParameter("@Note", row["Note"])
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, strSql, param);
        }




        /// <summary>
        /// 删除子项目
        /// </summary>
        public void DataDelete_Child(int id, int projectID)
        {
            // T-SQL accepts DELETE without FROM. If the ID and ProjectID pair matches no row,
            // nothing is deleted and nothing is reported.
            string strSql = "DELETE Ust_ProjectInfo_ChildType WHERE ID=@ID AND ProjectID=@ProjectID";
            SqlParameter[] param = {
                                       new SqlParameter("@ID", id),
                                       new SqlParameter("@ProjectID", projectID)
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, strSql, param);
        }




        /// <summary>
        /// 改写审核结果
        /// </summary>
        public bool UpdateAudit(int projectID, Model.EmProjectAuditType.AuditType auditType, bool isAudit, string auditor)
        {
            // A projectID of 0 is refused before any SQL is built or run.
            if (projectID == 0)
                return false;

            // {0} is replaced by the SET list of the chosen audit type. For example, 车船票 gives
            // "update Ust_ProjectInfo set FareWipe_IsAudit=@IsAudit, FareWipe_Auditor=@Auditor
            // where ProjectID=@ProjectID". Each type writes only its own flag and auditor pair and
            // leaves the other two pairs unchanged.
            string strSql = "update Ust_ProjectInfo set {0} where ProjectID=@ProjectID";

            if (auditType == EmProjectAuditType.AuditType.预算审核)
            {
                strSql = String.Format(strSql, "Budget_IsAudit=@IsAudit, Budget_Auditor=@Auditor");
            }
            else if (auditType == EmProjectAuditType.AuditType.车船票)
            {
                strSql = String.Format(strSql, "FareWipe_IsAudit=@IsAudit, FareWipe_Auditor=@Auditor");
            }
            else if (auditType == EmProjectAuditType.AuditType.伙食补助费)
            {
                strSql = String.Format(strSql, "LocalWipe_IsAudit=@IsAudit, LocalWipe_Auditor=@Auditor");
            }

            // The same three parameters serve every audit type, because each SET list uses the
            // names @IsAudit and @Auditor. isAudit is sent as a SQL bit.
            SqlParameter[] param = { 
                                       new SqlParameter("@IsAudit",isAudit),
                                       new SqlParameter("@Auditor",auditor), 
                                       new SqlParameter("@ProjectID",projectID) 
                                   };

            // Returns true only when a project row with this ProjectID was updated.
            if (SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, strSql, param) > 0)
            {
                return true;
            }

            return false;
        }
 

        #endregion
    }
}
