/*
 * Static data access over SQL Server in which every query runs on one shared static connection.
 * Connect must therefore run before any query and Disconnect after, and calls from several threads
 * would share that connection. Each query binds its inputs as parameters, reads its result with a
 * data reader and closes the reader before returning. The lookup methods answer point questions
 * about locations, warranty serials, customers and stock. The last region builds the
 * procedure-to-table-operation lists and table policy statements that AuthorizationManager caches.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Security.com.security.arch ;


namespace Security.com.security.util
{
	/// <summary>
	/// Summary description for SqlHelper.
	/// </summary>
	public class SqlHelper
	{
		/// <summary>
		/// Read from the connectionString app setting, with a fixed fallback used when that key is
		/// absent.
		/// </summary>
		private static readonly string CONNECTION_STRING = System.Configuration.ConfigurationManager.AppSettings[ "connectionString" ] ?? "data source=YOUR_SERVER;initial catalog=ZENVATRA_POSS;user id=YOUR_USER;password=YOUR_PASSWORD;";
		private static readonly int CUSTOMER_CODE_BASE = 9999999;
		private static SqlConnection connection;

		public SqlHelper()
		{
		}

		/// <summary>
		/// Each call makes a new connection and replaces the field, so a second Connect before
		/// Disconnect leaves the earlier connection open.
		/// </summary>
		public static void Connect() {
			connection = new SqlConnection( CONNECTION_STRING );
			connection.Open();
		}

		public static void Disconnect(){
			connection.Close();
		}

		/// <summary>
		/// Returns the database server's current time via GETDATE, not the local clock.
		/// </summary>
		public static DateTime GetTime(){

			SqlCommand command;
			command = new SqlCommand("SELECT GETDATE()", connection);
			SqlDataReader reader = command.ExecuteReader();
					
			reader.Read();
			DateTime dateTime = reader.GetDateTime(0);
			reader.Close();
			return dateTime;
		}

		/********************************************************************
		*  Previously this has been handled as a employee
		*  but now it is a Showroom defined in the Location Main Table
		*
		********************************************************************/
		public static bool IsShowroom(string locId){

			SqlCommand command;
			command = new SqlCommand("\r\n\r\n" +
				"                        SELECT loc_code\r\n\r\n" +
				"                        FROM tbl_mst_location\r\n\r\n" +
				"                        WHERE loc_code = @locId\r\n\r\n" +
				"                        AND loc_type = 'S'", connection);
			// A null id is bound as an empty string rather than as DBNull.
			command.Parameters.AddWithValue("@locId", locId ?? "");
			SqlDataReader reader = command.ExecuteReader();
					
			
			bool isShowroom;
			// True when at least one location with this code has type S; the rows themselves are
			// not read.
			if (reader.HasRows){
				isShowroom = true;
			} else {
				isShowroom = false;
			}
			reader.Close();
			return isShowroom;
		}


		/*****************************************************************************
		/  Mobile Serial numbers are seperated into two types. 
		/  They are numbers going to have a REPAIR facility and for SALES.
		/
		/  Here I check wheter the Mobile is for Sale. Possesing a SL Lilteral  on front
		/ 
		*******************************************************************************/
		public static bool IsForSale(string slno, string salesmanId){

			SqlCommand command;
			// Matches the salesman id against loc_code and requires mobile_type SL.
			command = new SqlCommand("\r\n\r\n" +
				"                        SELECT mobile_slno\r\n\r\n" +
				"                        FROM tbl_gen_warranty\r\n\r\n" +
				"                        WHERE loc_code = @salesmanId\r\n\r\n" +
				"                        AND mobile_type = 'SL'\r\n\r\n" +
				"                        AND mobile_slno = @slno", connection);
			// Both arguments must be non-null, since Trim is called on them; surrounding spaces
			// are removed before matching.
			command.Parameters.AddWithValue("@salesmanId", salesmanId.Trim());
			command.Parameters.AddWithValue("@slno", slno.Trim());
			SqlDataReader reader = command.ExecuteReader();

			bool isForSale;
			if (reader.HasRows){
				isForSale = true;
			} else {
				isForSale = false;
			}
			reader.Close();
			return isForSale;
		}


		public static string GetShowroomName(string locCode){

			SqlCommand command;
			// Returns loc_name of the first matching row, or null when the code matches no
			// location of type S.
			command = new SqlCommand("\r\n" +
				"                        SELECT loc_name\r\n" +
				"                        FROM tbl_mst_location\r\n" +
				"                        WHERE loc_code = @locCode\r\n" +
				"                        AND loc_type = 'S'", connection);
			command.Parameters.AddWithValue("@locCode", locCode ?? "");
			SqlDataReader reader = command.ExecuteReader();
			
			string name = null;
			if(reader.Read()){
				name = reader.GetString(0);
			} 

			reader.Close();
			return name;
		}

		/*
		 *  Get Show room's branch country
		 */
		
		public static string GetShowroomBranch(string locCode){

			SqlCommand command;
			// Joins the location to its province to return that province's branch_code, or null
			// when the code matches no location.
			command = new SqlCommand("\r\n" +
				"                        SELECT b.branch_code\r\n" +
				"                        FROM tbl_mst_location a, tbl_mst_province b\r\n" +
				"                        WHERE a.province_code = b.province_code\r\n" +
				"                        AND a.loc_code = @locCode\r\n" +
				"\r\n", connection);
			command.Parameters.AddWithValue("@locCode", locCode ?? "");
			SqlDataReader reader = command.ExecuteReader();
			
			string name = null;
			if(reader.Read()){
				name = reader.GetString(0);
			} 

			reader.Close();
			return name;
		}

		
		
		/// <summary>
		/// Returns the first custm_name for the code, or null when no customer matches.
		/// </summary>
		public static string GetCustomerName(string csmCode){

			SqlCommand command;
			command = new SqlCommand("\r\n\r\n" +
				"                        SELECT custm_name\r\n\r\n" +
				"                        FROM tbl_mst_customer\r\n\r\n" +
				"                        WHERE custm_code = @csmCode", connection);
			command.Parameters.AddWithValue("@csmCode", csmCode ?? "");
			SqlDataReader reader = command.ExecuteReader();

			string name = null;
			if(reader.Read()){
				name = reader.GetString(0);
			} 
			
			reader.Close();
			
			return name;
		}

		/*
		 *  Get Customer name by using the customer Code. 
		 */
		public static string GetCustmerName(string customerCode){

			// Runs the same lookup as GetCustomerName, returning null on a miss.
			SqlCommand command;
			command = new SqlCommand("\r\n\r\n" +
				"                        SELECT custm_name\r\n\r\n" +
				"                        FROM tbl_mst_customer\r\n\r\n" +
				"                        WHERE custm_code = @customerCode\r\n\r\n" +
				"                        ", connection);
			command.Parameters.AddWithValue("@customerCode", customerCode ?? "");
			SqlDataReader reader = command.ExecuteReader();

			string name = null;
			if(reader.Read()){
				name = reader.GetString(0);
			} 
			
			reader.Close();
			
			return name;
		}

		/*
		 *  Check whether a customer Code is Already existing customer Code.
		 */

		public static bool IsCustomerCode(long customerCode){

			SqlCommand command;
			command = new SqlCommand("\r\n\r\n" +
				"                        SELECT custm_code\r\n\r\n" +
				"                        FROM tbl_mst_customer\r\n\r\n" +
				"                        WHERE custm_code = @customerCode\r\n\r\n" +
				"                        ", connection);
			// The number is bound as its decimal text; for example 1234567 becomes "1234567".
			command.Parameters.AddWithValue("@customerCode", customerCode.ToString());
			SqlDataReader reader = command.ExecuteReader();
			
			bool isCustomerCode;
			// True when any row matches.
			if (reader.HasRows){
				isCustomerCode = true;
			} else {
				isCustomerCode = false;
			}
			reader.Close();
			return isCustomerCode;
		}


		public static string GetStockCode( string mobileSN ){

			SqlCommand command;
			command = new SqlCommand("\r\n\r\n" +
				"                        SELECT stk_code\r\n\r\n" +
				"                        FROM tbl_gen_warranty\r\n\r\n" +
				"                        WHERE mobile_slno = @mobileSN", connection);
			command.Parameters.AddWithValue("@mobileSN", mobileSN ?? "");
			SqlDataReader reader = command.ExecuteReader();
			

			// Returns the first matching stock code with spaces trimmed, or null when the serial
			// has no warranty row. The reader is closed on both paths before returning.
			if(reader.Read()){
				string stockCode = ( string ) reader[0];
				reader.Close();
				return stockCode.Trim();
			} else {
				reader.Close();
				return null;
			}

		}



		/*
		 * Get Last Updated Time of the mst_stock
		 */

		public static DateTime GetLastStockUpdate(){

			SqlCommand command;
			// Finds the latest upd_dt among stock rows whose cat_code is 00.
			command = new SqlCommand("\r\n\r\n" +
				"                        SELECT MAX(upd_dt)\r\n\r\n" +
				"                        FROM tbl_mst_stock\r\n\r\n" +
				"                        WHERE cat_code = '00'", connection);
			SqlDataReader reader = command.ExecuteReader();
			
			// An aggregate without GROUP BY always returns exactly one row, so the result of Read
			// isn't checked.
			reader.Read();
			DateTime dateTime = reader.GetDateTime(0);

			reader.Close();

			return dateTime;
		}

		#region Cashing of operations TO Store Procedure name & Table to Operation.

		/// <summary>
		/// Builds one Table for each tbl_mst_tables row of the procedure, named by its trimmed
		/// tblName and starting with an empty access-right list.
		/// </summary>
		private static System.Collections.ArrayList getTables( string strProcName )
		{
			System.Collections.ArrayList		tables	= new System.Collections.ArrayList();

			SqlCommand command;
				command = new SqlCommand("\r\n" +
					"                        SELECT *\r\n" +
					"                        FROM tbl_mst_tables\r\n" +
					"                        WHERE SPName = @strProcName", connection);
			command.Parameters.AddWithValue("@strProcName", strProcName ?? "");

			SqlDataReader reader = command.ExecuteReader();
			
			while ( reader.Read( ) )
				tables.Add( new Table ( ( ( string ) reader[ "tblName" ] ).Trim() ) ) ;
			
			// The reader must be closed here, because loadDBStrPrcOp runs its next command on the
			// same connection, which by default allows only one open reader at a time.
			reader.Close();

			return tables;
			
		}

		//To get the Hashtable containing Store Procedure name as a key and it's list of Table 
		// and Operations for which operations carried
		public static System.Collections.ArrayList loadDBStrPrcOp ( string storeProcName )
		{
			// Attaches each tbl_mst_operation row's trimmed operation to the table whose name
			// matches, ignoring case and surrounding spaces. Example: table Orders with rows
			// ('ORDERS ', read) and ('orders', write) ends with access rights [read, write]. Rows
			// naming a table that is absent from tbl_mst_tables are dropped, and repeated
			// operation rows are added twice.
			System.Collections.ArrayList arr = getTables ( storeProcName );
			
			string			tblName	= "";
			string			tmpTbl	= "";
			
			SqlCommand command;
			command = new SqlCommand("\r\n" +
				"                        SELECT *\r\n" +
				"                        FROM tbl_mst_operation\r\n" +
				"                        WHERE SPName = @storeProcName ORDER BY tblName", connection);
			command.Parameters.AddWithValue("@storeProcName", storeProcName ?? "");
			SqlDataReader reader = command.ExecuteReader();
			
			while ( reader.Read( ) ) 
			{
				for ( int i = 0; i < arr.Count ; i++ )
				{
					// Both names are upper-cased and trimmed before they are compared.
					tmpTbl  = ( ( Table ) arr[i] ).getName().ToUpper().Trim();
					
					tblName = ( string ) reader[ "tblName" ];
					tblName = tblName.ToUpper();
					tblName = tblName.Trim();
					
					if (tblName.Equals( tmpTbl ) )
					{
						((Table)arr[i]).getAccessRight().Add( ( ( string ) reader[ "operation" ] ).Trim() );
						// Stops at the first matching table, so when a table name repeats, only
						// its first entry receives operations.
						break;
					}
				}
			}

			//Close the Reader
			reader.Close();

			return arr;

		}

		public static PolicyStatement loadDBPolicyStatemet( string tableName )
		{
			// When no row exists, the empty PolicyStatement is returned; its hashtable has no
			// keys, so getRight's lookups on it yield null.
			PolicyStatement policyStatement = new PolicyStatement();

			SqlCommand command;
			command = new SqlCommand("\r\n" +
				"                        SELECT *\r\n" +
				"                        FROM tbl_mst_policyStatement\r\n" +
				"                        WHERE tblName = @tableName", connection);
			command.Parameters.AddWithValue("@tableName", tableName ?? "");
			SqlDataReader reader = command.ExecuteReader();
			

			// Only the first row for the table is used; the three setters fill the hashtable keys
			// read, write and delete.
			if ( reader.Read() )
			{
				policyStatement.setReadPS(  ( ( string ) reader[ "readPS" ] ).Trim() );				
				policyStatement.setWritePS( ( ( string ) reader[ "writePS" ] ).Trim() );				
				policyStatement.setDeletePS( ( ( string ) reader[ "deletePS" ] ).Trim() );				
			}

			//Close the Reader
			reader.Close();

			return policyStatement;
		}

		#endregion


	}
}
