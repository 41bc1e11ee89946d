/*
 * Declares two enums, each with one member: a Cosmos DB collection and a document type.
 */
namespace DatabaseManager.CosmosDb
{
    public enum CollectionIds
    {
        CustomerData,
    }

    public enum DocumentTypeEnum
    {
        RefreshAccessTokenApiCallsLog
    }
}
