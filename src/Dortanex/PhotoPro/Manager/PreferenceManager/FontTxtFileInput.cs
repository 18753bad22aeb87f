/*
 * Loads font settings from a UTF-16 text file into a caller's hashtable. Each key is a line's
 * first tab-separated field, and each value is a Font made from the third field's family and the
 * second field's size. initialize must succeed first to set the path that readValue opens.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Dortanex.PhotoPro.Common;
using System.Drawing;

namespace Dortanex.PhotoPro.Manager.PreferenceManager
{
	/// <summary>
	/// FontTxtFileInput
	/// フォント設定ファイルから設定を読み込むクラスです
	/// </summary>
	internal class FontTxtFileInput
	{
		private String m_path;

		/// <summary>
		/// constructor
		/// </summary>
		public FontTxtFileInput() 
		{
			m_path = null;
		}

		/// <summary>
		/// Initializer
		/// </summary>
		/// <param name="path">設定取得ファイルのパス（絶対パス）＋ファイル名</param>
		public bool initialize(String path)
		{
			if(String.IsNullOrEmpty(path))
				return false;

			m_path = path;

			return true;
		}

		public bool readValue(ref Hashtable hashTable)
		{
			if(!File.Exists(m_path))
				return false;

			StreamReader sr = null;
			try
			{
				sr = new StreamReader(m_path, Encoding.Unicode);

				while (sr.Peek() >= 0) 
				{
					string str = sr.ReadLine();
					if(str.Length > 0)
					{
						string[] parameter = str.Split('\t');
						// Starting size handed to floatParse by ref.
						float size = 8f;
						DortanexPhotoProUtility.floatParse(parameter[1],ref size);
						Font font = new Font(parameter[2], size);

						// A repeated key makes Add throw, so the catch empties the table and
						// returns false.
						hashTable.Add(parameter[0], font);
					}
				}
			}
			catch(Exception)
			{
				// Clears the whole table, including entries present before the call.
				hashTable.Clear();
				return false;
			}
			finally
			{
				if (sr != null)
					sr.Close();
			}

			return true;
		}
	}
}
