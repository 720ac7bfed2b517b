using System;

using Security.com.security.arch;

namespace Security.com.security.util
{
	/// <summary>
	/// Reads the policy statement of one table operation (readPS, writePS or deletePS) for one
	/// user and role; each start forgets what the one before found.
	/// A statement is a list of role statements separated by ";". A role statement begins with a
	/// name in brackets, as Role.toString writes it ("[admin]"), then none or more limits separated
	/// by white space: "category=01,02", "location=L01,L02", "date=2026-12-01". It applies when its
	/// name is the role or the user name, matched exactly. Other limit names are skipped.
	/// </summary>
	public class Parser
	{
		private static string roleConstraints, categoryConstraints, locationConstraints, dateConstraints;

		public static void start( string user , string role , string statement )
		{
			roleConstraints = categoryConstraints = locationConstraints = dateConstraints = "";

			// A null or empty statement applies to nobody.
			if ( statement == null )
				return;

			string[]	roleStatements	= statement.Split( ';' );

			for ( int i = 0 ; i < roleStatements.Length ; i++ )
			{
				string[]	words	= roleStatements[i].Split( ( char[] ) null , StringSplitOptions.RemoveEmptyEntries );

				if ( words.Length == 0 || !( words[0].Equals( new Role( role ).toString() ) || words[0].Equals( new Role( user ).toString() ) ) )
					continue;

				roleConstraints += words[0].Substring( 1 , words[0].Length - 2 ) + ",";

				// Each limit "name=v1,v2" adds its values, each followed by one comma, e.g. "v1,v2,".
				for ( int j = 1 ; j < words.Length ; j++ )
				{
					int		index	= words[j].IndexOf( "=" );

					if ( index < 0 )
						continue;

					string	values	= StringHandler.toString( new System.Collections.ArrayList( words[j].Substring( index + 1 ).Split( new char[] { ',' } , StringSplitOptions.RemoveEmptyEntries ) ) );

					if ( words[j].Substring( 0 , index ).Equals( "category" ) )
						categoryConstraints += values;
					else if ( words[j].Substring( 0 , index ).Equals( "location" ) )
						locationConstraints += values;
					else if ( words[j].Substring( 0 , index ).Equals( "date" ) )
						dateConstraints += values;
				}
			}
		}

		public static string getRoleConstraints()
		{
			return roleConstraints;
		}

		public static string getCategoryConstraints()
		{
			return categoryConstraints;
		}

		public static string getLocationConstraints()
		{
			return locationConstraints;
		}

		public static string getDateConstraints()
		{
			return dateConstraints;
		}
	}
}
