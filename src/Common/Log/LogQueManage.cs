using System.Collections.Concurrent;

namespace Common.Log
{
	/// <summary>
	/// ログキュー管理クラス
	/// </summary>
	public static class LogQueManage
	{
		/// <summary>
		/// 非同期Que
		/// </summary>
		private static BlockingCollection<LogMessageData> Que;

		/// <summary>
		/// 非同期Queインスタンス取得
		/// </summary>
		/// <returns></returns>
		private static BlockingCollection<LogMessageData> GetQue()
		{
			if (Que == null)
			{
				// 最大10000件キューイングする
				System.Threading.Interlocked.CompareExchange(ref Que, new BlockingCollection<LogMessageData>(new ConcurrentQueue<LogMessageData>() , 10000), null);
			}

			// Que is created lazily with a bound of 10000, so Add blocks the caller once that many
			// messages are waiting.
			return Que;
		}

		/// <summary>
		/// ログ出力コマンド数取得
		/// </summary>
		/// <returns></returns>
		public static int GetCommandNum()
		{
			return GetQue().Count;
		}

		/// <summary>
		/// ログ出力コマンドを非同期Queに追加
		/// </summary>
		/// <param name="data"></param>
		public static void AddMessage(LogMessageData data)
		{
			GetQue().Add(data);
		}

		/// <summary>
		/// 開放処理
		/// </summary>
		public static void Dispose()
		{
			// Stop calls this only after the worker task has finished; the next AddMessage creates
			// a new queue.
			Que.Dispose();
			Que = null;
		}

		/// <summary>
		/// 非同期Queにログ出力コマンドが追加されるまで待機し、追加され次第返却する
		/// </summary>
		/// <returns></returns>
		public static LogMessageData WaitMessageInfinite()
		{
			LogMessageData data;
			// A timeout of -1 waits with no limit, and the method returns null only if the take
			// fails.
			GetQue().TryTake(out data , -1);
			return data;
		}
	}
}
