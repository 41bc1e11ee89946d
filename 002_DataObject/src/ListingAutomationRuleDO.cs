using Common.DataObject;
using Common.Model;
using eBayAPIManager.ebaySvc;
using System.ComponentModel;

namespace DataObject
{
    /// <summary>
    /// Class ListingAutomationRuleDO.
    /// </summary>
    public class ListingAutomationRuleDO : BaseDOType
    {
        /// <summary>
        /// Gets or sets the rule identifier.
        /// </summary>
        /// <value>The rule identifier.</value>
        public long RuleID { get; set; }
        /// <summary>
        /// Gets or sets the name of the rule.
        /// </summary>
        /// <value>The name of the rule.</value>
        public string RuleName { get; set; }
        /// <summary>
        /// Gets or sets the sold status.
        /// </summary>
        /// <value>The sold status.</value>
        public int SoldStatus { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [original quantity].
        /// </summary>
        /// <value><c>true</c> if [original quantity]; otherwise, <c>false</c>.</value>
        public bool OriginalQuantity { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [original price].
        /// </summary>
        /// <value><c>true</c> if [original price]; otherwise, <c>false</c>.</value>
        public bool OriginalPrice { get; set; }
        /// <summary>
        /// Gets or sets the new price percentage.
        /// </summary>
        /// <value>The new price percentage.</value>
        public decimal NewPricePercentage { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ListingAutomationRuleDO"/> is immediately.
        /// </summary>
        /// <value><c>true</c> if immediately; otherwise, <c>false</c>.</value>
        public bool Immediately { get; set; }
        /// <summary>
        /// Gets or sets the hours.
        /// </summary>
        /// <value>The hours.</value>
        public int Hours { get; set; }
        /// <summary>
        /// Gets or sets the minutes.
        /// </summary>
        /// <value>The minutes.</value>
        public int Minutes { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [will borrow].
        /// </summary>
        /// <value><c>true</c> if [will borrow]; otherwise, <c>false</c>.</value>
        public bool WillBorrow { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is disabled.
        /// </summary>
        /// <value><c>true</c> if this instance is disabled; otherwise, <c>false</c>.</value>
        public bool IsDisabled { get; set; }

        /// <summary>
        /// Gets or sets the original rule identifier.
        /// </summary>
        /// <value>The original rule identifier.</value>
        public bool OriginalRuleID { get; set; }
    }
}
