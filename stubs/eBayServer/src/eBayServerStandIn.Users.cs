// Stand-in for the Trading API's calls about the user: My Messages (GetMyMessages, headers and
// details), GetUser (the caller, or another user), GetUserPreferences, GetStore and the account
// statement (GetAccount, which must carry a valid digital signature), on the users of the data file.
using System;
using System.Collections.Generic;
using System.Linq;
using eBayAPIManager.ebaySvc;

namespace eBayServer
{
    public partial class eBayServerStandIn
    {
        /// <summary>
        /// GetMyMessages gives the details of this many messages at most.
        /// </summary>
        private const int MaxMessageIDsPerCall = 10;

        /// <summary>
        /// With ReturnMessages, the messages named in MessageIDs (all of them the user's) with their
        /// text; otherwise the headers (no text) of the messages received in the time range, newest
        /// first, one page of them.
        /// </summary>
        private GetMyMessagesResponseType GetMyMessages(GetMyMessagesRequestType request, CallContextType call)
        {
            if (request.DetailLevel != null && request.DetailLevel.Contains(DetailLevelCodeType.ReturnMessages))
            {
                string[] messageIDs = request.MessageIDs ?? new string[0];
                if (messageIDs.Length == 0 || messageIDs.Length > MaxMessageIDsPerCall)
                {
                    throw eBayErrorException.InvalidInput("MessageIDs", "Name 1 to " + MaxMessageIDsPerCall + " messages.");
                }

                return new GetMyMessagesResponseType
                {
                    Messages = messageIDs.Select(messageID => call.User.Messages.FirstOrDefault(message => message.MessageID == messageID)
                        ?? throw eBayErrorException.InvalidInput("MessageIDs", "There is no message " + messageID + ".")).ToArray()
                };
            }

            IEnumerable<MyMessagesMessageType> messages = call.User.Messages
                .Where(message => (!request.StartTimeSpecified || message.ReceiveDate.ToUniversalTime() >= request.StartTime.ToUniversalTime())
                    && (!request.EndTimeSpecified || message.ReceiveDate.ToUniversalTime() <= request.EndTime.ToUniversalTime()))
                .OrderByDescending(message => message.ReceiveDate);
            MyMessagesMessageType[] headers = Paged(messages, request.Pagination).Select(message => Clone(message)).ToArray();
            foreach (MyMessagesMessageType header in headers)
            {
                header.Text = null;
            }
            return new GetMyMessagesResponseType { Messages = headers };
        }

        /// <summary>
        /// The caller, or the user UserID names. Another user's Email and shipping address are told
        /// only to a seller the user bought ItemID from.
        /// </summary>
        private GetUserResponseType GetUser(GetUserRequestType request, CallContextType call)
        {
            UserDataType user = request.UserID == null ? call.User
                : Data.Users.FirstOrDefault(candidate => candidate.UserID == request.UserID) ?? throw eBayErrorException.InvalidInput("UserID", "There is no user " + request.UserID + ".");
            UserType details = Clone(user.Details ?? new UserType());
            details.UserID = user.UserID;
            bool isTradingPartner = request.ItemID != null
                && call.User.Orders.Any(order => order.BuyerUserID == user.UserID && order.TransactionArray.Any(transaction => transaction.Item?.ItemID == request.ItemID));
            if (user != call.User && !isTradingPartner)
            {
                details.Email = null;
                details.BuyerInfo = null;
            }
            return new GetUserResponseType { User = details };
        }

        /// <summary>
        /// The user's preferences that the request asks to be shown.
        /// </summary>
        private GetUserPreferencesResponseType GetUserPreferences(GetUserPreferencesRequestType request, CallContextType call)
        {
            GetUserPreferencesResponseType preferences = call.User.Preferences ?? new GetUserPreferencesResponseType();
            return new GetUserPreferencesResponseType
            {
                SellerProfilePreferences = request.ShowSellerProfilePreferencesSpecified && request.ShowSellerProfilePreferences ? preferences.SellerProfilePreferences : null,
                OfferGlobalShippingProgramPreference = preferences.OfferGlobalShippingProgramPreference,
                OfferGlobalShippingProgramPreferenceSpecified = request.ShowGlobalShippingProgramPreferenceSpecified && request.ShowGlobalShippingProgramPreference && preferences.OfferGlobalShippingProgramPreferenceSpecified,
                OutOfStockControlPreference = preferences.OutOfStockControlPreference,
                OutOfStockControlPreferenceSpecified = request.ShowOutOfStockControlPreferenceSpecified && request.ShowOutOfStockControlPreference && preferences.OutOfStockControlPreferenceSpecified
            };
        }

        private GetStoreResponseType GetStore(GetStoreRequestType request, CallContextType call)
        {
            return new GetStoreResponseType { Store = call.User.Store ?? throw new eBayErrorException("13003", "The user is not a store owner.") };
        }

        /// <summary>
        /// The account entries of an item (ItemID), of a date range (BetweenSpecifiedDates) or of
        /// the last monthly invoice (LastInvoice: the month before this one), without the netted
        /// ones unless IncludeNettedEntries, in the order asked for, one page of them. The call must
        /// be signed with a key the Key Management API issued.
        /// </summary>
        private GetAccountResponseType GetAccount(GetAccountRequestType request, CallContextType call)
        {
            VerifySignature(call);

            IEnumerable<AccountEntryType> entries = call.User.AccountEntries;
            if (request.ItemID != null)
            {
                entries = entries.Where(entry => entry.ItemID == request.ItemID);
            }
            else if (request.AccountHistorySelectionSpecified && request.AccountHistorySelection == AccountHistorySelectionCodeType.BetweenSpecifiedDates)
            {
                if (!request.BeginDateSpecified || !request.EndDateSpecified || request.BeginDate > request.EndDate)
                {
                    throw eBayErrorException.InvalidInput("BeginDate", "A date range needs a begin date no later than its end date.");
                }
                entries = entries.Where(entry => InTimeRange(entry.Date, request.BeginDate, request.EndDate));
            }
            else
            {
                DateTime thisMonth = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1, 0, 0, 0, DateTimeKind.Utc);
                entries = entries.Where(entry => entry.Date.ToUniversalTime() >= thisMonth.AddMonths(-1) && entry.Date.ToUniversalTime() < thisMonth);
            }
            if (!request.IncludeNettedEntriesSpecified || !request.IncludeNettedEntries)
            {
                entries = entries.Where(entry => !entry.NettedSpecified || !entry.Netted);
            }
            entries = request.AccountEntrySortTypeSpecified && request.AccountEntrySortType == AccountEntrySortTypeCodeType.AccountEntryCreatedTimeDescending
                ? entries.OrderByDescending(entry => entry.Date)
                : entries.OrderBy(entry => entry.Date);

            return new GetAccountResponseType { AccountEntries = Paged(entries, request.Pagination).ToArray() };
        }
    }
}
