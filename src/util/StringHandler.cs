using System;
using System.Collections;

namespace Security.com.security.util
{
	public class StringHandler{


		public static ArrayList toArray( string s )
		{
			ArrayList	al		= new ArrayList();
			// Removes every space, so items cannot contain spaces.
			s = s.Trim();
			s = s.Replace( " " , "" );

			int			index	= s.IndexOf(",");

			// Each item must end in a comma; a last item without one gives index -1 and Substring
			// throws.
			while ( !s.Equals("") )
			{
				string item = s.Substring( 0 , index );
				index ++ ;
				// Drops the item and its comma, e.g. "a,b," becomes "b,".
				s = s.Substring( index );
				
				// Duplicates are skipped; first occurrence order is kept.
				if ( !al.Contains(item) )
					al.Add(item);

				index = s.IndexOf( "," ); 
			}
			
			return al;
		}

		/// <summary>
		/// Every item gets a trailing comma, which is the form toArray expects.
		/// </summary>
		public static string toString( ArrayList al )
		{
			string		str = "";

			for ( int i = 0 ; i < al.Count ; i++ )
				str = str + al[i] + "," ;

			return str;
		}

		public static string toSQLString ( ArrayList al )
		{
			string		str = "";

			if ( al != null )
			{
				for ( int i = 0 ; i < al.Count ; i++ )
					str = str + "'" + Convert.ToString( al[i] ).Replace( "'" , "''" ) + "'," ;
				
				// Quotes inside an item are doubled, as SQL literals need. Drops only the final comma;
				// an empty or null list gives an empty string.
				if ( str.Length > 0 )
					str = str.Substring( 0 , str.Length -  1 );
			}

			return str;
		}

		public StringHandler(){}
	}
}
