/*
 * Pairs a trading-service request with the response it produced, so callers can read both after a
 * call. The abstract base stores the pair behind public getters and internal setters, and always
 * passes EntityTypeEnum.NULL to MyAbstractResponseType. The concrete class adds a flag that
 * records whether a signing key was created. Every constructor is internal, so only code in this
 * assembly creates these objects.
 */
using Common;
using eBayAPIManager.ebaySvc;

namespace eBayAPIManager
{
    public class MyApiResponseType : MyApiAbstractResponseType
    {
        internal MyApiResponseType()
        {
        }

        internal MyApiResponseType(AbstractRequestType apiRequest,
                                   AbstractResponseType apiResponse)
            : base(apiRequest, apiResponse)
        {
        }


        /// <summary>
        /// Starts false; only SetSigningKeyCreated changes it, and GetSigningKeyCreated reads it
        /// back.
        /// </summary>
        private bool _signingKeyCreated;

        internal void SetSigningKeyCreated(bool signingKeyCreated)
        {
            this._signingKeyCreated = signingKeyCreated;
        }

        public bool GetSigningKeyCreated()
        {
            return _signingKeyCreated;
        }

    }

    public abstract class MyApiAbstractResponseType : MyAbstractResponseType
    {
        private AbstractRequestType _apiRequest;
        private AbstractResponseType _apiResponse;

        /// <summary>
        /// Leaves both request and response null until the internal setters or the other
        /// constructor fill them.
        /// </summary>
        internal MyApiAbstractResponseType() :
            base(Common.DataObject.EntityTypeEnum.NULL)
        {
        }

        internal MyApiAbstractResponseType(AbstractRequestType apiRequest,
                                           AbstractResponseType apiResponse) :
            base(Common.DataObject.EntityTypeEnum.NULL)
        {
            _apiRequest = apiRequest;
            _apiResponse = apiResponse;
        }

        public AbstractRequestType ApiRequest
        {
            get
            {
                return _apiRequest;
            }
            internal set
            {
                _apiRequest = value;
            }
        }

        public AbstractResponseType ApiResponse
        {
            get
            {
                return _apiResponse;
            }
            internal set
            {
                _apiResponse = value;
            }
        }
    }
}
