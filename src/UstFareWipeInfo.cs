/*
 * Reads and writes travel and field labour expense records in SQL Server. Each record has one
 * header row in Ust_FareWipeInfo and detail rows in five tables (long-distance traffic, in-city
 * traffic, other, operation and payroll), and every detail row is tied to its header by WInfoID.
 * DataAdd creates the header and returns its new identity. The detail methods then insert, update
 * or delete rows that carry that WInfoID together with an ID chosen by the caller. Every method
 * copies named columns from a DataRow or its arguments into SqlParameters and makes one SQLHelper
 * call with DataBaseConnection.ConnectionString, and nothing in the class groups those calls into
 * a transaction.
 */
using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
    /// <summary>
    /// 差旅野外劳务费基本资料类
    /// </summary>
    public class UstFareWipeInfo
    {
        /// <summary>
        /// The class keeps no fields, so one instance can serve any number of records; each method
        /// receives its keys or DataRow as arguments and makes its own SQLHelper call.
        /// </summary>
        public UstFareWipeInfo() { }


        /// <summary>
        /// 基本资料添加，返回WinfoID
        /// </summary>
        public int DataAdd(DataRow row)
        {
            // The INSERT and the SELECT run as one batch, so scope_identity() returns the identity
            // produced by this INSERT and not one from another session or a trigger, and it forms
            // the only result set. ProjectID, ProjectNumber and ProjectName are written here and
            // nowhere else in this class, because DataUpdate leaves them out.
            string cmdText = "INSERT INTO Ust_FareWipeInfo(ProjectID, ProjectNumber, ProjectName, TravelCity, SampleNumber, Leader, MainSupervise, AidanceSupervise, Visitor, StartDate, EndDate, DayNumber) " +
                             "VALUES(@ProjectID, @ProjectNumber, @ProjectName, @TravelCity, @SampleNumber, @Leader, @MainSupervise, @AidanceSupervise, @Visitor, @StartDate, @EndDate, @DayNumber) " +
                             "SELECT id = scope_identity()";

            // Each parameter reads the row's column by name, so the DataRow must hold all twelve
            // columns or the indexer throws before any SQL runs; a DBNull value is sent as SQL
            // NULL.
            SqlParameter[] parameters ={
                                       new SqlParameter("@ProjectID", row["ProjectID"]),
                                       new SqlParameter("@ProjectNumber", row["ProjectNumber"]),
                                       new SqlParameter("@ProjectName", row["ProjectName"]),
                                       new SqlParameter("@TravelCity", row["TravelCity"]),
                                       new SqlParameter("@SampleNumber", row["SampleNumber"]),
                                       new SqlParameter("@Leader", row["Leader"]),
                                       new SqlParameter("@MainSupervise", row["MainSupervise"]),
                                       new SqlParameter("@AidanceSupervise", row["AidanceSupervise"]),
                                       new SqlParameter("@Visitor", row["Visitor"]),
                                       new SqlParameter("@StartDate", row["StartDate"]),
                                       new SqlParameter("@EndDate", row["EndDate"]),
                                       new SqlParameter("@DayNumber", row["DayNumber"])
                                   };

            // FillDataset is used here instead of ExecuteNonQuery because the new identity comes
            // back as a result set that has to be read.
            DataSet ds = new DataSet();
            // No table names are passed, so the single result set gets the DataSet's default table
            // name and is read by index below.
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, ds, null, parameters);
            // scope_identity() yields a numeric(38,0) value, which arrives as a decimal, so it is
            // turned into text and parsed rather than cast to int. For example, a new row with
            // identity 57 gives "57" and then 57. A return of 0 means no table came back, and the
            // summary names the returned value WinfoID.
            if (ds.Tables.Count > 0) return int.Parse(ds.Tables[0].Rows[0][0].ToString());
            else return 0;
        }


        /// <summary>
        /// 基本资料修改
        /// </summary>
        public void DataUpdate(DataRow row,int currentWInfoID)
        {
            // Only the descriptive columns from TravelCity to DayNumber change; the project
            // columns set by DataAdd and the IsAudit flag set by UpdateAudit keep their values.
            string cmdText = "UPDATE dbo.Ust_FareWipeInfo SET TravelCity=@TravelCity, SampleNumber=@SampleNumber, Leader=@Leader, MainSupervise=@MainSupervise, AidanceSupervise=@AidanceSupervise, Visitor=@Visitor, StartDate=@StartDate, EndDate=@EndDate, DayNumber=@DayNumber WHERE WInfoID=@WInfoID";

            // The key comes from currentWInfoID and not from the row, so the row needs no WInfoID
            // column. An ID that matches nothing updates zero rows, and no error reaches the
            // caller.
            SqlParameter[] parameters ={
                                       new SqlParameter("@WInfoID", currentWInfoID),
                                       new SqlParameter("@TravelCity", row["TravelCity"]),
                                       new SqlParameter("@SampleNumber", row["SampleNumber"]),
                                       new SqlParameter("@Leader", row["Leader"]),
                                       new SqlParameter("@MainSupervise", row["MainSupervise"]),
                                       new SqlParameter("@AidanceSupervise", row["AidanceSupervise"]),
                                       new SqlParameter("@Visitor", row["Visitor"]),
                                       new SqlParameter("@StartDate", row["StartDate"]),
                                       new SqlParameter("@EndDate", row["EndDate"]),
                                       new SqlParameter("@DayNumber", row["DayNumber"])
                                   };

            // The affected-row count is discarded here, unlike in UpdateAudit.
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }



        /// <summary>
        /// 功能：删除Ust_FareWipeInfo中的基本资料
        /// </summary>
        /// <param name="winfoID">基本资料ID</param>
        public void DataDelete(int winfoID)
        {
            // Only the header row is removed. Rows in the Ust_FareWipe_* detail tables that carry
            // the same WInfoID are not removed by this statement; the DataDelete_* methods below
            // delete them one ID at a time.
            string cmdText = "DELETE Ust_FareWipeInfo WHERE WInfoID=@WInfoID";
            // A single parameter is enough because WInfoID alone identifies a header row.
            SqlParameter sqlParam = new SqlParameter("@WInfoID", winfoID);
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, sqlParam);
        }



        /// <summary>
        /// 设置审核状态[true or false]
        /// </summary>
        public bool UpdateAudit(int winfoID, bool status)
        {
            // IsAudit is written only here; DataUpdate never sets it, so editing a header does not
            // change its audit flag.
            string cmdText = "UPDATE dbo.Ust_FareWipeInfo SET IsAudit=@IsAudit WHERE WInfoID=@WInfoID";

            // status is sent as a bool, which SqlClient maps to a bit parameter.
            SqlParameter[] parameters ={
                                        new SqlParameter("@WInfoID",winfoID),
                                        new SqlParameter("@IsAudit",status)
                                       };

            // ExecuteNonQuery returns the affected-row count, so true means a header with this
            // WInfoID exists. SQL Server counts a matched row even when the flag already has that
            // value, so true does not mean the value changed.
            if (SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters) > 0) return true;
            else return false;
        }


        //-------------------------------------------------------------长途交通费-------------------------------------------------------------------------------

        /// <summary>
        /// 数据添加
        /// </summary>
        public void DataAdd_LongTraffic(DataRow row)
        {
            // ID is inserted explicitly, so the caller chooses it, and WInfoID comes from the row
            // rather than from an argument. DataUpdate_LongTraffic and DataDelete_LongTraffic
            // later match on this same ID and WInfoID pair.
            string cmdText = "INSERT INTO Ust_FareWipe_LongTraffic(ID, WInfoID, OrderID, TravelDate, Personnel, StartPoint, EndPoint, ThingPurpose, Transport, Number, UnitPrice, PayMoney, Note) " +
                             "VALUES(@ID, @WInfoID, @OrderID, @TravelDate, @Personnel, @StartPoint, @EndPoint, @ThingPurpose, @Transport, @Number, @UnitPrice, @PayMoney, @Note)";

            // PayMoney is stored as given, and nothing here derives it from Number and UnitPrice:
            // a row with Number 2 and UnitPrice 350 keeps whatever PayMoney it holds. All thirteen
            // columns must exist in the row.
            SqlParameter[] parameters ={
                                       new SqlParameter("@ID", row["ID"]),
                                       new SqlParameter("@WInfoID", row["WInfoID"]),
                                       new SqlParameter("@OrderID", row["OrderID"]),
                                       new SqlParameter("@TravelDate", row["TravelDate"]),
                                       new SqlParameter("@Personnel", row["Personnel"]),
                                       new SqlParameter("@StartPoint", row["StartPoint"]),
                                       new SqlParameter("@EndPoint", row["EndPoint"]),
                                       new SqlParameter("@ThingPurpose", row["ThingPurpose"]),
                                       new SqlParameter("@Transport", row["Transport"]),
                                       new SqlParameter("@Number", row["Number"]),
                                       new SqlParameter("@UnitPrice", row["UnitPrice"]),
                                       new SqlParameter("@PayMoney", row["PayMoney"]),
                                       new SqlParameter("@Note", row["Note"])
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }

        /// <summary>
        /// 数据修改
        /// </summary>
        public void DataUpdate_LongTraffic(DataRow row)
        {
            // ID and WInfoID appear only in the WHERE clause, so this method cannot move a line
            // item to another header or give it a new ID. Every other column is overwritten, and
            // it becomes NULL where the row holds DBNull.
            string cmdText = "UPDATE Ust_FareWipe_LongTraffic SET OrderID=@OrderID, TravelDate=@TravelDate, Personnel=@Personnel, StartPoint=@StartPoint, EndPoint=@EndPoint, ThingPurpose=@ThingPurpose, Transport=@Transport, Number=@Number, UnitPrice=@UnitPrice, PayMoney=@PayMoney, " +
                              "Note=@Note WHERE ID=@ID AND WInfoID=@WInfoID";

            // Both keys are read from the row. If either differs from the stored pair, zero rows
            // change and the caller is not told.
            SqlParameter[] parameters ={
                                       new SqlParameter("@ID", row["ID"]),
                                       new SqlParameter("@WInfoID", row["WInfoID"]),
                                       new SqlParameter("@OrderID", row["OrderID"]),
                                       new SqlParameter("@TravelDate", row["TravelDate"]),
                                       new SqlParameter("@Personnel", row["Personnel"]),
                                       new SqlParameter("@StartPoint", row["StartPoint"]),
                                       new SqlParameter("@EndPoint", row["EndPoint"]),
                                       new SqlParameter("@ThingPurpose", row["ThingPurpose"]),
                                       new SqlParameter("@Transport", row["Transport"]),
                                       new SqlParameter("@Number", row["Number"]),
                                       new SqlParameter("@UnitPrice", row["UnitPrice"]),
                                       new SqlParameter("@PayMoney", row["PayMoney"]),
                                       new SqlParameter("@Note", row["Note"])
                                   };
            // The affected-row count is dropped, as in every detail update in this class.
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }


        /// <summary>
        /// Matches on both ID and WInfoID, so an ID given with the wrong header deletes nothing,
        /// and the miss is silent because the row count is discarded.
        /// </summary>
        public void DataDelete_LongTraffic(int id, int winfoID)
        {
            // SQL Server accepts DELETE without FROM; every delete in this class uses this form.
            string cmdText = "DELETE Ust_FareWipe_LongTraffic WHERE ID=@ID AND WInfoID=@WInfoID";

            // Both values are ints passed as variables, so each SqlParameter takes its type from
            // the value.
            SqlParameter[] parameters ={
                                       new SqlParameter("@ID",id),
                                       new SqlParameter("@WInfoID",winfoID)
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }

        //-------------------------------------------------------------市内交通费-------------------------------------------------------------------------------

        /// <summary>
        /// 数据添加
        /// </summary>
        public void DataAdd_InCity(DataRow row)
        {
            // Same layout as the long-distance table minus Number and UnitPrice, so PayMoney is
            // the only amount and comes straight from the row; the row must hold all eleven
            // columns.
            string cmdText = "INSERT INTO Ust_FareWipe_InCity(ID, WInfoID, OrderID, TravelDate, Personnel, StartPoint, EndPoint, ThingPurpose, Transport, PayMoney, Note) " +
                             "VALUES(@ID, @WInfoID, @OrderID, @TravelDate, @Personnel, @StartPoint, @EndPoint, @ThingPurpose, @Transport, @PayMoney, @Note)";

            // Parameter order does not need to follow the column list, since SqlClient binds
            // text-command parameters by name.
            SqlParameter[] parameters ={
                                       new SqlParameter("@ID", row["ID"]),
                                       new SqlParameter("@WInfoID", row["WInfoID"]),
                                       new SqlParameter("@OrderID", row["OrderID"]),
                                       new SqlParameter("@TravelDate", row["TravelDate"]),
                                       new SqlParameter("@Personnel", row["Personnel"]),
                                       new SqlParameter("@StartPoint", row["StartPoint"]),
                                       new SqlParameter("@EndPoint", row["EndPoint"]),
                                       new SqlParameter("@ThingPurpose", row["ThingPurpose"]),
                                       new SqlParameter("@Transport", row["Transport"]),
                                       new SqlParameter("@PayMoney", row["PayMoney"]),
                                       new SqlParameter("@Note", row["Note"])
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }

        /// <summary>
        /// 数据修改，市内交通费
        /// </summary>
        public void DataUpdate_InCity(DataRow row)
        {
            // As in the long-distance update, the ID and WInfoID pair is read from the row and is
            // only matched, never changed.
            string cmdText = "UPDATE Ust_FareWipe_InCity SET OrderID=@OrderID, TravelDate=@TravelDate, Personnel=@Personnel, StartPoint=@StartPoint, EndPoint=@EndPoint, ThingPurpose=@ThingPurpose, Transport=@Transport, PayMoney=@PayMoney, Note=@Note WHERE ID=@ID AND WInfoID=@WInfoID";

            // A row whose key pair has no stored match leaves the table unchanged, and no error is
            // raised.
            SqlParameter[] parameters ={
                                       new SqlParameter("@ID", row["ID"]),
                                       new SqlParameter("@WInfoID", row["WInfoID"]),
                                       new SqlParameter("@OrderID", row["OrderID"]),
                                       new SqlParameter("@TravelDate", row["TravelDate"]),
                                       new SqlParameter("@Personnel", row["Personnel"]),
                                       new SqlParameter("@StartPoint", row["StartPoint"]),
                                       new SqlParameter("@EndPoint", row["EndPoint"]),
                                       new SqlParameter("@ThingPurpose", row["ThingPurpose"]),
                                       new SqlParameter("@Transport", row["Transport"]),
                                       new SqlParameter("@PayMoney", row["PayMoney"]),
                                       new SqlParameter("@Note", row["Note"])
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }


        /// <summary>
        /// Same contract as DataDelete_LongTraffic: both keys must match, and a miss deletes
        /// nothing without notice.
        /// </summary>
        public void DataDelete_InCity(int id, int winfoID)
        {
            string cmdText = "DELETE Ust_FareWipe_InCity where ID=@ID AND WInfoID=@WInfoID";

            SqlParameter[] parameters ={
                                       new SqlParameter("@ID",id),
                                       new SqlParameter("@WInfoID",winfoID)
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }


        //-------------------------------------------------------------其他-------------------------------------------------------------------------------

        /// <summary>
        /// 数据添加
        /// </summary>
        public void DataAdd_Other(DataRow row)
        {
            // These rows have no date or route columns. Subject, Number and UnitPrice describe the
            // item, and PayMoney again comes from the caller rather than being computed.
            string cmdText = "INSERT INTO Ust_FareWipe_Other(ID, WInfoID, OrderID, Personnel, Subject, Number, UnitPrice, PayMoney, Note) " +
                             "VALUES(@ID, @WInfoID, @OrderID, @Personnel, @Subject, @Number, @UnitPrice, @PayMoney, @Note)";

            // All nine columns must exist in the row; a missing one throws from the DataRow
            // indexer before the statement runs.
            SqlParameter[] parameters ={
                                       new SqlParameter("@ID", row["ID"]),
                                       new SqlParameter("@WInfoID", row["WInfoID"]),
                                       new SqlParameter("@OrderID", row["OrderID"]),
                                       new SqlParameter("@Personnel", row["Personnel"]),
                                       new SqlParameter("@Subject", row["Subject"]),
                                       new SqlParameter("@Number", row["Number"]),
                                       new SqlParameter("@UnitPrice", row["UnitPrice"]),
                                       new SqlParameter("@PayMoney", row["PayMoney"]),
                                       new SqlParameter("@Note", row["Note"])
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }


        /// <summary>
        /// 数据修改,其他
        /// </summary>
        public void DataUpdate_Other(DataRow row)
        {
            // Personnel, Subject and the amounts can all be changed, but the ID and WInfoID pair
            // only selects the row.
            string cmdText = "UPDATE Ust_FareWipe_Other SET OrderID=@OrderID, Personnel=@Personnel, Subject=@Subject, Number=@Number, UnitPrice=@UnitPrice, PayMoney=@PayMoney, Note=@Note WHERE ID=@ID AND WInfoID=@WInfoID";

            SqlParameter[] parameters ={
                                       new SqlParameter("@ID", row["ID"]),
                                       new SqlParameter("@WInfoID", row["WInfoID"]),
                                       new SqlParameter("@OrderID", row["OrderID"]),
                                       new SqlParameter("@Personnel", row["Personnel"]),
                                       new SqlParameter("@Subject", row["Subject"]),
                                       new SqlParameter("@Number", row["Number"]),
                                       new SqlParameter("@UnitPrice", row["UnitPrice"]),
                                       new SqlParameter("@PayMoney", row["PayMoney"]),
                                       new SqlParameter("@Note", row["Note"])
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }


        /// <summary>
        /// Same two-key delete as the other detail tables.
        /// </summary>
        public void DataDelete_Other(int id, int winfoID)
        {
            string cmdText = "DELETE Ust_FareWipe_Other where ID=@ID AND WInfoID=@WInfoID";

            SqlParameter[] parameters ={
                                       new SqlParameter("@ID",id),
                                       new SqlParameter("@WInfoID",winfoID)
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }




        //-------------------------------------------------------------操作费-------------------------------------------------------------------------------

        /// <summary>
        /// 数据添加
        /// </summary>
        public void DataAdd_Operation(DataRow row)
        {
            // Same shape as the Other table without Personnel.
            string cmdText = "INSERT INTO Ust_FareWipe_Operation(ID, WInfoID, OrderID, Subject, UnitPrice, Number, PayMoney, Note) " +
                             "VALUES(@ID, @WInfoID, @OrderID, @Subject, @UnitPrice, @Number, @PayMoney, @Note)";

            // UnitPrice comes before Number here, the reverse of the Other methods; this does no
            // harm because parameters bind by name.
            SqlParameter[] parameters ={
                                       new SqlParameter("@ID", row["ID"]),
                                       new SqlParameter("@WInfoID", row["WInfoID"]),
                                       new SqlParameter("@OrderID", row["OrderID"]),
                                       new SqlParameter("@Subject", row["Subject"]),
                                       new SqlParameter("@UnitPrice", row["UnitPrice"]),
                                       new SqlParameter("@Number", row["Number"]),
                                       new SqlParameter("@PayMoney", row["PayMoney"]),
                                       new SqlParameter("@Note", row["Note"])
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }

        /// <summary>
        /// 数据修改
        /// </summary>
        public void DataUpdate_Operation(DataRow row)
        {
            // Rewrites every non-key column of the matched operation row.
            string cmdText = "UPDATE Ust_FareWipe_Operation SET OrderID=@OrderID, Subject=@Subject, UnitPrice=@UnitPrice, Number=@Number, PayMoney=@PayMoney, Note=@Note WHERE ID=@ID AND WInfoID=@WInfoID";

            SqlParameter[] parameters ={
                                       new SqlParameter("@ID", row["ID"]),
                                       new SqlParameter("@WInfoID", row["WInfoID"]),
                                       new SqlParameter("@OrderID", row["OrderID"]),
                                       new SqlParameter("@Subject", row["Subject"]),
                                       new SqlParameter("@UnitPrice", row["UnitPrice"]),
                                       new SqlParameter("@Number", row["Number"]),
                                       new SqlParameter("@PayMoney", row["PayMoney"]),
                                       new SqlParameter("@Note", row["Note"])
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }


        /// <summary>
        /// Deletes one operation row only when both ID and WInfoID match.
        /// </summary>
        public void DataDelete_Operation(int id, int winfoID)
        {
            string cmdText = "DELETE Ust_FareWipe_Operation where ID=@ID AND WInfoID=@WInfoID";

            SqlParameter[] parameters ={
                                       new SqlParameter("@ID",id),
                                       new SqlParameter("@WInfoID",winfoID)
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }





        //-------------------------------------------------------------付款员工信息-------------------------------------------------------------------------------

        /// <summary>
        /// 查找付款员工信息
        /// </summary>
        public DataTable ListPayroll(int winfoID)
        {
            DataSet ds = new DataSet();

            // WInfoID is the only filter, so every payroll line under one header is returned.
            SqlParameter sqlParam = new SqlParameter("@WInfoID", winfoID);

            // Rows come back sorted by OrderID. SELECT * gives the table every column of
            // Ust_FareWipe_Payroll, including the fifteen that DataAdd_Payroll writes.
            string strSql = "SELECT * from Ust_FareWipe_Payroll WHERE WInfoID=@WInfoID ORDER BY OrderID";

            // The result table is named FareWipe_Payroll inside the local DataSet.
            SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, strSql, ds, new string[] { "FareWipe_Payroll" }, sqlParam);

            // Copy returns a table no DataSet owns, so the caller can add it to another DataSet; a
            // table still held by ds could not be added.
            return ds.Tables[0].Copy();
        }


        /// <summary>
        /// 数据添加
        /// </summary>
        public void DataAdd_Payroll(DataRow row)
        {
            // All fifteen columns are written as given: ShouldPay, DetractTax, DetractOtherMoney,
            // EncourageMoney and ConfirePay are not checked against each other or computed here.
            string cmdText = "INSERT INTO Ust_FareWipe_Payroll(ID, WInfoID, OrderID, Name, SampleNumber, UnitPrice, BlankOutNumber, RegularNumber, ShouldPay, DetractTax, DetractOtherMoney, EncourageMoney, ConfirePay, SignAccept, Note) " +
                             "VALUES(@ID, @WInfoID, @OrderID, @Name, @SampleNumber, @UnitPrice, @BlankOutNumber, @RegularNumber, @ShouldPay, @DetractTax, @DetractOtherMoney, @EncourageMoney, @ConfirePay, @SignAccept, @Note)";

            // The row must hold every one of these columns, and the names match those that
            // ListPayroll returns.
            SqlParameter[] parameters ={
                                       new SqlParameter("@ID", row["ID"]),
                                       new SqlParameter("@WInfoID", row["WInfoID"]),
                                       new SqlParameter("@OrderID", row["OrderID"]),
                                       new SqlParameter("@Name", row["Name"]),
                                       new SqlParameter("@SampleNumber", row["SampleNumber"]),
                                       new SqlParameter("@UnitPrice", row["UnitPrice"]),
                                       new SqlParameter("@BlankOutNumber", row["BlankOutNumber"]),
                                       new SqlParameter("@RegularNumber", row["RegularNumber"]),
                                       new SqlParameter("@ShouldPay", row["ShouldPay"]),
                                       new SqlParameter("@DetractTax", row["DetractTax"]),
                                       new SqlParameter("@DetractOtherMoney", row["DetractOtherMoney"]),
                                       new SqlParameter("@EncourageMoney", row["EncourageMoney"]),
                                       new SqlParameter("@ConfirePay", row["ConfirePay"]),
                                       new SqlParameter("@SignAccept", row["SignAccept"]),
                                       new SqlParameter("@Note", row["Note"])
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }


        /// <summary>
        /// 数据修改
        /// </summary>
        public void DataUpdate_Payroll(DataRow row)
        {
            // Overwrites the thirteen non-key columns for the ID and WInfoID pair. A row read
            // through ListPayroll can be edited and passed back here, because SELECT * supplies
            // the same column names.
            string cmdText = "UPDATE Ust_FareWipe_Payroll SET OrderID=@OrderID, Name=@Name, SampleNumber=@SampleNumber, UnitPrice=@UnitPrice, BlankOutNumber=@BlankOutNumber, RegularNumber=@RegularNumber, ShouldPay=@ShouldPay, DetractTax=@DetractTax, DetractOtherMoney=@DetractOtherMoney, EncourageMoney=@EncourageMoney, ConfirePay=@ConfirePay, SignAccept=@SignAccept, Note=@Note " +
                             "WHERE ID=@ID AND WInfoID=@WInfoID";

            // The key pair is read from the same row as the new values, so it must keep the stored
            // ID and WInfoID for the update to hit.
            SqlParameter[] parameters ={
                                       new SqlParameter("@ID", row["ID"]),
                                       new SqlParameter("@WInfoID", row["WInfoID"]),
                                       new SqlParameter("@OrderID", row["OrderID"]),
                                       new SqlParameter("@Name", row["Name"]),
                                       new SqlParameter("@SampleNumber", row["SampleNumber"]),
                                       new SqlParameter("@UnitPrice", row["UnitPrice"]),
                                       new SqlParameter("@BlankOutNumber", row["BlankOutNumber"]),
                                       new SqlParameter("@RegularNumber", row["RegularNumber"]),
                                       new SqlParameter("@ShouldPay", row["ShouldPay"]),
                                       new SqlParameter("@DetractTax", row["DetractTax"]),
                                       new SqlParameter("@DetractOtherMoney", row["DetractOtherMoney"]),
                                       new SqlParameter("@EncourageMoney", row["EncourageMoney"]),
                                       new SqlParameter("@ConfirePay", row["ConfirePay"]),
                                       new SqlParameter("@SignAccept", row["SignAccept"]),
                                       new SqlParameter("@Note", row["Note"])
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }


        /// <summary>
        /// Same two-key delete as the other detail tables; a mismatched pair removes nothing.
        /// </summary>
        public void DataDelete_Payroll(int id, int winfoID)
        {
            string cmdText = "DELETE Ust_FareWipe_Payroll where ID=@ID AND WInfoID=@WInfoID";

            SqlParameter[] parameters ={
                                       new SqlParameter("@ID",id),
                                       new SqlParameter("@WInfoID",winfoID)
                                   };
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, cmdText, parameters);
        }


        public void DataStat_FareWipeSumPay(int projectID)
        {
            SqlParameter sqlParam = new SqlParameter("@ProjectID", projectID);
            // This SQLHelper overload gets a routine name and no CommandType, unlike the text
            // commands above.
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, "p_StaFareWipeSumPay", sqlParam);
        }


        /// <summary>
        /// 统计差旅野外核查费——驻外
        /// </summary>
        public void StatRemoteWipeSumPay(int projectID)
        {
            // Follows the same pattern as DataStat_FareWipeSumPay but runs p_StaRemoteWipeSumPay;
            // the two are separate calls, so running one does not run the other.
            SqlParameter sqlParam = new SqlParameter("@ProjectID", projectID);
            SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, "p_StaRemoteWipeSumPay", sqlParam);
        }





    }
}
