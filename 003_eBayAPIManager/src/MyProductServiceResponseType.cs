/*
 * Pairs a product service BaseServiceRequest with its BaseServiceResponse, using the same pattern
 * as the other response wrappers. The abstract base stores both behind public getters and internal
 * setters, and hands EntityTypeEnum.NULL to MyAbstractResponseType. The concrete class only
 * forwards to it, and its internal constructors let only this assembly create instances.
 */
using Common;
using eBayProductService = eBayAPIManager.ProductService;

namespace eBayAPIManager
{
	public class MyProductServiceResponseType : MyProductServiceAbstractResponseType
	{
		internal MyProductServiceResponseType()
    {
    }
    internal MyProductServiceResponseType(
        eBayProductService.BaseServiceRequest apiRequest,
        eBayProductService.BaseServiceResponse apiResponse) :
      base(apiRequest, apiResponse)
    {
    }
	}


    public abstract class MyProductServiceAbstractResponseType : MyAbstractResponseType
  {
    private eBayProductService.BaseServiceRequest _apiRequest;
    private eBayProductService.BaseServiceResponse _apiResponse;

    /// <summary>
    /// The parameterless form leaves both fields null, so readers must allow for a missing request
    /// or response.
    /// </summary>
    internal MyProductServiceAbstractResponseType() :
      base(Common.DataObject.EntityTypeEnum.NULL)
    {
    }
    internal MyProductServiceAbstractResponseType(
        eBayProductService.BaseServiceRequest apiRequest,
        eBayProductService.BaseServiceResponse apiResponse) :
        base(Common.DataObject.EntityTypeEnum.NULL)
      {
        _apiRequest = apiRequest;
        _apiResponse = apiResponse;
      }

    public eBayProductService.BaseServiceRequest ApiRequest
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

    public eBayProductService.BaseServiceResponse ApiResponse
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
