/*
 * Checks that IntN and Int turn DBNull, blank or padded text, decimal text and doubles into whole
 * numbers, with IntN giving null for DBNull and blank text.
 */
using System;
using Simpler.Tenpin.Integration;
using Xunit;

namespace Simpler.Tenpin.Sprint.Tests
{
	public class IntegrationTests
	{
		[Fact]
		public void ScoringSystemCellsReadAsWholeNumbers()
		{
			Assert.Null(DBNull.Value.IntN());
			Assert.Equal(0, DBNull.Value.Int());
			Assert.Null(" ".IntN());
			Assert.Equal(187, " 187 ".IntN());
			Assert.Equal(12, "12.0".Int());
			Assert.Equal(245, 245d.Int());
		}
	}
}
