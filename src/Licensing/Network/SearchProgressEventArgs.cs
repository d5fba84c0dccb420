using System;
using System.Runtime.CompilerServices;
using com.garravan.Client.Encryption;

namespace com.garravan.Client.Licensing.Network
{
    /// <summary>
    /// Provides data for the <see cref="LicenseFileSearch.ProgressChanged">ProgressChanged</see> event from 
    /// a <see cref="LicenseFileSearch">LicenseFileSearch</see> component.
    /// </summary>
    public class SearchProgressEventArgs : EventArgs
    {
        #region Variables

        private int progressPercentage;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of the SearchProgressEventArgs class with the specified progress percentage.
        /// </summary>
        /// <param name="progressPercentage">The progress percentage of a background operation</param>
        public SearchProgressEventArgs(int progressPercentage)
        {
            this.progressPercentage = progressPercentage;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating the progress percentage for an asynchronous search operation.
        /// </summary>
        public int ProgressPercentage
        {
            get { return this.progressPercentage; }
        }

        #endregion
    }
}
