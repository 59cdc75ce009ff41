using System;
using System.Collections.Specialized;

namespace Agilent.B1500.Library.DbMigration {
	/// <summary>
	/// ArgumentList は、String で指定されたコマンドラインオプション（引数リスト）を保持します。
	/// </summary>
	public class ArgumentList {
		private StringCollection	argList;

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public ArgumentList() : this(null) {}
		
		/// <summary>
		/// コンストラクタ. 引数リストを、String 配列で指定できます。
		/// この配列が null の場合、空のリストになります。
		/// </summary>
		/// <param name="args"></param>
		public ArgumentList(string[] args) {
			// リストを初期化
			argList = new StringCollection();

			// 引数の追加
			AddArgs(args);
		}

		/// <summary>
		/// このオブジェクトが保持している引数リストに、引数リストを文字列配列で追加します。
		/// 引数 args に null および null 文字列が含まれていた場合、これらは、引数リストに
		/// 追加されません。
		/// </summary>
		/// <param name="args"></param>
		public void AddArgs(string[] args) {
			// NULL および同じ要素がリストに存在しなければ、追加
			if ((args != null) && (args.Length > 0)) {
				foreach (string s in args) {
					// Duplicates are dropped only on an exact, case-sensitive match, so "/F" and
					// "/f" are both kept; lookups then return the first of them.
					if ((s != null) && (s.Length > 0) && !(argList.Contains(s))) {
						argList.Add(s);
					}
				}
			}
		}

		/// <summary>
		/// 指定した引数が存在するかを確認します。大文字・小文字を無視します。
		/// </summary>
		/// <param name="argKey"></param>
		/// <returns></returns>
		public bool Contains(string argKey) {
			return Contains(argKey, false);
		}

		/// <summary>
		/// 指定した引数が存在するかを確認します。大文字・小文字を区別できます。
		/// </summary>
		/// <param name="argKey"></param>
		/// <param name="caseSensitive"></param>
		/// <returns></returns>
		public bool Contains(string argKey, bool caseSensitive) {
			return (indexOf(argKey, caseSensitive) != -1);
		}

		/// <summary>
		/// 指定した引数の値を取得します。大文字・小文字を無視します。
		/// </summary>
		/// <param name="argKey"></param>
		/// <returns></returns>
		public string GetArgValue(string argKey) {
			return GetArgValue(argKey, false);
		}

		/// <summary>
		/// 指定した引数の値を取得します。大文字・小文字を区別できます。
		/// </summary>
		/// <param name="argKey"></param>
		/// <param name="caseSensitive"></param>
		/// <returns></returns>
		public string GetArgValue(string argKey, bool caseSensitive) {
			int i = indexOf(argKey, caseSensitive);
			string ret = string.Empty;

			if (i != -1) {
				string s = argList[i];
				// The value is everything after the first ':', so "/DIRPATH:C:\db" gives "C:\db".
				// An argument with no ':' gives an empty string, the same as a missing argument.
				int j = s.IndexOf(':');
				if (j != -1) {
					ret = s.Substring(j+1);
				}
			}
			
			return ret;
		}

		/// <summary>
		/// private method
		/// </summary>
		/// <param name="argKey"></param>
		/// <param name="caseSensitive"></param>
		/// <returns></returns>
		private int indexOf(string argKey, bool caseSensitive) {
			// Returns -1 for a null or empty key or when nothing matches.
			int ret = -1;

			if ((argKey != null) && (argKey.Length > 0)) {
				argKey = (caseSensitive ? argKey : argKey.ToUpper());

				for (int i = 0; i<argList.Count; i++) {
					string s = argList[i];

					// -, / は無視
					s = s.TrimStart("/-".ToCharArray());

					// The key is the text before the first ':' once leading '/' and '-' are
					// stripped, so "--dirpath:x" matches "DIRPATH" case-insensitively.
					string key = s.Split(':')[0];
					key = (caseSensitive ? key : key.ToUpper());

					if (key == argKey) {
						ret = i;
						break;
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// リストを文字列（CSV）に変換します。
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			string ret = string.Empty;

			if (argList.Count > 0) {
				ret += argList[0];
				for (int i = 1; i < argList.Count; i++) {
					ret += ", " + argList[i];
				}
			} else {
				ret += "(none)";
			}

			return ret;
		}
	}
}
