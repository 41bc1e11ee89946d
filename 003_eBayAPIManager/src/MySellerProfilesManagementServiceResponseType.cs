/*
 * Pairs a seller profiles management BaseRequest with the BaseResponse it produced. The abstract
 * base holds the pair behind public getters and internal setters, and always passes
 * EntityTypeEnum.NULL to MyAbstractResponseType. The concrete class simply forwards its arguments.
 * All constructors are internal, so instances come only from inside this assembly.
 */
using Common;
using eBayProfilesService = eBayAPIManager.SellerProfilesManagementService;

namespace eBayAPIManager
{
	public class MySellerProfilesManagementServiceResponseType : MySellerProfilesManagementServiceAbstractResponseType
	{
		internal MySellerProfilesManagementServiceResponseType()
    {
    }
    internal MySellerProfilesManagementServiceResponseType(
        eBayProfilesService.BaseRequest apiRequest,
        eBayProfilesService.BaseResponse apiResponse) :
      base(apiRequest, apiResponse)
    {
    }
	}


    public abstract class MySellerProfilesManagementServiceAbstractResponseType : MyAbstractResponseType
  {
    private eBayProfilesService.BaseRequest _apiRequest;
    private eBayProfilesService.BaseResponse _apiResponse;

    /// <summary>
    /// ApiRequest and ApiResponse stay null after this constructor until the internal setters run.
    /// </summary>
    internal MySellerProfilesManagementServiceAbstractResponseType() :
      base(Common.DataObject.EntityTypeEnum.NULL)
    {
    }
    internal MySellerProfilesManagementServiceAbstractResponseType(
        eBayProfilesService.BaseRequest apiRequest,
        eBayProfilesService.BaseResponse apiResponse) :
        base(Common.DataObject.EntityTypeEnum.NULL)
      {
        _apiRequest = apiRequest;
        _apiResponse = apiResponse;
      }

    public eBayProfilesService.BaseRequest ApiRequest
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

    public eBayProfilesService.BaseResponse ApiResponse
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
