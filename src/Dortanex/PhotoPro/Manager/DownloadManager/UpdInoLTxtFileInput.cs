/*
 * Reads a key=value text file and keeps two settings from it: REV as an integer revision and PATH
 * as a location from which a file name is also derived. initialize stores the file path, readValue
 * parses the file, and the Rev, Path and FileName properties expose the results. When a key
 * repeats, its last valid line wins.
 */
using System;
using System.IO;

namespace Dortanex.PhotoPro.Manager.DownloadManager
{
    internal class UpdInoLTxtFileInput
    {
        int     m_Rev;
        string  m_zipFileUrl;
        string  m_zipFileName;

        string m_path;

        private const string UPDINFO_L_REV = "REV";
        private const string UPDINFO_L_PATH = "PATH";

        public UpdInoLTxtFileInput()
        {
            m_Rev = 0;

            m_zipFileUrl = null;
            m_zipFileName = null;

            m_path = null;
        }

        public int Rev
        {
            get
            {
                return m_Rev;
            }
            set
            {
                m_Rev = value;
            }
        }

        public string Path
        {
            get
            {
                return m_zipFileUrl;
            }
            set
            {
                m_zipFileUrl = value;
            }
        }

        public string FileName
        {
            get
            {
                return m_zipFileName;
            }
            set
            {
                m_zipFileName = value;
            }
        }

        public bool initialize( string path )
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            m_path = path;
            return true;
        }

        public bool readValue()
        {
            if (!File.Exists(m_path))
            {
                return false;
            }

            StreamReader stream  = null;
            try
            {
                stream = new StreamReader(m_path);

                while (stream.Peek() >= 0)
                {
                    string strLine = stream.ReadLine();
                    if ( strLine.Length > 0 )
                    {
                        // Lines without '=' or starting with it are skipped; the key is everything
                        // before the first '=', so "REV=12" gives key "REV" and value "12".
                        int indexKey = strLine.IndexOf('=');
                        if (0 < indexKey )
                        {
                            string strKey = strLine.Substring(0, indexKey);

                            if (strKey.CompareTo(UPDINFO_L_REV) == 0)
                            {
                                string strValue = strLine.Substring(indexKey + 1 );
                                // A REV value that is not an integer stops the read with false,
                                // and TryParse has then already set m_Rev to 0.
                                bool retrun = int.TryParse(strValue, out m_Rev);
                                if( !retrun )
                                {
                                    return false;
                                }
                            }
                            else if (strKey.CompareTo(UPDINFO_L_PATH) == 0)
                            {
                                string strValue = strLine.Substring(indexKey + 1);
                                // The first and last characters are dropped, so "\"dl/a.zip\""
                                // becomes dl/a.zip and FileName a.zip; values of two characters or
                                // fewer leave both fields unchanged.
                                if (strValue.Length > 2)
                                {
                                    m_zipFileUrl = strValue.Substring(1, strValue.Length - 2);

                                    m_zipFileName = System.IO.Path.GetFileName(m_zipFileUrl);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any read error also returns false, and settings parsed from earlier lines stay
                // in the fields.
                return false;
            }
            finally
            {
                if( stream != null )
                {
                    stream.Close();
                }
            }

            return true;
        }
    }
}
