/*
 * Holds one process-wide file logger behind a lazily created instance; Singleton uses
 * double-checked locking so that concurrent first calls create a single object. Log calls do
 * nothing until InitFileLogger has run, and again after Shutdown. Shutdown clears the field, so a
 * later InitFileLogger can build a new logger. While a logger exists, further InitFileLogger calls
 * are ignored and the first folder is kept.
 */
using System;
using PExceptionLogger;

namespace DnDesktopTM {

	public sealed class AddinLogger {
		static AddinLogger _instance = null;
		static readonly object syncLock = new object();

		static public AddinLogger Singleton() {
			if (AddinLogger._instance == null) {
				lock (syncLock) {
					if (AddinLogger._instance == null) {
						AddinLogger._instance = new AddinLogger();
					}
				}
			}

			return _instance;
		}
		PExceptionLogger.PBaseLogger _logger;

		private AddinLogger() {
		}

		public void InitFileLogger(string logFolder) {
			if (this._logger == null) {
				this._logger = new PExceptionLogger.PFileLogger(logFolder);
			}
		}

		public void LogMessage(string userId, PLoggerMessage message) {
			if (this._logger != null) {
				this._logger.log(userId, message);
			}
		}

		public void LogMessage(string userId, Exception exception, eLogLevel level) {
			if (this._logger != null) {
				PLoggerMessage message = new PLoggerMessage(exception, level);
				this._logger.log(userId, message);
			}
		}

		public void Shutdown() {
			if (this._logger != null) {
				this._logger.Shutdown();
			}
			this._logger = null;
		}
	}

}
