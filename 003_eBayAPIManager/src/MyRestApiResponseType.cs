/*
 * Declares an empty type for REST API responses, with no members.
 */
namespace eBayAPIManager;

public class MyRestApiResponseType
{
}
