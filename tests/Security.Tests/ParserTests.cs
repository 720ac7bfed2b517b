/*
 * Checks how Parser picks out the role statements that apply to a user and role and gathers their
 * limits. Also checks how StringHandler turns a comma list into distinct values and a quoted SQL
 * list.
 */
using System.Collections;

using Xunit;

using Security.com.security.util;

// Parser and SqlHelper keep static state, so the tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Security.Tests
{
	public class ParserTests
	{
		[Fact]
		public void AppliesByRoleWithItsLimits()
		{
			// [admin] names neither the role nor the user, so only the manager part counts.
			Parser.start( "jane" , "manager" , "[admin]; [manager] category=01,02 location=L01" );

			// The brackets are stripped and each name is followed by a comma.
			Assert.Equal( "manager," , Parser.getRoleConstraints() );
			Assert.Equal( "01,02," , Parser.getCategoryConstraints() );
			Assert.Equal( "L01," , Parser.getLocationConstraints() );
			Assert.Equal( "" , Parser.getDateConstraints() );
		}

		[Fact]
		public void AppliesByUserName()
		{
			// No statement names the role clerk, but the user name matches.
			Parser.start( "jane" , "clerk" , "[jane] date=2026-12-01" );

			Assert.Equal( "jane," , Parser.getRoleConstraints() );
			Assert.Equal( "2026-12-01," , Parser.getDateConstraints() );
		}

		/// <summary>
		/// Matching is case sensitive, so "[Clerk]" misses role clerk; empty and null statements
		/// apply to nobody.
		/// </summary>
		[Theory]
		[InlineData( "[Clerk] category=01" )]
		[InlineData( "" )]
		[InlineData( null )]
		public void AppliesToNobodyElse( string statement )
		{
			// Fills the fields first, so the asserts show that the next start clears them.
			Parser.start( "jane" , "manager" , "[manager] category=09" );
			Parser.start( "jane" , "clerk" , statement );

			Assert.Equal( "" , Parser.getRoleConstraints() );
			Assert.Equal( "" , Parser.getCategoryConstraints() );
		}

		[Fact]
		public void GathersEveryApplyingStatementAndSkipsOtherLimits()
		{
			// Spaces around the semicolons and a tab between limits split like any other white
			// space. grade is skipped, and [admin] applies to nobody here.
			Parser.start( "jane" , "clerk" , "[clerk] category=01 grade=9 ; [admin] category=05 ;[jane]  category=02,03\tlocation=L02" );

			// Names and values keep the order in which they appear in the statement.
			Assert.Equal( "clerk,jane," , Parser.getRoleConstraints() );
			Assert.Equal( "01,02,03," , Parser.getCategoryConstraints() );
			Assert.Equal( "L02," , Parser.getLocationConstraints() );
		}

		[Fact]
		public void ToArrayDropsDuplicatesAndToSQLStringQuotes()
		{
			// Splits on commas, trims the spaces, and drops the empty tail and the second 01.
			ArrayList	items	= StringHandler.toArray( "01, 02,01," );

			Assert.Equal( new object[] { "01" , "02" } , items.ToArray() );
			Assert.Equal( "'01','02'" , StringHandler.toSQLString( items ) );
			Assert.Empty( StringHandler.toArray( "" ) );
			Assert.Equal( "" , StringHandler.toSQLString( new ArrayList() ) );
			// A quote inside a value is doubled, as SQL literals need.
			Assert.Equal( "'O''Neil'" , StringHandler.toSQLString( new ArrayList( new string[] { "O'Neil" } ) ) );
		}
	}
}
