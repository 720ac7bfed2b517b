using System.Security.Principal;
using System.Collections;
 

namespace Security.com.security.arch
{
	/// <summary>
	/// The entity cache is never read or filled.
	/// </summary>
	public class Security
	{
		//hash table to store entity and policy statement.
		Hashtable entityPolicyCash = new Hashtable();

		public Security()
		{
		}
	}
}
