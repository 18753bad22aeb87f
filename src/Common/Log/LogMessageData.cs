using System;

namespace Common.Log
{
	/// <summary>
	/// ログ情報
	/// </summary>
	public class LogMessageData
	{
		/// <summary>
		/// コマンドID
		/// </summary>
		public LogCommandId CommandId;

		/// <summary>
		/// ログに記載する日時
		/// </summary>
		public DateTime Time;

		/// <summary>
		/// ログに記載するメッセージ
		/// </summary>
		public string Message;

		/// <summary>
		/// ログレベル
		/// </summary>
		public LogLevel Level;

		/// <summary>
		/// ログ出力箇所　行数
		/// </summary>
		public int Line;

		/// <summary>
		/// ログ出力箇所　ファイル名
		/// </summary>
		public string FileName;

		/// <summary>
		/// ログ出力箇所　メソッド名
		/// </summary>
		public string MethodName;

		/// <summary>
		/// ログ出力箇所　クラス名
		/// </summary>
		public string ClassName;

		/// <summary>
		/// ログ出力元　スレッドID
		/// </summary>
		public int ThreadID;

		/// <summary>
		/// 設定（CommandIdがSettingの時のみ有効）
		/// </summary>
		public LogSettings Settings;
	}
}
