/*
 * Wraps one role statement string, which no member exposes.
 */
namespace Security.com.security.arch
{
	public class RoleStatement
	{
		string	roleStatement;

		public RoleStatement ( string roleStatement)
		{
			this.roleStatement = roleStatement;
		}
	}
}
