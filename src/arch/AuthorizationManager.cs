/*
 * Decides whether a user in a role may run a stored procedure. It loads the tables and operations
 * that procedure touches and each table's policy statements, caching both per instance. It then
 * runs Parser on the statement for every operation and grants access only when all of them yield a
 * role constraint. Category, location and date constraints gathered by the last getRight call stay
 * in fields, and the three get...Constraints methods hand them out SQL-quoted, so those must be
 * called after getRight. Database reads happen only on a cache miss, each inside its own
 * Connect/Disconnect pair.
 */
using System;

using System.Collections;

using Security.com.security.util;


namespace Security.com.security.arch
{
	/// <summary>
	/// Summary description for AuthorizationManager.
	/// </summary>
	public class AuthorizationManager
	{
		/// <summary>
		/// Maps a stored procedure name to an ArrayList of Table. It is filled by getStrPrcOp and
		/// nothing here removes entries, so this instance keeps using the first load.
		/// </summary>
		private Hashtable		strPrcTblOpCash	= null;
		/// <summary>
		/// Maps a table name to its PolicyStatement, filled by getPolicyStatement.
		/// </summary>
		private Hashtable		tablePolicyCash	= null;
		/// <summary>
		/// Maps a user name to a Role; getRight overwrites the entry on every call.
		/// </summary>
		private Hashtable		userRoleCash	= null;

		/// <summary>
		/// These lists are deduplicated at the end of getRight from the comma-joined strings beside
		/// them. The get...Constraints methods later overwrite those strings with the SQL-quoted
		/// form.
		/// </summary>
		private ArrayList		categorys		= null;
		private string			categorysStr 	= null;

		private ArrayList		locations		= null;
		private string			locationsStr 	= null;

		private System.Collections.ArrayList  dates			= null;
		private string			dateStr 		= null;

		public AuthorizationManager()
		{
			this.strPrcTblOpCash 	= new Hashtable();
			this.userRoleCash		= new Hashtable();
			this.tablePolicyCash	= new Hashtable();

			categorys    			= new ArrayList();
			categorysStr 			= "";
			
			locations    			= new ArrayList();
			locationsStr 			= "";
			
			dates        			= new ArrayList();
			dateStr      			= "";
		}

		public void setUserRole( string userName , string role )
		{
			Role			roleObj	= new Role( role );
			userRoleCash[ userName ] = roleObj;
		}

		public Role getRole( string userName ) 
		{
			return ( Role ) userRoleCash[ userName ];
		}

		/// <summary>
		/// The caches must be filled in this order, because getPolicyStatement reads back the table
		/// list that getStrPrcOp stored. Example: a table with rights read and write, whose read
		/// statement yields a constraint and whose write statement yields none, sets both isAllow
		/// and isDenied, so the result is false. A procedure with no tables also returns false.
		/// </summary>
		public bool getRight(  string user , string userRole , string storeProcedure )
		{
			// By Default Access Denied.
			bool		isAllow		= false;
			bool		isDenied	= false;

			// Each check hands out only its own limits.
			categorysStr = locationsStr = dateStr = "";

			// An empty name falls back to the class and method last stored in SecurityInfo, so
			// SecurityInfo.setInfo or its setters must have run first.
			if ( storeProcedure.Equals("") )
				storeProcedure = SecurityInfo.getClsName() + "." + SecurityInfo.getMethodName();

			this.setUserRole( user , userRole );

			this.getStrPrcOp ( storeProcedure );
			System.Collections.ArrayList	al				= this.getPolicyStatement( storeProcedure ); 

			for ( int j = 0 ; j < al.Count ; j++ )
			{
				// al holds table names, which are also the keys of tablePolicyCash.
				PolicyStatement	ps			= (PolicyStatement) this.tablePolicyCash[ al[j] ];
			
				Table							searchedTbl = null;	
				// Finds this name's Table object in the cached list in order to read its
				// operations.
				for ( int i = 0 ; i < ((System.Collections.ArrayList)this.strPrcTblOpCash[storeProcedure]).Count ; i++ )
					if ( ((Table)((System.Collections.ArrayList)this.strPrcTblOpCash[storeProcedure])[i]).getName().Equals( al[j] ) )
					{
						searchedTbl = (Table) ((System.Collections.ArrayList)this.strPrcTblOpCash[storeProcedure])[i];
						break;
					}

				string constraintStr;

				for ( int k = 0 ; k < searchedTbl.getAccessRight().Count ; k++ )
				{
					// Each operation string, such as read, is used as the key into the statement
					// hashtable, so operation names stored in the database must be exactly read,
					// write or delete.
					Parser.start( user , userRole , ( string ) ps.getPolictStatements() [ searchedTbl.getAccessRight()[k] ] ) ;
					constraintStr = Parser.getRoleConstraints();

					// Access is granted only if every table operation yields a role constraint.
					if ( !constraintStr.Equals("") )
					{
						isAllow = true;
						// The texts from every granting operation are concatenated.
						// StringHandler.toArray later strips spaces, splits them on commas and
						// drops duplicates.
						categorysStr += Parser.getCategoryConstraints();
						locationsStr += Parser.getLocationConstraints();
						dateStr      += Parser.getDateConstraints();
					}
					else
						isDenied = true;
				}
					
			}

			this.categorys    = StringHandler.toArray( categorysStr );
			this.locations    = StringHandler.toArray( locationsStr );
			this.dates        = StringHandler.toArray( dateStr );

			return isAllow && !isDenied;
		}

