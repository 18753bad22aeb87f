using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

#if MAC
using AppKit;
#endif

namespace Dortanex.PhotoPro.Manager.PreferenceManager
{
	internal class StringTxtFileInput
	{
		private string m_path;
		private Hashtable m_hashTableFontData;

		public StringTxtFileInput()
		{
			this.m_path = null;
			this.m_hashTableFontData = null;
		}

		public bool initialize(string path, Hashtable hashTableFontData)
		{
			if (string.IsNullOrEmpty(path) || hashTableFontData == null)
			{
				return false;
			}

			m_path = path;
			m_hashTableFontData = hashTableFontData;

			return true;
		}

		public bool readValue(ref Hashtable hashTable)
		{
			StreamReader streamReader = null;
			if ((System.IO.File.Exists(this.m_path) == false))
			{
				return false;
			}

			try
			{
				streamReader = new StreamReader(m_path, Encoding.Unicode);
				while (streamReader.Peek() >= 0)
				{
					string line = streamReader.ReadLine();
					if (line.Length > 0)
					{
						string[] aryLine = line.Split('\t');
						StringTxtData stringTxtData = new StringTxtData();
						for (int i = 0; i < aryLine.Length; i++)
						{
							switch (i)
							{
								case 0:
									stringTxtData.TextID = aryLine[i];
									break;
								case 1:
									stringTxtData.FontID = aryLine[i];
									if (stringTxtData.FontID != "0000" && this.m_hashTableFontData.ContainsKey(stringTxtData.FontID))
									{
										stringTxtData.StringFont = (Microsoft.Maui.Font)this.m_hashTableFontData[stringTxtData.FontID];
									}
									break;
								case 2:
									int b = Convert.ToInt32(aryLine[i].Substring(0, 2), 16);
									int g = Convert.ToInt32(aryLine[i].Substring(2, 2), 16);
									int r = Convert.ToInt32(aryLine[i].Substring(4, 2), 16);
									stringTxtData.StringColor = Microsoft.Maui.Graphics.Color.FromRgb(r, g, b);
									break;
								case 3:
									stringTxtData.Text = Regex.Unescape(aryLine[i]);
									break;
								case 4:
									stringTxtData.ShortcutKey1 = aryLine[i];
									break;
								case 5:
									stringTxtData.ShortcutKey2 = aryLine[i];
									break;
							}
						}
						hashTable.Add(aryLine[0], stringTxtData);
					}
				}
			}
			catch (Exception)
			{
				hashTable.Clear();
				this.m_hashTableFontData.Clear();
				return false;
			}
			finally
			{
				if (streamReader != null)
				{
					streamReader.Close();
				}
			}

			return true;
		}
	}
}
