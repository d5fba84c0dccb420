namespace com.garravan.Client.Licensing.Network {
	public class NetworkSemaphore {
		private com.garravan.Client.Utils.FileLock _fileLock;
		private System.IO.FileInfo[] _semaphoreFiles;
		private string _semaphorePath;
		private string _semaphorePrefix;
		private string _semaphoreFileName;
		private string _serverName;
		private bool _isOpen;
		private int _seatsTotal;
		private LicenseError _lastError;
		private System.ComponentModel.BackgroundWorker _validationWorker;
		private bool _runValidationThread;
		private int _validationThreadInterval;
		private bool _validationCancelled;
		private System.ComponentModel.BackgroundWorker _searchWorker;
		private bool _seatFound;
		private System.ComponentModel.BackgroundWorker _cleanupWorker;
		private bool _runCleanupThread;
		private int _cleanupThreadInterval;
		/// <summary>
		/// This is the supporting field for the <see cref="SearchProgress"/> event.
		/// </summary>
		private SearchProgressEventHandler _searchProgressHandler;
		/// <summary>
		/// This event occurs during a call to <see cref="Search()"/>.
		/// </summary>
		public event SearchProgressEventHandler SearchProgress {
			add {
				SearchProgressEventHandler eventHandler;
				SearchProgressEventHandler eventHandler2 = _searchProgressHandler;
				do {
					eventHandler = eventHandler2;
					eventHandler2 = System.Threading.Interlocked.CompareExchange(ref _searchProgressHandler, (SearchProgressEventHandler)System.Delegate.Combine(eventHandler, value), eventHandler2);
				} while (eventHandler2 != eventHandler);
			}
			remove {
				SearchProgressEventHandler eventHandler;
				SearchProgressEventHandler eventHandler2 = _searchProgressHandler;
				do {
					eventHandler = eventHandler2;
					eventHandler2 = System.Threading.Interlocked.CompareExchange(ref _searchProgressHandler, (SearchProgressEventHandler)System.Delegate.Remove(eventHandler, value), eventHandler2);
				} while (eventHandler2 != eventHandler);
			}
		}
		/// Private method for raising the <see cref="SearchProgress"/> event.
		private void OnSearchProgress(SearchProgressEventArgs eventArgs) {
			if (_searchProgressHandler != null) {
				_searchProgressHandler(this, eventArgs);
			}
		}
		/// <summary>
		/// This is the supporting field for the <see cref="SearchCompleted"/> event.
		/// </summary>
		private SearchCompletedEventHandler _searchCompletedHandler;
		/// <summary>
		/// This event occurs after a call to <see cref="Search()"/> has completed
		/// searching for free or stale seats.
		/// </summary>
		public event SearchCompletedEventHandler SearchCompleted {
			add {
				SearchCompletedEventHandler eventHandler;
				SearchCompletedEventHandler eventHandler2 = _searchCompletedHandler;
				do {
					eventHandler = eventHandler2;
					eventHandler2 = System.Threading.Interlocked.CompareExchange(ref _searchCompletedHandler, (SearchCompletedEventHandler)System.Delegate.Combine(eventHandler, value), eventHandler2);
				} while (eventHandler2 != eventHandler);
			}
			remove {
				SearchCompletedEventHandler eventHandler;
				SearchCompletedEventHandler eventHandler2 = _searchCompletedHandler;
				do {
					eventHandler = eventHandler2;
					eventHandler2 = System.Threading.Interlocked.CompareExchange(ref _searchCompletedHandler, (SearchCompletedEventHandler)System.Delegate.Remove(eventHandler, value), eventHandler2);
				} while (eventHandler2 != eventHandler);
			}
		}
		/// Private method for raising the <see cref="SearchCompleted"/> event.
		private void OnSearchCompleted(SearchCompletedEventArgs eventArgs) {
			if (_searchCompletedHandler != null) {
				_searchCompletedHandler(this, eventArgs);
			}
		}
		/// <summary>
		/// This is the supporting field for the <see cref="Invalid"/> event.
		/// </summary>
		private InvalidEventHandler _invalidHandler;
		/// <summary>
		/// This event occurs when the object is no longer valid, such as
		/// when the semaphore file is deleted by an external process.
		/// </summary>
		public virtual event InvalidEventHandler Invalid {
			add {
				InvalidEventHandler eventHandler;
				InvalidEventHandler eventHandler2 = _invalidHandler;
				do {
					eventHandler = eventHandler2;
					eventHandler2 = System.Threading.Interlocked.CompareExchange(ref _invalidHandler, (InvalidEventHandler)System.Delegate.Combine(eventHandler, value), eventHandler2);
				} while (eventHandler2 != eventHandler);
			}
			remove {
				InvalidEventHandler eventHandler;
				InvalidEventHandler eventHandler2 = _invalidHandler;
				do {
					eventHandler = eventHandler2;
					eventHandler2 = System.Threading.Interlocked.CompareExchange(ref _invalidHandler, (InvalidEventHandler)System.Delegate.Remove(eventHandler, value), eventHandler2);
				} while (eventHandler2 != eventHandler);
			}
		}
		/// Private method for raising the <see cref="Invalid"/> event.
		private void OnInvalid(System.EventArgs eventArgs) {
			if (_invalidHandler != null) {
				_invalidHandler(this, eventArgs);
			}
		}
		/// <summary>
		/// Represents the method that will handle the <see cref="Invalid"/> event of the <see cref="NetworkSemaphore"/> class.
		/// </summary>
		public delegate void InvalidEventHandler(object sender, System.EventArgs e);
		/// <summary>
		/// Represents the method that will handle the <see cref="SearchCompleted"/> event of the <see cref="NetworkSemaphore"/> class.
		/// </summary>
		public delegate void SearchCompletedEventHandler(object sender, SearchCompletedEventArgs e);
		/// <summary>
		/// Represents the method that will handle the <see cref="SearchProgress"/> event of the <see cref="NetworkSemaphore"/> class.
		/// </summary>
		public delegate void SearchProgressEventHandler(object sender, SearchProgressEventArgs e);
		/// <summary>
		/// Initialize a new instance of the <see cref="NetworkSemaphore"/> class.
		/// </summary>
		/// <param name="semaphoreDirectory">The full pathname of the directory that File Lock files will be searched for.</param>
		/// <param name="semaphorePrefix">The case insensitive prefix that identifies File Lock files.</param>
		/// <param name="seatsTotal">The total number of seats.</param>
		/// <param name="runValidationThread">Indicates whether or not to run a thread that periodically 
		/// validates the semaphore file.</param>
		/// <param name="validationThreadInterval">The length of time that the <i>validation thread</i> 
		/// must wait until it validates the semaphore file.</param>
		/// <param name="runCleanupThread">Indicates whether or not to run a thread that periodically 
		/// searches for and cleans up missing or stale client semaphore files.</param>
		public NetworkSemaphore(string semaphoreDirectory, string semaphorePrefix, int seatsTotal, bool runValidationThread, int validationThreadInterval, bool runCleanupThread) {
			_semaphorePath = "";
			_semaphorePrefix = "";
			_semaphoreFileName = "";
			_serverName = "";
			_lastError = new LicenseError(LookupTables.GetInt(0));
			_validationThreadInterval = LookupTables.GetInt(41);
			_cleanupThreadInterval = LookupTables.GetInt(41);
			if (!System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)) {
				throw new System.PlatformNotSupportedException();
			}
			_semaphorePath = com.garravan.Client.Utils.IOHelper.ToUncPath(semaphoreDirectory);
			if (semaphoreDirectory.IndexOf(StringResources.LookupString(802)) == 0) {
				string pathRoot = System.IO.Path.GetPathRoot(_semaphorePath);
				_serverName = pathRoot.Remove(pathRoot.LastIndexOf(StringResources.LookupString(805)));
				_serverName = _serverName.Replace(StringResources.LookupString(802), "");
			}
			if (string.IsNullOrEmpty(semaphorePrefix)) {
				_semaphorePrefix = StringResources.LookupString(807);
			} else {
				_semaphorePrefix = semaphorePrefix;
			}
			_seatsTotal = seatsTotal;
			_validationThreadInterval = validationThreadInterval;
			_searchWorker = new System.ComponentModel.BackgroundWorker();
			_searchWorker.DoWork += SeatWorker_DoWork;
			_searchWorker.WorkerSupportsCancellation = true;
			_searchWorker.RunWorkerCompleted += SeatWorker_RunWorkerCompleted;
			_searchWorker.WorkerReportsProgress = true;
			_searchWorker.ProgressChanged += SeatWorker_ProgressChanged;
			_runValidationThread = runValidationThread;
			if (runValidationThread) {
				_validationWorker = new System.ComponentModel.BackgroundWorker();
				_validationWorker.DoWork += ValidationWorker_DoWork;
				_validationWorker.WorkerSupportsCancellation = true;
				_validationWorker.RunWorkerCompleted += ValidationWorker_RunWorkerCompleted;
			}
			_runCleanupThread = runCleanupThread;
			if (runCleanupThread) {
				_cleanupWorker = new System.ComponentModel.BackgroundWorker();
				_cleanupWorker.WorkerSupportsCancellation = true;
				_cleanupWorker.DoWork += SeatWorker_DoWork;
				_cleanupWorker.WorkerReportsProgress = true;
				_cleanupWorker.RunWorkerCompleted += SeatWorker_RunWorkerCompleted;
				_cleanupWorker.ProgressChanged += SeatWorker_ProgressChanged;
			}
		}
		/// <summary>
		/// Initialize the <see cref="NetworkSemaphore"/> class instance.
		/// </summary>
		/// <returns>True if no errors occurred; otherwise, false. Call <see cref="LastError"/> to 
		/// obtain more information about the last occurring exception.</returns>
		/// <remarks>Call this method before any other method or property in this class.</remarks>
		public virtual bool Open() {
			if (_isOpen) {
				return LookupTables.GetInt(3) != 0;
			}
			_lastError = new LicenseError(LookupTables.GetInt(0));
			System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(_semaphorePath);
			if (!directoryInfo.Exists) {
				_lastError = new LicenseError(LookupTables.GetInt(1164));
				return LookupTables.GetInt(0) != 0;
			}
			if (!string.IsNullOrEmpty(_serverName)) {
				try {
					System.Net.Dns.GetHostAddresses(_serverName);
				} catch (System.Exception) {
					_lastError = new LicenseError(LookupTables.GetInt(1164));
					return LookupTables.GetInt(0) != 0;
				}
			}
			_semaphoreFiles = directoryInfo.GetFiles(_semaphorePrefix + StringResources.LookupString(796), (System.IO.SearchOption)LookupTables.GetInt(0));
			if (_semaphoreFiles.Length >= _seatsTotal) {
				_lastError = new LicenseError(LookupTables.GetInt(1165));
				return LookupTables.GetInt(0) != 0;
			}
			if (!CreateSemaphoreFile(_semaphoreFiles)) {
				return LookupTables.GetInt(0) != 0;
			}
			_isOpen = LookupTables.GetInt(3) != 0;
			if (_runValidationThread && !_validationWorker.IsBusy) {
				_validationWorker.RunWorkerAsync();
			}
			if (_runCleanupThread && !_cleanupWorker.IsBusy) {
				_cleanupWorker.RunWorkerAsync(LookupTables.GetInt(0) != 0);
			}
			return LookupTables.GetInt(3) != 0;
		}
		/// <summary>
		/// Closes the instance and releases its semaphore file.
		/// </summary>
		public virtual void Close() {
			if (_isOpen) {
				if (_fileLock != null) {
					_fileLock.Unlock();
				}
				_isOpen = LookupTables.GetInt(0) != 0;
				_semaphoreFileName = "";
				if (_runValidationThread && _validationWorker.IsBusy) {
					_validationWorker.CancelAsync();
				}
			}
		}
		/// <summary>
		/// Asynchronously searches for free or stale seats, removes stale semaphore files and tries to open the instance.
		/// </summary>
		public void Search() {
			if (!_isOpen && !_searchWorker.IsBusy) {
				_searchWorker.RunWorkerAsync(LookupTables.GetInt(3) != 0);
			}
		}
		/// <summary>
		/// Cancels a pending search operation, such as <see cref="Search()"/>.
		/// </summary>
		public void CancelSearch() {
			if (_searchWorker.IsBusy) {
				_searchWorker.CancelAsync();
			}
		}
		private bool CreateSemaphoreFile(System.IO.FileInfo[] files) {
			int seatNumber = LookupTables.GetInt(0);
			bool gapFound = LookupTables.GetInt(0) != 0;
			if (files.Length > 0) {
				System.Collections.Generic.List<int> usedNumbers = new System.Collections.Generic.List<int>();
				int result;
				foreach (System.IO.FileInfo fileInfo in files) {
					string text = System.IO.Path.GetFileNameWithoutExtension(fileInfo.Name);
					if (text.Length <= _semaphorePrefix.Length) {
						continue;
					}
					bool flag2 = int.TryParse(text.Substring(_semaphorePrefix.Length), out result);
					if (flag2) {
						usedNumbers.Add(result);
					}
				}
				usedNumbers.Sort();
				if (usedNumbers.Count == 0 || usedNumbers[LookupTables.GetInt(0)] != 0) {
					seatNumber = LookupTables.GetInt(0);
				} else {
					for (; seatNumber < usedNumbers.Count - LookupTables.GetInt(3); seatNumber++) {
						if (usedNumbers[seatNumber] + LookupTables.GetInt(3) != usedNumbers[seatNumber + LookupTables.GetInt(3)]) {
							seatNumber++;
							gapFound = LookupTables.GetInt(3) != 0;
							break;
						}
					}
					if (!gapFound) {
						seatNumber = usedNumbers.Count;
					}
				}
			}
			string fileName = _semaphorePrefix + seatNumber.ToString() + StringResources.LookupString(786);
			if (seatNumber < LookupTables.GetInt(41)) {
				fileName = fileName.Insert(_semaphorePrefix.Length, StringResources.LookupString(791));
			} else if (seatNumber < LookupTables.GetInt(1088)) {
				fileName = fileName.Insert(_semaphorePrefix.Length, StringResources.LookupString(778));
			}
			string filePath = System.IO.Path.Combine(_semaphorePath, fileName);
			_fileLock = new com.garravan.Client.Utils.FileLock(filePath, LookupTables.GetInt(3) != 0, (com.garravan.Client.Utils.FileLock.FileLockDeleteMode)LookupTables.GetInt(2));
			if (!_fileLock.Lock()) {
				_lastError = new LicenseError(LookupTables.GetInt(1166), _fileLock.LastException);
				return LookupTables.GetInt(0) != 0;
			}
			_semaphoreFileName = filePath;
			return LookupTables.GetInt(3) != 0;
		}
		/// <summary>
		/// Method used by the event handler of <see cref="System.ComponentModel.BackgroundWorker.DoWork"/> for the <i>validation thread</i>.
		/// </summary>
		private void ValidationWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
			do {
				System.Threading.Thread.Sleep(_validationThreadInterval * LookupTables.GetInt(29));
				if ((sender as System.ComponentModel.BackgroundWorker).CancellationPending) {
					_validationCancelled = LookupTables.GetInt(3) != 0;
					e.Cancel = LookupTables.GetInt(3) != 0;
					break;
				}
			} while (IsValid);
		}
		/// <summary>
		/// Method used by the event handler of <see cref="System.ComponentModel.BackgroundWorker.RunWorkerCompleted"/> for the <i>validation thread</i>.
		/// </summary>
		private void ValidationWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) {
			if (!_validationCancelled) {
				OnInvalid(new System.EventArgs());
			}
		}
		/// <summary>
		/// Method used by the event handlers of <see cref="System.ComponentModel.BackgroundWorker.DoWork"/> and 
		/// <see cref="System.ComponentModel.BackgroundWorker.RunWorkerCompleted"/> for the <i>search thread</i> and <i>cleanup thread</i>.
		/// </summary>
		private void SeatWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
			int fileNumber = LookupTables.GetInt(3);
			bool isSearch = (bool)e.Argument;
			if (!_isOpen) {
				System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(_semaphorePath);
				if (!directoryInfo.Exists) {
					_lastError = new LicenseError(LookupTables.GetInt(1164));
					return;
				}
				_semaphoreFiles = directoryInfo.GetFiles(_semaphorePrefix + StringResources.LookupString(780), (System.IO.SearchOption)LookupTables.GetInt(0));
			}
			int fileCount = _semaphoreFiles.Length;
			System.Threading.Thread.Sleep(LookupTables.GetInt(497));
			System.IO.FileInfo[] files = _semaphoreFiles;
			for (int i = LookupTables.GetInt(0); i < files.Length; i += LookupTables.GetInt(3)) {
				System.IO.FileInfo fileInfo = files[i];
				if ((sender as System.ComponentModel.BackgroundWorker).CancellationPending) {
					e.Cancel = LookupTables.GetInt(3) != 0;
					break;
				}
				try {
					System.IO.File.Delete(fileInfo.FullName);
					if (isSearch && Open()) {
						_seatFound = LookupTables.GetInt(3) != 0;
						break;
					}
				} catch (System.Exception) {
				}
				if (isSearch) {
					int percentProgress = (int)((double)fileNumber / (double)fileCount * LookupTables.GetDouble(279));
					_searchWorker.ReportProgress(percentProgress);
					fileNumber++;
				} else {
					System.Threading.Thread.Sleep(_cleanupThreadInterval * LookupTables.GetInt(29));
				}
			}
		}
		/// <summary>
		/// Method used by the event handler of <see cref="System.ComponentModel.BackgroundWorker.ProgressChanged"/>
		/// for the <i>search thread</i>.
		/// </summary>
		private void SeatWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e) {
			OnSearchProgress(new SearchProgressEventArgs(e.ProgressPercentage));
		}
		/// <summary>
		/// Method used by the event handler of <see cref="System.ComponentModel.BackgroundWorker.RunWorkerCompleted"/> 
		/// for the <i>search thread</i>.
		/// </summary>
		private void SeatWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) {
			OnSearchCompleted(new SearchCompletedEventArgs(_seatFound));
		}
		/// <summary>
		/// The length of time that the <i>cleanup thread</i> must wait until it cleans up missing or stale client seats.
		/// </summary>
		public int CleanupThreadInterval {
			get {
				return _cleanupThreadInterval;
			}
			set {
				_cleanupThreadInterval = value;
			}
		}
		/// <summary>
		/// The length of time that the <i>validation thread</i> must wait until it validates the semaphore file.
		/// </summary>
		public int ValidationThreadInterval {
			get {
				return _validationThreadInterval;
			}
			set {
				_validationThreadInterval = value;
			}
		}
		/// <summary>
		/// The total number of seats.
		/// </summary>
		public int SeatsTotal {
			get {
				return _seatsTotal;
			}
			set {
				_seatsTotal = value;
			}
		}
		/// <summary>
		/// The full pathname of the directory that semaphore files will be searched for.
		/// </summary>
		public string SemaphorePath {
			get {
				return _semaphorePath;
			}
			set {
				_semaphorePath = value;
			}
		}
		/// <summary>
		/// The case insensitive prefix that identifies semaphore files.
		/// </summary>
		public string SemaphorePrefix {
			get {
				return _semaphorePrefix;
			}
			set {
				_semaphorePrefix = value;
			}
		}
		/// <summary>
		/// Returns a value indicating if the instance has been successfully initialized by a call to <see cref="Open()"/>
		/// and still holds a valid semaphore file.
		/// </summary>
		public virtual bool IsValid {
			get {
				bool flag = LookupTables.GetInt(3) != 0;
				if (!_isOpen || _fileLock == null) {
					flag = LookupTables.GetInt(0) != 0;
				}
				if (flag && !string.IsNullOrEmpty(_serverName)) {
					try {
						System.Net.Dns.GetHostAddresses(_serverName);
					} catch {
						flag = LookupTables.GetInt(0) != 0;
					}
				}
				if (flag && !_fileLock.IsLocked) {
					flag = LookupTables.GetInt(0) != 0;
				}
				if (!flag) {
					Close();
				}
				return flag;
			}
		}
		/// <summary>
		/// Gets details about the last occurring method or property exception.
		/// </summary>
		public LicenseError LastError {
			get {
				return _lastError;
			}
		}
		/// <summary>
		/// Gets the number of active seats for the application.
		/// </summary>
		public int SeatsActive {
			get {
				System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(_semaphorePath);
				if (!directoryInfo.Exists) {
					_lastError = new LicenseError(LookupTables.GetInt(1164));
					return -1;
				}
				return directoryInfo.GetFiles(_semaphorePrefix + StringResources.LookupString(770), (System.IO.SearchOption)LookupTables.GetInt(0)).Length;
			}
		}
		/// <summary>
		/// Gets the number of available seats for the application.
		/// </summary>
		public int SeatsAvailable {
			get {
				return SeatsTotal - SeatsActive;
			}
		}
		/// <summary>
		/// Gets the name of the active semaphore.
		/// </summary>
		public string SemaphoreName {
			get {
				if (!string.IsNullOrEmpty(_semaphoreFileName)) {
					return System.IO.Path.GetFileName(_semaphoreFileName);
				}
				return "";
			}
		}
	}
}
