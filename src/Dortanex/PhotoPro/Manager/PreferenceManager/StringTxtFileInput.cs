/*
 * Loads a tab-separated text file of display strings into a caller's Hashtable, keyed by each
 * line's first column, with a StringTxtData record as each value. StringTxtFileInput must first be
 * given a file path and a font lookup table through initialize. readValue then parses each
 * non-empty line: it looks up the font by the second column, decodes a six-hex-digit colour,
 * unescapes the text and copies two shortcut fields. If an exception is thrown while reading, both
 * the caller's table and the font table are cleared and false is returned.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Text;

namespace Dortanex.PhotoPro.Manager.PreferenceManager
{
	//****************************************************************************

	/*******************************************************************/
	/*!
	 * StringTxt‚ɏo—Í‚·‚éˆê•¶ƒf[ƒ^
	 */
	/*******************************************************************/
	public class StringTxtData
	{
		//****************************************************************************
		#region static

		#endregion //static
		//****************************************************************************
		#region member

		private String m_textID;
		private String m_fontID;
		private String m_text;
		private String m_shortcutKey1;
		private String m_shortcutKey2;
		private Color m_color;
		private Font m_font;
		#endregion //member
		//****************************************************************************
		#region constract

		/*!
		 * @brief	—óÓØÝ½Ä
		 */
		public StringTxtData()
		{
			this.m_textID = null;
			this.m_fontID = null;
			this.m_text = null;
			// Color.FromArgb with three arguments sets alpha to 255, so an entry with no colour
			// column defaults to opaque black.
			this.m_color = Color.FromArgb(0, 0, 0);
			this.m_font = null;
			this.m_shortcutKey1 = null;
			this.m_shortcutKey2 = null;
			
		}

		#endregion //constract
		//****************************************************************************
		#region method
		#region Property

		public String TextID
		{
			get { return m_textID; }
			set { m_textID = value; }
		}

		public String FontID
		{
			get { return m_fontID; }
			set { m_fontID = value; }
		}

		public String Text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public Color StringColor
		{
			get { return m_color; }
			set { m_color = value; }
		}

		public Font StringFont
		{
			get { return m_font; }
			set { m_font = value; }
		}

		public String ShortcutKey1
		{
			get { return m_shortcutKey1; }
			set { m_shortcutKey1 = value; }
		}

		public String ShortcutKey2
		{
			get { return m_shortcutKey2; }
			set { m_shortcutKey2 = value; }
		}

		#endregion //Property
		
		#endregion //method		
		
	}

	//****************************************************************************

	/*******************************************************************/
	/*!
	* StringTxtFileInput - pp_maintenance.ini‚Ìò”Ý
	*/
	/*******************************************************************/
	class StringTxtFileInput
	{
		//****************************************************************************
		#region static

		#endregion //static
		//****************************************************************************
		#region member
		private String m_path;
		/// <summary>
		/// The caller's font table is stored by reference, so clearing it in readValue empties the
		/// caller's own table.
		/// </summary>
		private Hashtable m_hashTableFontData;

		#endregion //member
		//****************************************************************************
		#region constract

		/*!
		 * @brief	—óÓØÝ½Ä
		 */
		public StringTxtFileInput()
		{
			this.m_path = null;
			this.m_hashTableFontData = null;
			
		}

		#endregion //constract
		//****************************************************************************
		#region method
		/*!
		 * @brief		initialize - ºÌÞ»²Ý½²Ý½Ä×ÓÀib
		 * @param		path							ÃÞ½à½Ý—p
		 * @param		hashTableFontData				Ì«ÝÄÌÞÀÙ½Êß°À
		 * @return		Ttue/False						ÊÞ°À‚ª‚·‚×‚Ä­‚È‚¯‚êÎTrue
		 *                                          ’Êí‚Íã‹LˆÈŠO‚ÍFalse
		 */
		public bool initialize(String path
							, Hashtable hashTableFontData)
		{
			//“ü—Íï‚ðƒ`ƒFƒbƒN
			if (String.IsNullOrEmpty(path) || hashTableFontData == null)
			{
				// Bad arguments return early, leaving any earlier path and table in place.
				return false;
			}
			this.m_path = path;
			this.m_hashTableFontData = hashTableFontData;

			// readValue depends on this call; without it m_path is null, File.Exists(null) returns
			// false and nothing is read.
			return true;
		}

		/*!
		 * @brief		¸×½¯Ìß¸Äˆê•¶t@C“ǂݍž‚݁ib
		 * @param		hashTable							Šm”FóÝ½Ä°É“²Ýß¸Ý‚ÎË°À°³½Ü
		 * @return		Ttue/False							³íçÀ²
		 *                                              Œ»óÝ×²ÝÌßÙ(ÏØ‚è)‹—Ä‚¹‚ÎˆÙí•Ô‚µ‚Ü‚·
		 */
		public bool readValue(ref Hashtable hashTable)
		{
			String str;	
			StreamReader streamReader = null;

			//Ì§²Ù‚ª‚È‚¯‚ê‚ÎFalse
			if (!File.Exists(m_path))
			{
				return false;
			}
			//Ì§²Ù“ÇÝž‚Ýib
			try
			{
				// The stream is decoded as UTF-16 little-endian unless the file starts with a byte
				// order mark that says otherwise.
				streamReader = new StreamReader(m_path,Encoding.Unicode);
				// Peek returns -1 only at end of stream, so every line is visited, including the
				// last one without a newline.
				while(streamReader.Peek() >= 0)
				{
					//Ò××²Ý—pÌ§²Ù“ÇÝž‚Ýib
					str = streamReader.ReadLine();
					// Only zero-length lines are skipped; a line of spaces still becomes an entry
					// keyed by that text.
					if(str.Length > 0)
					{
						//ƒ^ƒuSplit
						string[] sArray = str.Split('\t');
						StringTxtData stringTxtData = new StringTxtData();

						// Extra columns past the sixth are ignored; missing trailing columns keep
						// the constructor defaults.
						for(int i=0; i<sArray.Length; i++)
						{
							switch(i)
							{
								case 0:
									//HashTableÌ§¨®³Ìßª²ÄØ‚Æ‚»‚êˆÈŠO
									//di‚ÉÊÞ°À‚Ì¿ª¯½¤²Ìßª²¯½Ì¤ÃÞ½Ì§²ÙÌßÙ‚ª‚ ‚é‚½‚ßj
									//°½Ä”­sƒ‚ƒWƒ…[ƒ‹ID‚Ì¸×½Ê’u
									stringTxtData.TextID = sArray[i];
									break;
								case 1:
									//°½Ä”­s•¶Žš·ÀÞID‚Ì¸×½Ê’u		
									stringTxtData.FontID = sArray[i];
									
									// The Hashtable indexer returns null for an unknown key, so an
									// unmatched font ID gives a null StringFont rather than an
									// error.
									stringTxtData.StringFont = (Font)m_hashTableFontData[stringTxtData.FontID];
								
									break;
								case 2:
									//°½Ä”­sÌÞÝ·ÊðF‚Ì¸×½Ê’u
									int blue = System.Convert.ToInt32(sArray[i].Substring(0, 2), 16);
									int green = System.Convert.ToInt32(sArray[i].Substring(2, 2), 16);
									int red = System.Convert.ToInt32(sArray[i].Substring(4, 2), 16);
									stringTxtData.StringColor = Color.FromArgb(red, green, blue);
									break;
								case 3:
									//°½Ä”­sîÝÄÞÍÞÝ‚Ì¸×½Ê’u
									stringTxtData.Text = Regex.Unescape(sArray[i]);
									break;
								case 4:
									//°½Ä”­sÏ°½º¯ÌßÜ°1‚Ì¸×½Ê’u
									stringTxtData.ShortcutKey1 = sArray[i];
									break;
								case 5:
									//°½Ä”­sÏ°½º¯ÌßÜ°2‚Ì¸×½Ê’u
									stringTxtData.ShortcutKey2 = sArray[i];
									break;
								default:
									//‚»‚êˆÈŠO
									break;
							}
						}
						// Add throws on a key already in the table, from this file or from the
						// caller, which aborts the whole load through the catch.
						hashTable.Add(sArray[0], stringTxtData);
					}
				}
			}
			catch (Exception)
			{
				//Ìß°À•‚‚«ž‚Ý–Í‚ß‚éß¸×EÄÞéß¸Ý‚ª‚·‚é‚½‚ßXϯ¾¸·×‚ĵØ‚é
				hashTable.Clear();
				// The font table is cleared along with the results, so a failed load also empties
				// the table shared with the caller.
				m_hashTableFontData.Clear();
				return false;
			}
			finally
			{
				if (streamReader != null)
				{
					// The reader is closed on both the success and failure paths.
					streamReader.Close();
				}
			}
			// An existing file with no non-empty lines still returns true and adds nothing.
			return true;
		}

		#endregion //method

	}

	//****************************************************************************

}
