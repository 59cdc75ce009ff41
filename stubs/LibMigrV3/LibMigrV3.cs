// Stand-in for LibMigrV3.exe, EasyEXPERT's own converter of databases into the current release.
// It converts nothing: it reports what it was given.
using System;

namespace Agilent.B1500.Library.DbMigration {
	/// <summary>
	/// LibMigrV3 stand-in, started by DbMigration from its MigrationV3 folder.
	/// </summary>
	public class LibMigrV3 {
		private static void Main(string[] args) {
			ArgumentList argList = new ArgumentList(args);

			Console.WriteLine("LibMigrV3 {0}{1}", argList.GetArgValue("DIRPATH"), (argList.Contains("F") ? " /F" : string.Empty));
		}
	}
}
