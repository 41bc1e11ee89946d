/*
 * Pairs a product metadata service request, typed as BaseServiceRequest, with its
 * BaseServiceResponse. The abstract base keeps the pair behind public getters and internal
 * setters, and always passes EntityTypeEnum.NULL to MyAbstractResponseType. The concrete class
 * adds nothing, and its internal constructors let only this assembly create instances.
 */
using Common;
using eBayMetadataService = eBayAPIManager.ProductMetadataService;

namespace eBayAPIManager
{
	public class MyProductMetadataResponseType : MyProductMetadataAbstractResponseType
	{
		internal MyProductMetadataResponseType()
    {
    }
    internal MyProductMetadataResponseType(
        eBayMetadataService.BaseServiceRequest apiRequest,
        eBayMetadataService.BaseServiceResponse apiResponse) :
      base(apiRequest, apiResponse)
    {
    }
	}


    public abstract class MyProductMetadataAbstractResponseType : MyAbstractResponseType
  {
    private eBayMetadataService.BaseServiceRequest _apiRequest;
    private eBayMetadataService.BaseServiceResponse _apiResponse;

    /// <summary>
    /// With no arguments, ApiRequest and ApiResponse return null until an internal setter assigns
    /// them.
    /// </summary>
    internal MyProductMetadataAbstractResponseType() :
      base(Common.DataObject.EntityTypeEnum.NULL)
    {
    }
    internal MyProductMetadataAbstractResponseType(
        eBayMetadataService.BaseServiceRequest apiRequest,
        eBayMetadataService.BaseServiceResponse apiResponse) :
        base(Common.DataObject.EntityTypeEnum.NULL)
      {
        _apiRequest = apiRequest;
        _apiResponse = apiResponse;
      }

    public eBayMetadataService.BaseServiceRequest ApiRequest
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

    public eBayMetadataService.BaseServiceResponse ApiResponse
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
