#if MAC
using AppKit;
#endif

using Microsoft.Maui;
using Microsoft.Maui.Graphics;

namespace Dortanex.PhotoPro.Manager.PreferenceManager
{
	public class StringTxtData
	{
		private string m_textID;
		private string m_fontID;
		private string m_text;
		private string m_shortcutKey1;
		private string m_shortcutKey2;
		private Color m_color;
		private Microsoft.Maui.Font m_font;

		public StringTxtData()
		{
			this.m_textID = null;
			this.m_fontID = null;
			this.m_text = null;
			this.m_color = Colors.Black;
			this.m_font = Microsoft.Maui.Font.Default;
			this.m_shortcutKey1 = null;
			this.m_shortcutKey2 = null;
		}

		public string TextID
		{
			set
			{
				this.m_textID = value;
			}
			get
			{
				return this.m_textID;
			}
		}

		public string FontID
		{
			set
			{
				this.m_fontID = value;
			}
			get
			{
				return this.m_fontID;
			}
		}

		public string Text
		{
			set
			{
				this.m_text = value;
			}
			get
			{
				return this.m_text;
			}
		}

		public Color StringColor
		{
			set
			{
				this.m_color = value;
			}
			get
			{
				return this.m_color;
			}
		}

		public Microsoft.Maui.Font StringFont
		{
			set
			{
				this.m_font = value;
			}
			get
			{
				return this.m_font;
			}
		}

		public string ShortcutKey1
		{
			set
			{
				this.m_shortcutKey1 = value;
			}
			get
			{
				return this.m_shortcutKey1;
			}
		}

		public string ShortcutKey2
		{
			set
			{
				this.m_shortcutKey2 = value;
			}
			get
			{
				return this.m_shortcutKey2;
			}
		}
	}
}
