using System;

namespace com.garravan.Client.Licensing.Network
{
    /// <summary>
    /// Provides data for the <see cref="LicenseFileSearch.SearchCompleted">SearchCompleted</see> 
    /// event from a <see cref="LicenseFileSearch">LicenseFileSearch</see> component.
    /// </summary>
    public class SearchCompletedEventArgs : EventArgs
    {
        #region Variables

        /// <summary>
        /// Assigned only in the constructor, so every handler of one SearchCompleted event sees the
        /// same fixed result.
        /// </summary>
        private bool seatOpened;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of the SearchComplete class with the specified value indicating whether the seat was opened
        /// </summary>
        /// <param name="seatOpened">Whether the search was able to open the seat</param>
        public SearchCompletedEventArgs(bool seatOpened)
        {
            this.seatOpened = seatOpened;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether the search was able to open the license seat
        /// </summary>
        public bool SeatOpened
        {
            // There is no setter, so a handler cannot change the outcome seen by handlers that run
            // after it.
            get { return this.seatOpened; }
        }

        #endregion
    }
}
