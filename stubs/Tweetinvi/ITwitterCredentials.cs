// Stand-in for Tweetinvi's credentials interface (the Tweetinvi Twitter library), which no
// package registry here serves. It holds only the members that 001_DatabaseManager reads.
namespace Tweetinvi.Models
{
    /// <summary>
    /// A Twitter account's user token, as the library hands it over after sign-in.
    /// </summary>
    public interface ITwitterCredentials
    {
        string AccessToken { get; set; }

        string AccessTokenSecret { get; set; }
    }
}
