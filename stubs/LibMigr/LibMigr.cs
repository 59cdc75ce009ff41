// Stand-in for LibMigr.exe, EasyEXPERT's own converter of databases from A.01.xx to A.02.xx.
// It converts nothing: it keeps the converter's rule on the built-in Service/dir file and reports what it was given.
using System;
using System.IO;

namespace Agilent.B1500.Library.DbMigration {
	/// <summary>
	/// LibMigr stand-in, started by DbMigration from its MigrationV2 folder.
	/// </summary>
	public class LibMigr {
		private static int Main(string[] args) {
			ArgumentList argList = new ArgumentList(args);
			bool force = argList.Contains("F");

			if (!force) {
				// Without /F the built-in dir file must exist under Service, in the folder that holds DbMigration
				string dirFile = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "Service", "dir"));
				if (!File.Exists(dirFile)) {
					Console.Error.WriteLine("{0} does not exist.", dirFile);
					return 1;
				}
			}

			Console.WriteLine("LibMigr {0}{1}", argList.GetArgValue("DIRPATH"), (force ? " /F" : string.Empty));
			return 0;
		}
	}
}
