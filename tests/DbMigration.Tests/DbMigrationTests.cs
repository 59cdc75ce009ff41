using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Agilent.B1500.Library.DbMigration {
	/// <summary>
	/// Runs the built DbMigration as a user does, with its converters' stand-ins beside it.
	/// </summary>
	public class DbMigrationTests : IDisposable {
		/// <summary>
		/// A fresh made-up database folder for each test
		/// </summary>
		private readonly string dir = Directory.CreateTempSubdirectory().FullName;

		public void Dispose() {
			Directory.Delete(dir, true);
		}

		private static (int exitCode, string stdOut, string stdErr) Run(params string[] args) {
			ProcessStartInfo psInfo = new ProcessStartInfo("dotnet");
			psInfo.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "DbMigration.dll"));
			foreach (string arg in args) {
				psInfo.ArgumentList.Add(arg);
			}
			psInfo.RedirectStandardOutput = true;
			psInfo.RedirectStandardError  = true;

			using (Process p = Process.Start(psInfo)) {
				// Standard error is read asynchronously while standard output is read to the end,
				// so the child cannot stall on a full pipe that nobody is reading.
				var stdErr = p.StandardError.ReadToEndAsync();
				string stdOut = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return (p.ExitCode, stdOut, stdErr.Result);
			}
		}

		[Fact]
		public void Help_IsPrintedForHelpNoArgumentsAndNoDirPath() {
			foreach (string[] args in new[] { new[] { "/?" }, new string[0], new[] { "/F" } }) {
				var (exitCode, stdOut, _) = Run(args);
				Assert.Equal(0, exitCode);
				Assert.Contains("DbMigration.exe /DIRPATH:PATH [/F]", stdOut);
			}
		}

		[Fact]
		public void Migrate_RunsBothConvertersInOrder() {
			var (exitCode, stdOut, _) = Run("/DIRPATH:" + dir, "/F");

			Assert.Equal(0, exitCode);
			Assert.Equal(new[] { "LibMigr " + dir + " /F", "LibMigrV3 " + dir + " /F" }, stdOut.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
		}

		[Fact]
		public void Migrate_StopsWithReasonWhenConverterFails() {
			var (exitCode, stdOut, stdErr) = Run("/DIRPATH:" + dir);

			Assert.NotEqual(0, exitCode);
			Assert.Contains("exited abnormally", stdErr);
			Assert.Contains(Path.Combine("Service", "dir") + " does not exist.", stdErr);
			Assert.DoesNotContain("LibMigrV3", stdOut);
		}

		[Fact]
		public void Migrate_DoesNothingForMissingFolder() {
			// A folder that does not exist still gives exit code 0, and neither converter is
			// started.
			var (exitCode, stdOut, _) = Run("/DIRPATH:" + Path.Combine(dir, "missing"), "/F");

			Assert.Equal(0, exitCode);
			Assert.DoesNotContain("LibMigr", stdOut);
		}

		[Fact]
		public void Migrate_FailsForEmptyDirPath() {
			var (exitCode, _, stdErr) = Run("/DIRPATH:", "/F");

			Assert.NotEqual(0, exitCode);
			Assert.Contains("No arg for DIRPATH", stdErr);
		}
	}
}
