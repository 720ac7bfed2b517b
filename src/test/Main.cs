/*
 * An empty class whose static main does nothing.
 */
using System.Data.SqlClient;

using Security.com.security.arch;

namespace Security.com.security.test
{
	public class Main
	{
		public Main()
		{
		}

		public static void main()
		{
		}
	}
}
