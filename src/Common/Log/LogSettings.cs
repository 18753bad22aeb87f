using System.Collections.Generic;

namespace Common.Log
{
	/// <summary>
	/// ログ設定
	/// </summary>
	public class LogSettings
	{
		/// <summary>
		/// 出力するログレベルの設定
		/// </summary>
		public Dictionary<LogLevel, bool> OutputLogLevelSettings;
	}
}
