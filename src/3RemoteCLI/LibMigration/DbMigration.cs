/*
 * Command-line entry point that runs two external migration executables, one after the other,
 * against the directory given by /DIRPATH. Main parses the arguments through ArgumentList and
 * prints help when /? is given or the path option is missing. Otherwise the constructor resolves
 * the directory and the /F flag, and Start launches the V2 tool and then the V3 tool with the same
 * arguments. A nonzero exit code from either tool becomes an InvalidOperationException carrying
 * its standard-error text.
 */
using System;

using System.IO;

using System.Diagnostics;
using System.Reflection;


namespace Agilent.B1500.Library.DbMigration {
	/// <summary>
	/// DbMigr converts the file structures of EasyEXPERT DataBase from old releases (A.01.xx)
	/// into current release.
	/// Actually DbMigr calls the LibMigr executables whose function is migration. DbMigr itself is a wrapper for them.
	/// </summary>
	public class DbMigration {

        /// <summary>
        /// デフォルト値を保持するネストクラス
        /// </summary>
        public class Default {
            public class LibMigrV2 {
                public const string Directory = "./MigrationV2";
                public const string Executable = "LibMigr.exe";
            }

            public class LibMigrV3 {
                public const string Directory = "./MigrationV3";
                public const string Executable = "LibMigrV3.exe";
            }
        }


		/// <summary>
		/// Option keys are matched by ArgumentList ignoring case and leading '/' or '-', so
		/// "/dirpath:x" and "-DIRPATH:x" both match.
		/// </summary>
		private static readonly string opDIRPATH;
		private static readonly string opFORCE;
		private static readonly string opHelp;


		private static readonly string LibMigrV2FullPath;
		private static readonly string LibMigrV3FullPath;

		static DbMigration() {
			opDIRPATH = "DIRPATH";
			opFORCE	  = "F";
			opHelp	  = "?";

			// The tools are found relative to this assembly's folder, not the current working
			// directory.
			string startupPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			LibMigrV2FullPath = Path.GetFullPath(Path.Combine(Path.Combine(startupPath, Default.LibMigrV2.Directory), Default.LibMigrV2.Executable));
			LibMigrV3FullPath = Path.GetFullPath(Path.Combine(Path.Combine(startupPath, Default.LibMigrV3.Directory), Default.LibMigrV3.Executable));
		}


		private readonly string dirPath;
		private readonly bool	force;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="argList"></param>
		private DbMigration(ArgumentList argList) {
			this.dirPath = GetDirPath(argList);
			this.force	 = argList.Contains(opFORCE);
		}

		private void Start() {
			// A missing directory ends the run silently and with no error, and neither tool is
			// started.
			if (!Directory.Exists(dirPath)) {
				// Do nothing
				return;
			}

			// If the V2 step throws, the V3 step never runs.
			PerformMigrationV2();
			PerformMigrationV3();
		}

		private void PerformMigrationV2() {
			using (Process p = CreateProcess(LibMigrV2FullPath)) {
				p.Start();

				// Standard error is drained before WaitForExit so the child cannot block on a full
				// error pipe while this process waits for it.
				string std_err = p.StandardError.ReadToEnd();

				p.WaitForExit();
				
				if (p.ExitCode != 0) {
					throw new InvalidOperationException(string.Format("'{0}' exited abnormally.\nReason:{1}", LibMigrV2FullPath, std_err));
				}				
			}
		}
		private void PerformMigrationV3() {
			using (Process p = CreateProcess(LibMigrV3FullPath)) {
				p.Start();

				string std_err = p.StandardError.ReadToEnd();

				p.WaitForExit();
				
				if (p.ExitCode != 0) {
					throw new InvalidOperationException(string.Format("'{0}' exited abnormally.\nReason:{1}", LibMigrV3FullPath, std_err));
				}				
			}
		}

        private Process CreateProcess(string exePath) {
			Process ret				= new Process();

			ProcessStartInfo psInfo	= new ProcessStartInfo(exePath);

			psInfo.CreateNoWindow			= false;
			// Redirecting standard error requires UseShellExecute to be false.
			psInfo.UseShellExecute			= false;

			psInfo.RedirectStandardInput	= false;
			psInfo.RedirectStandardOutput	= false;
			psInfo.RedirectStandardError	= true;

			// 末尾の '\' が閉じ引用符をエスケープしないように二重化
			string quotedDir = dirPath.EndsWith("\\") ? dirPath + "\\" : dirPath;

			// For dirPath "C:\db\" this yields /DIRPATH:"C:\db\\" /F. Without /F, a trailing space
			// is left in the arguments.
			psInfo.Arguments = string.Format("/{0}:\"{1}\" {2}", opDIRPATH, quotedDir, (force ? "/F" : string.Empty));

			ret.StartInfo = psInfo;
			
			return ret;
		}

		#region Static Methods

		private static string GetDirPath(ArgumentList args) {
			// GetArgValue returns an empty string when the option is absent or has no ':' value,
			// and both cases are rejected below.
			string ret = args.GetArgValue(opDIRPATH).Trim();

			if (ret == string.Empty) {
				throw new ArgumentException("No arg for DIRPATH");
			}

			// A relative path is resolved against the current working directory.
			return Path.GetFullPath(ret);
		}

		private static void Main(string[] args) {
			ArgumentList a_cl_ArgList = new ArgumentList(args);

			if ((args.Length == 0) || ((!a_cl_ArgList.Contains(opDIRPATH) && (!a_cl_ArgList.Contains(opHelp))))) {
				PrintHelp(Console.Out);
				return;
			}
			
			// /? wins even when /DIRPATH is also given.
			if (a_cl_ArgList.Contains(opHelp)) {
				PrintHelp(Console.Out);
				return;
			}

			try {
				DbMigration dbMigration = new DbMigration(a_cl_ArgList);
				dbMigration.Start();
			} catch (Exception e) {
				// The exception is logged to standard error and then rethrown, so the process
				// still ends abnormally.
				Console.Error.WriteLine(e);
				throw e;
			}
		}
		
		private static void PrintHelp(TextWriter writer) {
			writer.Write
				(	"\r\n\r\n" +
					"DbMigr:\r\n" +
					"   This tool converts EasyEXPERT database for old releases into that for current release.\r\n" +
					"\r\n" +
					"USAGE:\r\n" +
					"\r\n" +
					"   DbMigration.exe /DIRPATH:PATH [/F]\r\n" +
					"\r\n" +
					"      Convert a database specified by PATH into a database for current release.\r\n" +
					"      \r\n" +
					"      OPTIONS:\r\n" +
					"         /F: Use built-in dir file for migration from A.01.xx to A.02.xx.\r\n" +
					"   \r\n" +
					"         If you do not specify /F option, execution will be terminated abnormally \r\n" +
					"         when C:\\Program Files\\Agilent\\B1500\\EasyEXPERT\\Service\\dir does not \r\n" +
					"         exist.\r\n" +
					"   \r\n" +
					"   DbMigration.exe /?\r\n" +
					"      Display this. \r\n" +
					"\r\n" +
					"   \r\n" +
					"   Throw System.SystemException if serious trouble.\r\n" +
					"\r\n" +
					"(c) Copyright 2008 Agilent Technologies\r\n" +
					"\r\n"
				);
		}
		#endregion
		
	}
}
