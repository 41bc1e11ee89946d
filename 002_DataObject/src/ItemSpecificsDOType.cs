using Common;
using Common.DataObject;
using Common.Model;
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace DataObject
{
    /// <summary>
    /// Class ItemSpecificsDOType.
    /// </summary>
    /// <seealso cref="Common.DataObject.BaseDOType" />
    public class ItemSpecificsDOType : BaseDOType
    {
        /// <summary>
        /// The previous name
        /// </summary>
        public string PreviousName;
        /// <summary>
        /// The old name
        /// </summary>
        public string OldName;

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
        /// Gets or sets the minimum values.
        /// </summary>
        /// <value>The minimum values.</value>
        public int? MinValues { get; set; }
        /// <summary>
        /// Gets or sets the maximum values.
        /// </summary>
        /// <value>The maximum values.</value>
        public int? MaxValues { get; set; }
        /// <summary>
        /// Gets or sets the selection mode.
        /// </summary>
        /// <value>The selection mode.</value>
        public string SelectionMode { get; set; }
        /// <summary>
        /// Gets or sets the type of the value.
        /// </summary>
        /// <value>The type of the value.</value>
        public string ValueType { get; set; }
        /// <summary>
        /// Gets or sets the variation specifics.
        /// </summary>
        /// <value>The variation specifics.</value>
        public string VariationSpecifics { get; set; }
        /// <summary>
        /// Gets or sets the parent pairs available.
        /// </summary>
        /// <value>The parent pairs available.</value>
        public string ParentNames { get; set; }
        /// <summary>
        /// Gets or sets the values available.
        /// </summary>
        /// <value>The values available.</value>
        private DataView valuesAvailable;
        /// <summary>
        /// Gets or sets the is user created.
        /// </summary>
        /// <value>The is user created.</value>
        public bool IsUserCreated { get; set; }
        /// <summary>
        /// Gets or sets the values available.
        /// </summary>
        /// <value>The values available.</value>
        public DataView ValuesAvailable
        {
            get
            {
                return valuesAvailable;
            }
            set
            {
                SetNotifyingProperty(ref valuesAvailable, value, "ValuesAvailable");
            }
        }
        /// <summary>
        /// The current values
        /// </summary>
        private MyObservableCollection<string> currentValues;
        /// <summary>
        /// Gets or sets the current values.
        /// </summary>
        /// <value>The current values.</value>
        public MyObservableCollection<string> CurrentValues
        {
            get
            {
                // Created on first read, so a binding never gets null even after CurrentValues was
                // set to null.
                return this.currentValues ?? (this.currentValues = MyObservableCollection<string>.CreateObservableCollection());
            }
            set
            {
                // Replacing the whole list raises CurrentValues; editing the list in place relies
                // on the collection's own notices.
                SetNotifyingProperty<MyObservableCollection<string>>(ref this.currentValues, value, "CurrentValues");
            }
        }

        /// <summary>
        /// Gets or sets the children names.
        /// </summary>
        /// <value>The children names.</value>
        public string ChildrenNames { get; set; }
        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        /// <value>The children.</value>
        public HashSet<string> Children { get; set; }
        /// <summary>
        /// Gets or sets the parents.
        /// </summary>
        /// <value>The parents.</value>
        public HashSet<string> Parents { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is in use by variations.
        /// </summary>
        /// <value><c>true</c> if this instance is in use by variations; otherwise, <c>false</c>.</value>
        public bool? IsInUseByVariations { get; set; }


        /// <summary>
        /// The map of new value by old value
        /// </summary>
        public Dictionary<String, String> MapOfNewValueByOldValue = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemSpecificsDOType"/> class.
        /// </summary>
        public ItemSpecificsDOType()
        {
            // Goes through the setter, which may raise a notice while the object is still being
            // built; no listener is attached yet.
            ValuesAvailable = null;
            CurrentValues = MyObservableCollection<string>.CreateObservableCollection();
            this.Children = new HashSet<string>();
            this.Parents = new HashSet<string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemSpecificsDOType"/> class.
        /// </summary>
        /// <param name="siteId">The site identifier.</param>
        /// <param name="categoryId">The category identifier.</param>
        public ItemSpecificsDOType(SiteCodeType siteId, string categoryId)
        {
            // Same set-up as the default constructor, plus site and category. Keep the two in step
            // when fields are added.
            this.SiteID = siteId;
            this.CategoryID = categoryId;
            ValuesAvailable = null;
            CurrentValues = MyObservableCollection<string>.CreateObservableCollection();
            this.Children = new HashSet<string>();
            this.Parents = new HashSet<string>();
        }

        /// <summary>
        /// Extracts the set of children.
        /// </summary>
        /// <param name="childrenNamesAsCSV">The children names as CSV.</param>
        public void ExtractSetOfChildren(string childrenNamesAsCSV)
        {
            // Cleared first, so the set always mirrors the last string given, and null or blank
            // input leaves it empty.
            this.Children.Clear();
            if (string.IsNullOrWhiteSpace(childrenNamesAsCSV) == false)
            {
                // ";|;" is the separator. Empty pieces are dropped and the HashSet drops repeats:
                // "A;|;;|;A" gives {A}. Pieces are not trimmed, so " A" and "A" both stay.
                foreach (string childName in childrenNamesAsCSV.Split(new string[] { ";|;" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    this.Children.Add(childName);
                }
            }
        }

        /// <summary>
        /// Extracts the set of parents.
        /// </summary>
        /// <param name="parentNamesAsCSV">The parent names as CSV.</param>
        public void ExtractSetOfParents(string parentNamesAsCSV)
        {
            this.Parents.Clear();
            if (string.IsNullOrWhiteSpace(parentNamesAsCSV) == false)
            {
                // Same split rules as the children: empty pieces are dropped and repeats fold into
                // one.
                foreach (string childName in parentNamesAsCSV.Split(new string[] { ";|;" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    this.Parents.Add(childName);
                }
            }
        }

        /// <summary>
        /// Renames the specified new name.
        /// </summary>
        /// <param name="newName">The new name.</param>
        public void Rename(string newName)
        {
            // Null, empty or whitespace is ignored, so the name is never cleared through Rename.
            if (string.IsNullOrWhiteSpace(newName))
            {
                return;
            }

            // There will be entries in db, it will try to update records by the old name
            if (string.IsNullOrWhiteSpace(this.OldName))
            {
                // Only the first rename in a run records OldName, so later renames keep the name
                // that the stored records still use.
                this.OldName = this.Name;
            }
            else if (this.OldName.Equals(newName))
            {
                // Renaming back to the stored name clears OldName, which marks that nothing stored
                // is left to update.
                this.OldName = string.Empty;
            }

            // PreviousName always holds the name just before this call, unlike OldName, which
            // holds the first one.
            this.PreviousName = this.Name;
            this.Name = newName;
        }
    }
}
