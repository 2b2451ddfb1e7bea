/*
 * Mutable record of a tuning run: its state, last error, and the times of the last attempt and
 * last successful attempt. The setters return the same instance, so calls can be chained.
 */
using System;

namespace Garletor.TMServer.Api.ObjectModel
{
    public class TMTuningStatus
    {
        public enum TuningStatus
        {
            Idle,
            Working,
            Failed,
            /// <summary>
            /// InProgress has the same underlying value as Working, so a check against either name
            /// matches both.
            /// </summary>
            InProgress = Working
        }

        private DateTime _lastAttempt;
        private DateTime _lastSuccessfulAttempt;

        private TuningStatus _status;
        private string _lastError;

        public TuningStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public string LastError
        {
            get { return _lastError; }
            set { _lastError = value; }
        }

        public DateTime LastAttempt
        {
            get { return _lastAttempt; }
            set { _lastAttempt = value; }
        }

        public DateTime LastSuccessfulAttempt
        {
            get { return _lastSuccessfulAttempt; }
            set { _lastSuccessfulAttempt = value; }
        }

        public TMTuningStatus SetError(string errorMessage)
        {
            _status = TuningStatus.Failed;
            _lastError = errorMessage;

            return this;
        }

        public TMTuningStatus SetComplete()
        {
            _status = TuningStatus.Idle;
            // Copies the start time recorded by SetWorking, so SetWorking must run first or the
            // success time stays the earlier value (DateTime.MinValue on a fresh object);
            // LastError is left as it was.
            _lastSuccessfulAttempt = _lastAttempt;

            return this;
        }

        public TMTuningStatus SetWorking()
        {
            _status = TuningStatus.Working;
            // Uses local time, not UTC.
            _lastAttempt = DateTime.Now;

            return this;
        }
    }
}
