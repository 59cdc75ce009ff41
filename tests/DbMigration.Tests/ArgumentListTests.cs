/*
 * Checks ArgumentList directly: it drops null, empty and repeated entries, Contains matches a name
 * regardless of a leading slash or dash and, unless asked, of case, and GetArgValue reads the text
 * after the first colon. The value x is not matched as a name, because only the part before the
 * colon counts.
 */
using Xunit;

namespace Agilent.B1500.Library.DbMigration {
	/// <summary>
	/// ArgumentList, called directly.
	/// </summary>
	public class ArgumentListTests {
		[Fact]
		public void AddArgs_SkipsNullEmptyAndRepeated() {
			Assert.Equal("(none)", new ArgumentList(new string[] { null, "" }).ToString());
			Assert.Equal("/a, -b", new ArgumentList(new[] { "/a", null, "", "/a", "-b" }).ToString());
		}

		[Fact]
		public void Contains_IgnoresLeadingSlashOrDashAndCaseUnlessAsked() {
			ArgumentList argList = new ArgumentList(new[] { "/DirPath:x", "-f" });

			Assert.True(argList.Contains("DIRPATH"));
			Assert.True(argList.Contains("F"));
			Assert.True(argList.Contains("DirPath", true));
			Assert.False(argList.Contains("DIRPATH", true));
			Assert.False(argList.Contains("x"));
		}

		[Fact]
		public void GetArgValue_ReturnsTextAfterFirstColon() {
			ArgumentList argList = new ArgumentList(new[] { "/DIRPATH:C:\\db", "/F" });

			Assert.Equal("C:\\db", argList.GetArgValue("dirpath"));
			Assert.Equal(string.Empty, argList.GetArgValue("F"));
			Assert.Equal(string.Empty, argList.GetArgValue("missing"));
		}
	}
}
