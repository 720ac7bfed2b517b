/*
 * Names a database table and lists the operation names allowed on it, such as read, write or
 * delete. SqlHelper.loadDBStrPrcOp fills that list in place through getAccessRight.
 */
using System;

namespace Security.com.security.arch
{
	//Table class which contains Name of the table & its access right
	public class Table
	{
		string			tableName		= null;
		bool			readAccess		= false;
		bool			writeAccess		= false;
		bool			deleteAccess	= false;

		System.Collections.ArrayList 		accessRight	= new System.Collections.ArrayList();
		
		public Table()
		{
		}

		public Table( string tableName )
		{
			this.tableName = tableName ;
		}

		public void setName( string tblName )
		{
			this.tableName = tblName;
		}

		public string getName()
		{
			return this.tableName;
		}

		public void setAccessRight( System.Collections.ArrayList accessRight )
		{
			this.accessRight = accessRight;
		}
		
		public System.Collections.ArrayList getAccessRight()
		{
			return this.accessRight;
		}

		/// <summary>
		/// Each flag only latches: once the list has held the name, the flag stays true, even after
		/// setAccessRight swaps in another list.
		/// </summary>
		public bool getReadRight()
		{
			if ( this.accessRight.Contains( "read" ) )
				this.readAccess = true;

			return  readAccess;
		}

		public bool getWriteRight()
		{
			if ( this.accessRight.Contains( "write" ) )
				this.writeAccess = true;

			return writeAccess;
		}

		public bool getDeleteRight()
		{
			if ( this.accessRight.Contains( "delete" ) )
				this.deleteAccess = true;

			return deleteAccess;
		}
	}

}
