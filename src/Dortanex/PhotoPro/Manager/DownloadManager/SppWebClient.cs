/*
 * Extends WebClient so each request it builds gets a configurable timeout.
 */
namespace Dortanex.PhotoPro.Manager.DownloadManager
{
    using System.Net;

    /// <summary>
    /// Wrapper for the .NET webclient
    /// </summary>
    public class SppWebClient : WebClient
    {
        #region Fields

        /// <summary>
        /// Milliseconds, as WebRequest.Timeout expects; 5000 gives five seconds unless changed.
        /// </summary>
        private int timeout = 5000;

        #endregion

        #region Properties

        public int Timeout
        {
            set
            {
                this.timeout = value;
            }

            get
            {
                return this.timeout;
            }
        }

        #endregion

        #region Methods

        protected override WebRequest GetWebRequest(System.Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            // The timeout is copied when the request is created, so changing Timeout affects only
            // requests started afterwards.
            request.Timeout = this.timeout;
            return request;
        }
        #endregion
    }
}
