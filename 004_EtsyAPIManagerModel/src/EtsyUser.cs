/*
 * Converts an API response whose "results" array holds user objects into EtsyUser instances, one
 * per array element and in the same order. Each user's nested "Shops" array, when it is not JSON
 * null, is rewrapped under a "results" key and handed to EtsyShop.CreateFromApiResponse, so shops
 * are parsed from the same response shape. The consumer and token key and secret properties are
 * plain auto-properties that this parsing leaves unset.
 */
using System;
using System.Collections.Generic;

using Common.DataObject;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EtsyAPIManager.Model
{
    public class EtsyUser : BaseDOType
    {
        public int _userId;
        public int UserId { get { return _userId; } set { SetNotifyingProperty(ref _userId, value); } }

        public string _loginName;
        public string LoginName { get { return _loginName; } set { SetNotifyingProperty(ref _loginName, value); } }

        public string _primaryEmail;
        public string PrimaryEmail { get { return _primaryEmail; } set { SetNotifyingProperty(ref _primaryEmail, value); } }

        public double _creationTsz;
        public double CreationTsz { get { return _creationTsz; } set { SetNotifyingProperty(ref _creationTsz, value); } }

        public int _awaitingFeedbackCount;
        public int AwaitingFeedbackCount { get { return _awaitingFeedbackCount; } set { SetNotifyingProperty(ref _awaitingFeedbackCount, value); } }

        // Consumer_key
        public String Consumer_key { get; set; }

        // Consumer_secret
        public String Consumer_secret { get; set; }

        // Token_key
        public String Token_key { get; set; }

        // Token_secret
        public String Token_secret { get; set; }


        /// <summary>
        /// Transform response to a list of object
        /// </summary>
        /// <param name="userObjs"></param>
        /// <returns></returns>
        public static List<EtsyUser> CreateFromApiResponse(JObject userObjs)
        {
            // Casting to JArray expects "results" to be an array, and the foreach then casts each
            // element to JObject.
            var users = (JArray)userObjs["results"];
            var result = new List<EtsyUser>();
            foreach (JObject user in users)
            {
                var item = new EtsyUser
                {
                    UserId = (int)user["user_id"],
                    LoginName = (string)user["login_name"],
                    PrimaryEmail = (string)user["primary_email"],
                    CreationTsz = (double)user["creation_tsz"],
                    AwaitingFeedbackCount = (int)user["awaiting_feedback_count"]
                };
                // When a user's "Shops" token is JSON null, Shops keeps its default null rather
                // than becoming an empty list.
                if (user["Shops"].Type != JTokenType.Null)
                {
                    var shops = (JArray)user["Shops"];
                    // EtsyShop.CreateFromApiResponse takes an object, so the bare array is wrapped
                    // as {"results": [...]} to match the outer response shape.
                    var temp = new JObject { { "results", shops } };
                    item.Shops = EtsyShop.CreateFromApiResponse(temp);
                }

                result.Add(item);
            }
            return result;
        }

        //Shops
        public List<EtsyShop> Shops { get; set; }
    }
}