		#region Cashing of Method wise operations

		#region  Store Procedure name to Table and Table to Operation - Cashing.

		//To get the Hashtable Containing Stored Procedure name as a key and 
		//list of Table & Operations for which operations are carried
		private System.Collections.ArrayList getStrPrcOp ( string storePrcName )
		{
			// Loads only on a cache miss. The finally block closes the connection even if the load
			// throws, and in that case nothing is cached for this name.
			if ( !strPrcTblOpCash.Contains( storePrcName ) )
			{
				SqlHelper.Connect();
				try
				{
					this.strPrcTblOpCash.Add( storePrcName , SqlHelper.loadDBStrPrcOp( storePrcName ) );
				}
				finally
				{
					SqlHelper.Disconnect();
				}
			}

			return ( ( System.Collections.ArrayList) strPrcTblOpCash[ storePrcName ] ) ;
		}
		#endregion

		#region Table to policy statement - Cashing

		//To get the Hashtable Containing Table name as a key and
		//it's Policy statement Values
		private System.Collections.ArrayList getPolicyStatement( string storeProcedure)
		{
			// Relies on getStrPrcOp having cached this procedure, and returns the table names in
			// the cached list's order.
			System.Collections.ArrayList tables = (System.Collections.ArrayList)strPrcTblOpCash[storeProcedure];
			System.Collections.ArrayList arr = new ArrayList();

			for ( int i = 0 ; i < tables.Count ; i++ )
			{
				
				string tableName = ( ( Table ) tables[i] ).getName();

				if ( !tablePolicyCash.Contains( tableName ) )
				{
					SqlHelper.Connect();
					try
					{
						this.tablePolicyCash[ tableName ] = SqlHelper.loadDBPolicyStatemet ( tableName );
					}
					finally
					{
						SqlHelper.Disconnect();
					}
				}

				arr.Add( tableName );

			}

			return arr;
		}
		#endregion

		#endregion

		/// <summary>
		/// Turns the list from the last getRight into quoted SQL list text and stores it back in
		/// categorysStr; for example [A, B] becomes 'A','B'. On any exception the exception's
		/// message is returned instead.
		/// </summary>
		public string getCategoryConstraints( )
		{
			try
			{
				categorysStr = StringHandler.toSQLString( categorys );
				return categorysStr;
			}
			catch ( System.Exception e )
			{
				return	e.Message;
			}
			
		}

		/// <summary>
		/// Does the same conversion as getCategoryConstraints for locations, without the exception
		/// handling.
		/// </summary>
		public string getLocationConstraints()
		{
			locationsStr   = StringHandler.toSQLString( locations );
			return locationsStr;
		}

		public string getDateConstraints()
		{
			dateStr		   = StringHandler.toSQLString( dates );
			return dateStr;
		}
	
		

	}
}
