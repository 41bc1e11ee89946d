using Common.DataObject;
using eBayAPIManager.ebaySvc;
using System;

namespace DataObject
{
    /// <summary>
    /// Class MyMessageDO.
    /// </summary>
    public class MyMessageDO : BaseDOType
    {
        /// <summary>
        /// Gets or sets the message identifier.
        /// </summary>
        /// <value>The message identifier.</value>
        public string MessageID { get; set; }
        /// <summary>
        /// Gets or sets the sender.
        /// </summary>
        /// <value>The sender.</value>
        public string Sender { get; set; }
        /// <summary>
        /// Gets or sets the recipient user identifier.
        /// </summary>
        /// <value>The recipient user identifier.</value>
        public string RecipientUserID { get; set; }
        /// <summary>
        /// Gets or sets the subject.
        /// </summary>
        /// <value>The subject.</value>
        public string Subject { get; set; }
        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>The content.</value>
        public string Content { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="MyMessageDO"/> is flagged.
        /// </summary>
        /// <value><c>true</c> if flagged; otherwise, <c>false</c>.</value>
        public bool Flagged { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="MyMessageDO"/> is read.
        /// </summary>
        /// <value><c>true</c> if read; otherwise, <c>false</c>.</value>
        public bool Read { get; set; }
        /// <summary>
        /// Gets or sets the receive date.
        /// </summary>
        /// <value>The receive date.</value>
        public DateTime? ReceiveDate { get; set; }
        /// <summary>
        /// Gets or sets the expiration date.
        /// </summary>
        /// <value>The expiration date.</value>
        public DateTime? ExpirationDate { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [response enabled].
        /// </summary>
        /// <value><c>true</c> if [response enabled]; otherwise, <c>false</c>.</value>
        public bool ResponseEnabled { get; set; }
        /// <summary>
        /// Gets or sets the folder identifier.
        /// </summary>
        /// <value>The folder identifier.</value>
        public long FolderID { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="MyMessageDO"/> is replied.
        /// </summary>
        /// <value><c>true</c> if replied; otherwise, <c>false</c>.</value>
        public bool Replied { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [high priority].
        /// </summary>
        /// <value><c>true</c> if [high priority]; otherwise, <c>false</c>.</value>
        public bool HighPriority { get; set; }
        /// <summary>
        /// Gets or sets the item identifier.
        /// </summary>
        /// <value>The item identifier.</value>
        public string ItemID { get; set; }
        /// <summary>
        /// Gets or sets the item title.
        /// </summary>
        /// <value>The item title.</value>
        public string ItemTitle { get; set; }
        /// <summary>
        /// Gets or sets the item end time.
        /// </summary>
        /// <value>The item end time.</value>
        public DateTime? ItemEndTime { get; set; }
        /// <summary>
        /// Gets or sets the listing status.
        /// </summary>
        /// <value>The listing status.</value>
        public string ListingStatus { get; set; }
        /// <summary>
        /// Gets or sets the message text.
        /// </summary>
        /// <value>The message text.</value>
        public string MessageText { get; set; }
        /// <summary>
        /// Gets or sets the site code.
        /// </summary>
        /// <value>The site code.</value>
        public SiteCodeType SiteCode { get; set; }
    }
}
