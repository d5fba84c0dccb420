/*
 * Holds an exclusive byte-range lock on one file for as long as an open FileStream is kept, and
 * can delete the file when the lock is released. Lock opens the stream and locks its current
 * length, IsLocked probes that stream, and Unlock releases the range, closes the stream and then
 * applies the delete mode. Failures are reported through return values, with the exception kept in
 * LastException instead of thrown.
 */
using System;
using System.IO;

namespace com.garravan.Client.Utils {
    public class FileLock {
        private FileStream fileLockStream;
        private Exception lastException;
        private FileLockDeleteMode deleteMode;
        private bool allowCreateNew;
        private string lockedFilePath = "";

        /// <summary>
        /// Uses the defaults: delete mode Never, the enum's first value, and opening fails if the
        /// file does not exist.
        /// </summary>
        public FileLock(string filePath) {
            lockedFilePath = filePath;
        }

        public FileLock(string filePath, FileLockDeleteMode deleteMode) {
            lockedFilePath = filePath;
            this.deleteMode = deleteMode;
        }

        public FileLock(string filePath, bool createMissing, FileLockDeleteMode deleteMode) {
            lockedFilePath = filePath;
            allowCreateNew = createMissing;
            this.deleteMode = deleteMode;
        }

        public enum FileLockDeleteMode {
            Never,
            WhenPossible,
            AlwaysRequired,
        }

        public string FilePath => lockedFilePath;

        public bool IsLocked {
            get {
                if (fileLockStream != null) {
                    try {
                        // Setting the length to its current value changes nothing, but it throws
                        // once the stream has been closed or disposed, so it works as a liveness
                        // probe; a failure is also stored in lastException as a side effect.
                        fileLockStream.SetLength(fileLockStream.Length);
                    } catch (Exception ex) {
                        lastException = ex;
                        return false;
                    }

                    return true;
                }

                return false;
            }
        }

        public Exception LastException => lastException;

        public bool Lock() {
            bool success = false;

            lastException = null;
            if (IsLocked) {
                return true;
            }

            try {
                // A missing file is created only when createMissing was true; otherwise opening
                // fails and Lock returns false.
                fileLockStream = new FileStream(lockedFilePath, allowCreateNew ? FileMode.OpenOrCreate : FileMode.Open);
                fileLockStream.Lock(0, fileLockStream.Length);
            } catch (Exception ex) {
                fileLockStream?.Dispose();
                fileLockStream = null;
                lastException = ex;
                return success;
            }

            return true;
        }

        public bool Unlock() {
            bool success = false;

            lastException = null;
            if (!IsLocked) {
                return true;
            }

            try {
                fileLockStream.Unlock(0, fileLockStream.Length);
                fileLockStream.Close();
                fileLockStream = null;
            } catch (Exception ex) {
                lastException = ex;
                return success;
            }

            // The stream is already closed here, so the lock is released even if deletion fails;
            // WhenPossible then still returns true with the error kept in LastException, while
            // AlwaysRequired returns false.
            if (deleteMode != FileLockDeleteMode.Never) {
                try {
                    File.Delete(lockedFilePath);
                } catch (Exception ex) {
                    lastException = ex;
                    if (deleteMode == FileLockDeleteMode.AlwaysRequired) {
                        success = false;
                        return success;
                    }
                }
            }

            return true;
        }
    }
}
