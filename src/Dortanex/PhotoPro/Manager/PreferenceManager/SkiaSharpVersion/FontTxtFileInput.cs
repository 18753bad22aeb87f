/*
 * Loads a font table from a text file: initialize stores the path, and readValue then turns each
 * non-empty line into a key mapped to a Font.
 */
using System;
using System.IO;
using Microsoft.Maui;
using System.Collections;
using System.Text;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.PreferenceManager
{
    class FontTxtFileInput
    {
        private String m_path = null;

        public FontTxtFileInput()
        {
            m_path = null;
        }

        /// <summary>
        /// A null or empty path is rejected and the previous path is kept.
        /// </summary>
        public bool initialize(string path)
        {
	        if (string.IsNullOrEmpty(path))
	        {
		        return false;
	        }

	        m_path = path;

	        return true;
        }

        public bool readValue(ref Hashtable hashTable)
        {
	        if (!File.Exists(m_path))
	        {
		        return false;
	        }

	        StreamReader sr = null;

	        try
	        {
		        // Create an instance of StreamReader to read from a file.
		        sr = new StreamReader(m_path, Encoding.Unicode);
		        while (sr.Peek() >= 0)
		        {
			        String txtLine;
			        String[] aryLine;

			        txtLine = sr.ReadLine();
			        if (txtLine.Length > 0)
			        {
				        // Fields are key, size and font name, so "Title\t12\tArial" maps Title to
				        // Arial at size 12.
				        aryLine = txtLine.Split('\t');

				        float fontSize = 8.0f;
				        DortanexPhotoProUtility.floatParse(aryLine[1], ref fontSize);
				        Font font = Font.OfSize(aryLine[2], fontSize);
				        hashTable.Add(aryLine[0], font);
			        }
		        }
	        }
	        catch (Exception)
	        {
		        // Fewer than three fields or a repeated key throws, and clearing here also drops
		        // entries added earlier, including any the caller passed in.
		        hashTable.Clear();
		        return false;
	        }
	        finally
	        {
		        if (sr != null)
		        {
			        sr.Close();
		        }
	        }

	        return true;
        }
    };  // class
}
