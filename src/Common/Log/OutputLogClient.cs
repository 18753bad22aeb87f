/*
 * Records where a log call was made and puts it on the shared queue, which the server's worker
 * drains. Callers use OutputLogMessage, which goes through the SendLog delegate. ModeChange swaps
 * that delegate between SendLogExecute and an empty lambda, so in Off mode no stack trace is built
 * and nothing is queued. Logging starts enabled.
 */
using static Dortanex.PhotoPro.Common.DortanexPhotoProUtility;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Common.Log
{
	/// <summary>
	/// ログクライアント
	/// ログを出力するスレッドはLogQueManageに対して排他をかける必要があるため、
	/// 複数スレッドから同時に出力した場合、ログの出力順序は入り乱れる可能性があります
	/// </summary>
	public static class OutputLogClient
	{
		/// <summary>
		/// ロガー変更関数
		/// ロガー切り分けのため切り出し（こうしないと関数ポインタ - 関数プロトタイプが求まらないため）
		/// </summary>
		public static void ModeChange(LogMode logMode)
		{
			// On and Debug both install SendLogExecute. Any other value reaches the default branch
			// and leaves the current delegate in place.
			switch (logMode)
			{
				case LogMode.On:
				case LogMode.Debug:
					// ロガー処理執行
					SendLog = SendLogExecute;
					break;

				case LogMode.Off:
					// 空関数とすることで、ロガー処理を回避する
					SendLog = (LogLevel level, string message, int targetStackFrame) => { };
					// The no-op ignores all three arguments, so OutputLogMessage becomes almost
					// free while logging is off.
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// ロガー変更関数ポインタ
		/// </summary>
		private delegate void SendLogHandler(LogLevel level, string message, int targetStackFrame = 1);
		
		/// <summary>
		/// ロガー関数ポインタ
		/// デフォルトはロガー有効
		/// </summary>
		private static SendLogHandler SendLog = SendLogExecute;

		/// <summary>
		/// ロガー処理
		/// </summary>
		/// <param name="level"></param>
		/// <param name="message"></param>
		/// <param name="targetStackFrame"></param>
		private static void SendLogExecute(LogLevel level, string message, int targetStackFrame)
		{
			// ログ出力場所の特定情報を取得、格納
			var stack = new StackTrace(true).GetFrame(targetStackFrame);
			// Frame 0 is SendLogExecute and frame 1 is OutputLogMessage. The default
			// targetStackFrame of 1 arrives here as 2, which names OutputLogMessage's caller.
			// NoInlining keeps frame 1 from being merged away.
			var methodInfo = stack.GetMethod();
			
			// Queに追加
			LogQueManage.AddMessage(new LogMessageData()
			{
				CommandId = LogCommandId.OutputLog,
				Time = DateTime.Now,
				Message = message,
				Level = level,
				Line = stack.GetFileLineNumber(),
				MethodName = methodInfo.Name,
				FileName = stack.GetFileName(),
				ClassName = methodInfo.ReflectedType.Name,
				ThreadID = Thread.CurrentThread.ManagedThreadId,
			});
		}

		/// <summary>
		/// 指定レベルのログをQueに追加
		/// </summary>
		/// <param name="level"></param>
		/// <param name="message"></param>
		/// <param name="targetStackFrame"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OutputLogMessage(LogLevel level, string message, int targetStackFrame = 1)
		{
			// このクラスを挟むため、targetStackFrame+1
			SendLog(level, message, targetStackFrame + 1);
		}
	}
}
