/*
 * A process-wide static store of the current method, class and stored procedure names.
 * AuthorizationManager.getRight joins class and method as Class.Method when it is given an empty
 * procedure name.
 */
namespace Security.com.security.util
{
	public class SecurityInfo
	{
		private static string methodName, clsName, sPName;

		public SecurityInfo()
		{
		}

		public static void setMethodName( string name )
		{
			methodName = name;
		}

		public static void setClsName( string name )
		{
			clsName = name;
		}

		public static void setSPName(string name)
		{
			sPName = name;
		}

		public static void setInfo(string method, string cls, string sP){
			methodName = method;
			clsName = cls;
			sPName = sP;
		}

		public static string getMethodName()
		{
			return methodName;
		}

		public static string getClsName()
		{
			return clsName;
		}

		public static string getSPName()
		{
			return sPName;
		}
	}
}
