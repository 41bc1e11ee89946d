/*
 * Holds one customer account: contact details, login credentials, subscription and billing
 * settings, usage limits and database connection details. Unlike most types here it does not
 * derive from Common.DataObject.BaseDOType. All members are plain auto-properties or public
 * fields, apart from a read-only DateLastUpdated and the password-hashing helper.
 */
using Common;
using System;
using System.Security.Cryptography;
using System.Text;

namespace DataObject
{
    public class CustomerDOType
    {
        public long CustomerId { get; set; }
        public string FirstName { get; set; }
        public string MiddleInitial { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string CompanyName { get; set; }
        public string TelephoneNumber { get; set; }
        public string UserId { get; set; }
        public string Password { get; set; }
        public DateTime DateCreated { get; set; }
        /// <summary>
        /// Read-only: the value can only be changed through the public dateLastUpdated field
        /// declared further down.
        /// </summary>
        public DateTime DateLastUpdated
        {
            get
            {
                return dateLastUpdated;
            }
        }
        public AccountStatusEnum Status { get; set; }
        public bool HasBlackthorneSubscription { get; set; }
        /// <summary>
        /// Returns the Base64 form of the SHA-1 digest of Password's UTF-8 bytes, always 28
        /// characters since the digest is 20 bytes; equal passwords give equal strings. A null
        /// Password makes GetBytes throw ArgumentNullException.
        /// </summary>
        public string GetEncryptedPassword()
        {
            var algorithm = new SHA1CryptoServiceProvider();
            return Convert.ToBase64String(algorithm.ComputeHash(Encoding.UTF8.GetBytes(this.Password)));
        }
        public bool IsGrantedFreeSubsForLife { get; set; }
        public bool IsReferralAccountOnly { get; set; }
        public string WLVersion { get; set; }

        public DateTime dateLastUpdated;
        public int MaxNbrOfActiveListingsAllowed { get; set; }

        public int MaxNbrOfPostsAllowed { get; set; }

        public int MaxNbrOfTweetsAllowed { get; set; }

        public DateTime BillingStartDate { get; set; }

        public bool StopFlagging { get; set; }

        public long MinElapseTimeBetweenFlaggingInSecs { get; set; }

        public bool IsInsertionOfWLLogoPermitted { get; set; }

        public bool HasSubscribedForWLDesktopSolution { get; set; }

        public bool HasSubscribedForFBIntegration { get; set; }

        public bool HasSubscribedForTWIntegration { get; set; }

        public bool HasSubscribedForDataExport { get; set; }

        public bool HasSubscribedForNoLogo { get; set; }

        /// <summary>
        /// SubscriptionLevel is an enum while InitialSubscriptionLevel below is a string; they are
        /// separate properties and nothing here converts between them.
        /// </summary>
        public SubscriptionLevelEnum SubscriptionLevel { get; set; }

        public BillingMethodEnum BillingMethod { get; set; }

        public string salt;

        public int MaxNbrOfSitesAllowed { get; set; }

        public int MaxNbrOfeBayAccountsAllowed { get; set; }

        public int BillingPlanID { get; set; }
        public int MaxNbrOfListingsAllowed { get; set; }

        public string InitialSubscriptionLevel { get; set; }

        public DateTime? InitialSubscriptionLevelSetOnDate { get; set; }

        public bool InTrialPeriod { get; set; }

        public string ComputerName { get; set; }

        public string DatabaseName { get; set; }

        public string DbUsername { get; set; }

        public string DbPassword { get; set; }
    }
}
