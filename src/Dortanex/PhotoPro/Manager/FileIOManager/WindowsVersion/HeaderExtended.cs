/*
 * Serializable holder of an IfdEntry list; listIfd returns that same list, so callers change it
 * directly.
 */
using System;
using System.Collections.Generic;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    [Serializable]
    public class HeaderExtended
    {
        private List<IfdEntry> m_IFD = new List<IfdEntry>();
        public List<IfdEntry> listIfd { get { return m_IFD; } }
    }
}
