using System;
using System.Collections.Generic;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// SPPASection read process class
    /// </summary>
    public class FileIOSPPASection
    {
        /// <summary>
        /// SPPASection reading process
        /// </summary>
        /// <param name="fileRead">Reading instance</param>
        /// <param name="propOffset">SPPASection header offset</param>
        /// <param name="ifd">SPPASection to be read</param>
        /// <returns>Processing end code</returns>
        public EmReturn readSPPASection(FileIOReadWrite fileRead, uint propOffset, Ifd ifd)
        {
            return EmReturn.OK;
        }
        
        /// <summary>
        /// SPPASection header reading processing
        /// </summary>
        /// <param name="fileRead">Reading instance</param>
        /// <param name="propOffset">Read progress holder</param>
        /// <param name="ifd">Instance of SPPASection of read destination</param>
        /// <returns>Processing end code</returns>
        private EmReturn readSPPAHeader(FileIOReadWrite fileRead, uint propOffset, Ifd ifd)
        {
            return EmReturn.OK;
        }

        /// <summary>
        /// SPPA List processing
        /// </summary>
        /// <param name="fileRead">Reading instance (pointer to SPPA list)</param>
        /// <param name="entriesNumber">Number of SPPA list entries</param>
        /// <param name="listIfd">Reading entry area</param>
        /// <returns>Processing end code</returns>
        private EmReturn readSPPAList(FileIOReadWrite fileRead, uint entriesNumber, List<Ifd> listIfd)
        {
            return EmReturn.OK;
        }

        /// <summary>
        /// SPPASection data reading processing
        /// </summary>
        /// <param name="fileRead">Reading instance</param>
        /// <param name="propOffset">SPPASection header offset</param>
        /// <param name="ifd">SPPASection to be read</param>
        /// <returns>Processing end code</returns>
        private EmReturn readSPPAValue(FileIOReadWrite fileRead, uint propOffset, Ifd ifd)
        {
            return EmReturn.OK;
        }

        /// <summary>
        /// Buffer reading
        /// </summary>
        /// <param name="fileRead">Reading instance</param>
        /// <param name="offset">Buffer acquisition destination offset</param>
        /// <param name="strBuf">Target string buffer</param>
        /// <returns>Processing end code</returns>
        private EmReturn readString(FileIOReadWrite fileRead, uint offset, ref string strBuf)
        {
            return EmReturn.OK;
        }
    }
}
