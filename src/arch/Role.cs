namespace Security.com.security.arch
{
	//Role class which will act as a container

	public class Role
	{
		string	name;

		public Role()
		{
		}

		/// <summary>
		/// Holds only the role name; no rights are attached here.
		/// </summary>
		public Role( string name )
		{
			this.name = name;
		}

		public void setRoleName( string name )
		{
			this.name = name;
		}

		public string getRoleName()
		{
			return name;
		}

		/// <summary>
		/// Wraps the name in brackets, e.g. "[admin]".
		/// </summary>
		public string toString()
		{
			return "[" + name + "]";
		}
	}
}
