/*
 * Holds a table's read, write and delete policy statements, both as fields and in a hashtable
 * keyed by read, write and delete. AuthorizationManager.getRight looks statements up in that
 * hashtable by operation name.
 */
namespace Security.com.security.arch
{
	/// <summary>
	/// Summary description for PolicyStatement.
	/// </summary>
	public class PolicyStatement 
	{
		string				readPolicyStatement		= null;
		string				writePolicyStatement	= null;
		string				deletePolicyStatement   = null;

		/// <summary>
		/// Keeps the statements in the order they were set.
		/// </summary>
		System.Collections.ArrayList ps = new System.Collections.ArrayList();

		System.Collections.Hashtable policyStatements = new System.Collections.Hashtable();
		
		public PolicyStatement()
		{
		}

		public PolicyStatement ( string readPS , string writePS , string deletePS )
		{
			readPolicyStatement    = readPS ;
			writePolicyStatement   = writePS ;
			deletePolicyStatement  = deletePS ;

			ps.Add( readPolicyStatement );
			ps.Add( writePolicyStatement );
			ps.Add( deletePolicyStatement );

			policyStatements.Add( "read" , readPS );
			policyStatements.Add( "write" , writePS );
			policyStatements.Add( "delete" , deletePS );
		}

		/// <summary>
		/// Each key can be added only once per instance, because Hashtable.Add throws on a repeated
		/// key. So a setter called twice, or called after the three-argument constructor, throws.
		/// </summary>
		public void setReadPS( string readPS )
		{
			this.readPolicyStatement  = readPS;
			this.policyStatements.Add( "read" , readPS );
			ps.Add( readPolicyStatement );
		}

		public void setWritePS( string writePS )
		{
			this.writePolicyStatement = writePS;
			this.policyStatements.Add( "write" , writePS );
			ps.Add( writePolicyStatement );
		}

		public void setDeletePS( string deletePS )
		{
			this.deletePolicyStatement = deletePS;
			this.policyStatements.Add( "delete" , deletePS );
			ps.Add( deletePolicyStatement );
		}

		public string getReadPS()
		{
			return this.readPolicyStatement;
		}

		public string getWritePS( )
		{
			return this.writePolicyStatement;
		}

		public string getDeletePS()
		{
			return this.deletePolicyStatement;
		}

		public System.Collections.Hashtable getPolictStatements()
		{
			return this.policyStatements;
		}

	}
}
