/*
 * Reads a text file into a string dictionary by pairing key lines with value lines. A line whose
 * first ')' comes after position 0 supplies a key, and any other non-empty line supplies a value.
 * Each completed pair is added to infoDic. initialize must store a path before readValue is
 * called, and the dictionary is never cleared, so entries build up over repeated reads.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Dortanex.PhotoPro.Manager.DownloadManager
{
    internal class UpdInoATxtFileInput
    {
        Dictionary<string, string> m_infoDic = new Dictionary<string, string>();

        string m_path;

        public UpdInoATxtFileInput()
        {
            m_path = null;
        }

        public Dictionary<string, string> infoDic
        {
            get
            {
                return m_infoDic;
            }
            set
            {
                m_infoDic = value;
            }
        }

        /// <summary>
        /// Only records the path; a null or empty path is rejected and leaves any earlier path in
        /// place.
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

        public bool readValue()
        {
            // This also covers the case where initialize was never called, since m_path is then
            // null.
            if (!File.Exists(m_path))
            {
                return false;
            }

            StreamReader stream = null;
            try
            {
                stream = new StreamReader(m_path);

                string key = null;
                string value = null;

                while (stream.Peek() >= 0)
                {
                    string strLine = stream.ReadLine();
                    if (0 < strLine.Length)
                    {
                        int indexKey = strLine.IndexOf(')');
                        if (0 < indexKey)
                        {
                            // For "(ab)" the first ')' is at 3, so the key is "ab": the first
                            // character is skipped and anything after ')' is dropped; a line
                            // starting with ')' is taken as a value.
                            key = strLine.Substring(1, indexKey - 1);
                        }
                        else
                        {
                            value = strLine;
                        }

                        if (key != null && value != null)
                        {
                            // Add throws on a repeated key, so the catch returns false and the
                            // pairs added before it stay.
                            m_infoDic.Add(key, value);

                            key = null;
                            value = null;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return true;
        }
    }
}
