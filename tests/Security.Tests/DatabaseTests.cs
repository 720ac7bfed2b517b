/*
 * Checks AuthorizationManager and SqlHelper against a live SQL Server database reached through the
 * "connectionString" app setting. Each test first writes its own rows with insert or procedure,
 * then calls the code under test and asserts on what it returns. The authorization tests register
 * a procedure's tables, operations and policy statements, and expect getRight to deny the
 * procedure if any one of its tables fails. They also expect the limits to be read back as quoted
 * SQL lists. The lookup tests call SqlHelper.Connect before their queries and Disconnect after
 * them.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;

using Xunit;

using Security.com.security.arch;
using Security.com.security.util;

namespace Security.Tests
{
	/// <summary>
	/// Runs through the SQL Server stand-in that test.sh starts; each test inserts its own rows.
	/// </summary>
	public class DatabaseTests
	{
		private static void insert( string sql , params object[] values )
		{
			using ( SqlConnection connection = new SqlConnection( ConfigurationManager.AppSettings[ "connectionString" ] ) )
			{
				SqlCommand	command	= new SqlCommand( sql , connection );
				for ( int i = 0 ; i < values.Length ; i++ )
					command.Parameters.AddWithValue( "@p" + i , values[i] );
				connection.Open();
				Assert.Equal( 1 , command.ExecuteNonQuery() );
			}
		}

		/// <summary>
		/// Registers one table of a procedure and the operation checked on it; calling it again
		/// with the same name gives that procedure another table. deletePS is always stored empty,
		/// so a delete operation applies to nobody.
		/// </summary>
		private static void procedure( string name , string table , string operation , string readPS , string writePS )
		{
			insert( "INSERT INTO tbl_mst_tables ( SPName , tblName ) VALUES ( @p0 , @p1 )" , name , table );
			insert( "INSERT INTO tbl_mst_operation ( SPName , tblName , operation ) VALUES ( @p0 , @p1 , @p2 )" , name , table , operation );
			// A null readPS writes no policy row at all, which is how a table without a policy is
			// set up.
			if ( readPS != null )
				insert( "INSERT INTO tbl_mst_policyStatement ( tblName , readPS , writePS , deletePS ) VALUES ( @p0 , @p1 , @p2 , '' )" , table , readPS , writePS );
		}

		[Fact]
		public void GetRightAllowsANamedRoleWithItsLimitsAndDeniesOthers()
		{
			// spr_Move_Stock spans two tables: a read on one, checked against its readPS, and a
			// write on the other, checked against its writePS.
			procedure( "spr_Move_Stock" , "tbl_stock_a" , "read" , "[manager] category=01,02 location=L01" , "[admin]" );
			procedure( "spr_Move_Stock" , "tbl_stock_b" , "write" , "[manager]" , "[manager] category=02 date=2026-12-01" );
			procedure( "spr_No_Policy" , "tbl_unguarded" , "read" , null , null );
			procedure( "spr_Read_Delete" , "tbl_read_a" , "read" , "[manager]" , "" );
			procedure( "spr_Read_Delete" , "tbl_delete_b" , "delete" , "[manager]" , "[manager]" );
			AuthorizationManager	manager	= new AuthorizationManager();

			Assert.True( manager.getRight( "jane" , "manager" , "spr_Move_Stock" ) );
			// The category limits from both tables are merged into one quoted list: 01,02 from the
			// read table and 02 from the write table give '01','02', with the duplicate 02
			// dropped.
			Assert.Equal( "'01','02'" , manager.getCategoryConstraints() );
			Assert.Equal( "'L01'" , manager.getLocationConstraints() );
			Assert.Equal( "'2026-12-01'" , manager.getDateConstraints() );
			// No statement names clerk, so the check fails.
			Assert.False( new AuthorizationManager().getRight( "jane" , "clerk" , "spr_Move_Stock" ) );
			// A table with no policy row denies the procedure.
			Assert.False( new AuthorizationManager().getRight( "jane" , "manager" , "spr_No_Policy" ) );
			// The delete table is checked against its empty deletePS, so the whole procedure is
			// denied even though its read table allows manager.
			Assert.False( new AuthorizationManager().getRight( "jane" , "manager" , "spr_Read_Delete" ) );
		}

		[Fact]
		public void EachCheckHandsOutOnlyItsOwnLimits()
		{
			procedure( "spr_Check_A" , "tbl_check_a" , "read" , "[manager] category=01" , "" );
			procedure( "spr_Check_B" , "tbl_check_b" , "read" , "[manager] category=02" , "" );
			AuthorizationManager	manager	= new AuthorizationManager();

			Assert.True( manager.getRight( "jane" , "manager" , "spr_Check_A" ) );
			Assert.Equal( "'01'" , manager.getCategoryConstraints() );
			Assert.True( manager.getRight( "jane" , "manager" , "spr_Check_B" ) );
			// The second check replaces the first check's limits rather than adding to them.
			Assert.Equal( "'02'" , manager.getCategoryConstraints() );
			// A denied check leaves no limits behind from the allowed check before it.
			Assert.False( manager.getRight( "jane" , "clerk" , "spr_Check_A" ) );
			Assert.Equal( "" , manager.getCategoryConstraints() );
		}

		[Fact]
		public void GetRightWithNoProcedureChecksSecurityInfo()
		{
			// The stored name joins SecurityInfo's second and first values with a dot. getRight
			// with an empty procedure name is expected to find this row.
			procedure( "StockForm.save" , "tbl_form_stock" , "read" , "[clerk]" , "" );
			SecurityInfo.setInfo( "save" , "StockForm" , "" );

			Assert.True( new AuthorizationManager().getRight( "jane" , "clerk" , "" ) );
		}

		[Fact]
		public void ShowroomLookups()
		{
			// Only loc_type 'S' counts as a showroom, while the branch is reached through the
			// location's province whatever its type.
			insert( "INSERT INTO tbl_mst_province ( province_code , branch_code ) VALUES ( @p0 , @p1 )" , "P01" , "B07" );
			insert( "INSERT INTO tbl_mst_location ( loc_code , loc_name , loc_type , province_code ) VALUES ( @p0 , @p1 , 'S' , @p2 )" , "S01" , "Main Street" , "P01" );
			insert( "INSERT INTO tbl_mst_location ( loc_code , loc_name , loc_type , province_code ) VALUES ( @p0 , @p1 , 'W' , @p2 )" , "W01" , "Workshop" , "P01" );
			SqlHelper.Connect();

			Assert.True( SqlHelper.IsShowroom( "S01" ) );
			Assert.False( SqlHelper.IsShowroom( "W01" ) );
			Assert.Equal( "Main Street" , SqlHelper.GetShowroomName( "S01" ) );
			// A workshop has no showroom name, so the lookup gives null.
			Assert.Null( SqlHelper.GetShowroomName( "W01" ) );
			Assert.Equal( "B07" , SqlHelper.GetShowroomBranch( "W01" ) );
			SqlHelper.Disconnect();
		}

		[Fact]
		public void CustomerLookups()
		{
			insert( "INSERT INTO tbl_mst_customer ( custm_code , custm_name ) VALUES ( @p0 , @p1 )" , "10000001" , "Ann Perera" );
			SqlHelper.Connect();

			Assert.Equal( "Ann Perera" , SqlHelper.GetCustomerName( "10000001" ) );
			// Both spellings of the lookup return the same name.
			Assert.Equal( "Ann Perera" , SqlHelper.GetCustmerName( "10000001" ) );
			Assert.Null( SqlHelper.GetCustomerName( "10000002" ) );
			// IsCustomerCode takes the code as a number, not a string.
			Assert.True( SqlHelper.IsCustomerCode( 10000001 ) );
			Assert.False( SqlHelper.IsCustomerCode( 10000002 ) );
			SqlHelper.Disconnect();
		}

		[Fact]
		public void WarrantyLookups()
		{
			// The first stock code is stored with trailing spaces. mobile_type 'SL' marks the unit
			// that is for sale, and SN200 has a different type.
			insert( "INSERT INTO tbl_gen_warranty ( mobile_slno , loc_code , mobile_type , stk_code ) VALUES ( @p0 , @p1 , @p2 , @p3 )" , "SN100" , "S05" , "SL" , "STK9   " );
			insert( "INSERT INTO tbl_gen_warranty ( mobile_slno , loc_code , mobile_type , stk_code ) VALUES ( @p0 , @p1 , @p2 , @p3 )" , "SN200" , "S05" , "RP" , "STK8" );
			SqlHelper.Connect();

			// The serial is trimmed before it is matched.
			Assert.True( SqlHelper.IsForSale( " SN100 " , "S05" ) );
			Assert.False( SqlHelper.IsForSale( "SN200" , "S05" ) );
			// The trailing spaces are trimmed from the returned stock code.
			Assert.Equal( "STK9" , SqlHelper.GetStockCode( "SN100" ) );
			Assert.Null( SqlHelper.GetStockCode( "SN300" ) );
			SqlHelper.Disconnect();
		}

		[Fact]
		public void TimeLookups()
		{
			DateTime	updated	= new DateTime( 2026 , 11 , 30 , 17 , 45 , 10 );
			// Two rows of category '00', three days apart, plus a later '01' row that the
			// last-update lookup must ignore.
			insert( "INSERT INTO tbl_mst_stock ( cat_code , upd_dt ) VALUES ( '00' , @p0 )" , updated.AddDays( -3 ) );
			insert( "INSERT INTO tbl_mst_stock ( cat_code , upd_dt ) VALUES ( '00' , @p0 )" , updated );
			insert( "INSERT INTO tbl_mst_stock ( cat_code , upd_dt ) VALUES ( '01' , @p0 )" , updated.AddDays( 5 ) );
			SqlHelper.Connect();

			// GetTime is expected to match this machine's clock to within a minute either way.
			Assert.InRange( SqlHelper.GetTime() , DateTime.Now.AddMinutes( -1 ) , DateTime.Now.AddMinutes( 1 ) );
			Assert.Equal( updated , SqlHelper.GetLastStockUpdate() );
			SqlHelper.Disconnect();
		}
	}
}
