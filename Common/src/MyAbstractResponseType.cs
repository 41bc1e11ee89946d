using System;
using System.Collections.Generic;
using Common.DataObject;

namespace Common
{
    /// <summary>
    /// Base of every job's result: the error and warning messages the job met, and its performance
    /// data. A job is successful while it has recorded no error.
    /// </summary>
    public abstract partial class MyAbstractResponseType
    {
        private readonly List<string> _errorMessages = new List<string>();
        private readonly List<string> _warningMessages = new List<string>();

        protected MyAbstractResponseType(EntityTypeEnum entityType)
        {
            PerformanceDataObject = new PerformanceDataDOType(entityType);
        }

        public PerformanceDataDOType PerformanceDataObject { get; }

        public IReadOnlyList<string> ErrorMessages
        {
            get { return _errorMessages; }
        }

        public IReadOnlyList<string> WarningMessages
        {
            get { return _warningMessages; }
        }

        /// <summary>
        /// Records one named input of the job in its performance data.
        /// </summary>
        public void AddInput(string name, string value)
        {
            PerformanceDataObject.AddInput(name, value);
        }

        public void AddErrorMessage(string message)
        {
            _errorMessages.Add(message);
        }

        public void AddWarningMessage(string message)
        {
            _warningMessages.Add(message);
        }

        /// <summary>
        /// Records the exception's message as an error.
        /// </summary>
        public void AddExceptionMessage(Exception exception)
        {
            _errorMessages.Add(exception.Message);
        }

        public bool IsSuccessful()
        {
            return _errorMessages.Count == 0;
        }

        /// <summary>
        /// Adds the other response's errors and warnings to this one, so a job that runs others
        /// reports their failures as its own. A null response adds nothing.
        /// </summary>
        public void MergeResponse(MyAbstractResponseType response)
        {
            if (response == null)
            {
                return;
            }

            _errorMessages.AddRange(response._errorMessages);
            _warningMessages.AddRange(response._warningMessages);
        }
    }
}
