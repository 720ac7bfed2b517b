namespace Security.com.security.arch
{
	/// <summary>
	/// Summary description for PolicyStatement.
	/// </summary>
	public class PolicyStatement 
	{
		/// <summary>
		/// One statement per operation, kept both as fields and in a lookup by operation name.
		/// </summary>
		string				readPolictStatement		= null;
		string				writePolictStatement	= null;
		string				deletePolictStatement   = null;

		System.Collections.ArrayList ps = new System.Collections.ArrayList();

		/// <summary>
		/// Keys are "read", "write" and "delete"; the authorization check looks up statements by
		/// these.
		/// </summary>
		System.Collections.Hashtable policyStatements = new System.Collections.Hashtable();
		
		public PolicyStatement()
		{
		}

		public PolicyStatement ( string readPS , string writePS , string deletePS )
		{
			readPolictStatement    = readPS ;
			writePolictStatement   = writePS ;
			deletePolictStatement  = deletePS ;

			ps.Add( readPolictStatement );
			ps.Add( writePolictStatement );
			ps.Add( deletePolictStatement );

			policyStatements.Add( "read" , readPS );
			policyStatements.Add( "write" , writePS );
			policyStatements.Add( "delete" , deletePS );
		}

		public void setReadPS( string readPS )
		{
			this.readPolictStatement  = readPS;
			// Hashtable.Add throws if "read" is already present, so each setter may be called once
			// per object.
			this.policyStatements.Add( "read" , readPS );
			ps.Add( readPolictStatement );
		}

		public void setWritePS( string writePS )
		{
			this.writePolictStatement = writePS;
			this.policyStatements.Add( "write" , writePS );
			ps.Add( writePolictStatement );
		}

		public void setDeletePS( string deletePS )
		{
			this.deletePolictStatement = deletePS;
			this.policyStatements.Add( "delete" , deletePS );
			ps.Add( deletePolictStatement );
		}

		public string getReadPS()
		{
			return this.readPolictStatement;
		}

		public string getWritePS( )
		{
			return this.writePolictStatement;
		}

		public string getDeletePS()
		{
			return this.deletePolictStatement;
		}

		public System.Collections.Hashtable getPolictStatements()
		{
			return this.policyStatements;
		}

	}
}
