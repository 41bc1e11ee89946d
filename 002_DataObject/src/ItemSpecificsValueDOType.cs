using Common.DataObject;
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;

namespace DataObject
{
    /// <summary>
    /// Class ItemSpecificsValueDOType.
    /// </summary>
    public class ItemSpecificsValueDOType : BaseDOType
    {
        /// <summary>
        /// Gets or sets the site identifier.
        /// </summary>
        /// <value>The site identifier.</value>
        public SiteCodeType SiteID { get; set; }
        /// <summary>
        /// Gets or sets the category identifier.
        /// </summary>
        /// <value>The category identifier.</value>
        public string CategoryID { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }
        /// <summary>
        /// Gets or sets the selection mode.
        /// </summary>
        /// <value>The selection mode.</value>
        public string SelectionMode { get; set; }

        /// <summary>
        /// Gets or sets the parent pairs available.
        /// </summary>
        /// <value>The parent pairs available.</value>
        public string ParentNames { get; set; }
        /// <summary>
        /// Gets or sets the parent pair available.
        /// </summary>
        /// <value>The parent pair available.</value>
        public string ParentValues { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is user created.
        /// </summary>
        /// <value>The is user created.</value>
        public bool? IsUserCreated { get; set; }

        /// <summary>
        /// Gets or sets the item specifics do.
        /// </summary>
        /// <value>The item specifics do.</value>
        public ItemSpecificsDOType itemSpecificsDO { get; set; }

        /// <summary>
        /// Gets the list of parent names.
        /// </summary>
        /// <value>The list of parent names.</value>
        public List<string> ListOfParentNames { get; }
        /// <summary>
        /// Gets the list of parent values.
        /// </summary>
        /// <value>The list of parent values.</value>
        public List<string> ListOfParentValues { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemSpecificsValueDOType"/> class.
        /// </summary>
        public ItemSpecificsValueDOType()
        {
            // Both lists are get-only and made in every constructor, so they are never null; the
            // Extract methods refill them in place.
            this.ListOfParentNames = new List<string>();
            this.ListOfParentValues = new List<string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemSpecificsValueDOType"/> class.
        /// </summary>
        /// <param name="siteID">The site identifier.</param>
        /// <param name="categoryID">The category identifier.</param>
        /// <param name="name">The name.</param>
        public ItemSpecificsValueDOType(SiteCodeType siteID, string categoryID, string name)
        {
            this.SiteID = siteID;
            this.CategoryID = categoryID;
            this.Name = name;

            this.ListOfParentNames = new List<string>();
            this.ListOfParentValues = new List<string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemSpecificsValueDOType"/> class.
        /// </summary>
        /// <param name="itemSpecificsDO">The item specifics do.</param>
        public ItemSpecificsValueDOType(ItemSpecificsDOType itemSpecificsDO)
        {
            // Keeps a reference to the parent object rather than a copy, so later changes to it
            // show through this property.
            this.itemSpecificsDO = itemSpecificsDO;

            // Site, category and name are copied once. A later rename of the parent does not
            // update Name here.
            this.SiteID = itemSpecificsDO.SiteID;
            this.CategoryID = itemSpecificsDO.CategoryID;
            this.Name = itemSpecificsDO.Name;

            this.ListOfParentNames = new List<string>();
            this.ListOfParentValues = new List<string>();
        }

        /// <summary>
        /// Extracts the set of parent values.
        /// </summary>
        /// <param name="parentValues">The parent values.</param>
        public void ExtractSetOfParentValues(string parentValues)
        {
            // Cleared first, so a blank or null string leaves the list empty.
            this.ListOfParentValues.Clear();
            if (string.IsNullOrWhiteSpace(parentValues) == false)
            {
                // Unlike the parent's HashSets, this is a List: order and repeats are kept, so
                // "a;|;a" gives two entries and lines up by position with ListOfParentNames.
                foreach (string childName in parentValues.Split(new string[] { ";|;" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    this.ListOfParentValues.Add(childName);
                }
            }
        }

        /// <summary>
        /// Extracts the set of parent names.
        /// </summary>
        /// <param name="parentNames">The parent names.</param>
        public void ExtractSetOfParentNames(string parentNames)
        {
            this.ListOfParentNames.Clear();
            if (string.IsNullOrWhiteSpace(parentNames) == false)
            {
                // Same ";|;" split with empty pieces dropped; order is kept so each name matches
                // the value at the same index.
                foreach (string childName in parentNames.Split(new string[] { ";|;" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    this.ListOfParentNames.Add(childName);
                }
            }
        }
    }
}
