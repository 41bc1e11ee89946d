/*
 * Pairs a shopping service AbstractRequestType with its AbstractResponseType in the same way as
 * the other response wrappers. The abstract base stores both behind public getters and internal
 * setters, and passes EntityTypeEnum.NULL to MyAbstractResponseType. The concrete class only
 * forwards its arguments, and its internal constructors let only this assembly create instances.
 */
using Common;
using eBayShoppingService = eBayAPIManager.ShoppingService;

namespace eBayAPIManager
{
	public class MyShoppingServiceResponseType : MyShoppingServiceAbstractResponseType
	{
		internal MyShoppingServiceResponseType()
    {
    }
    internal MyShoppingServiceResponseType(
        eBayShoppingService.AbstractRequestType apiRequest,
        eBayShoppingService.AbstractResponseType apiResponse) :
      base(apiRequest, apiResponse)
    {
    }
	}


    public abstract class MyShoppingServiceAbstractResponseType : MyAbstractResponseType
  {
    private eBayShoppingService.AbstractRequestType _apiRequest;
    private eBayShoppingService.AbstractResponseType _apiResponse;

    /// <summary>
    /// Leaves both fields null; ApiRequest and ApiResponse then return null until they are set
    /// internally.
    /// </summary>
    internal MyShoppingServiceAbstractResponseType() :
      base(Common.DataObject.EntityTypeEnum.NULL)
    {
    }
    internal MyShoppingServiceAbstractResponseType(
        eBayShoppingService.AbstractRequestType apiRequest,
        eBayShoppingService.AbstractResponseType apiResponse) :
        base(Common.DataObject.EntityTypeEnum.NULL)
      {
        _apiRequest = apiRequest;
        _apiResponse = apiResponse;
      }

    public eBayShoppingService.AbstractRequestType ApiRequest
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

    public eBayShoppingService.AbstractResponseType ApiResponse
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
