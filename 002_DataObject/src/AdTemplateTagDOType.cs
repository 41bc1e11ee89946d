/*
 * Holds one ad template tag (name, description, HTML content and a system flag) as a data object
 * whose properties store their values through the base type's SetNotifyingProperty. The
 * four-argument constructor validates the whole combination before assigning anything. The
 * parameterless constructor and the property setters accept any values without checks.
 */
using System;
using System.Security.Policy;

namespace DataObject
{
    /// <summary>
    /// Represents a row in the "AdTemplateTags" table
    /// </summary>
    public class AdTemplateTagDOType : Common.DataObject.BaseDOType
    {
        private string _tagName;
        private string _description;
        private string _htmlContent;
        private bool _isSystem;

        public string TagName
        {
            get { return _tagName; }
            set { SetNotifyingProperty(ref _tagName, value); }
        }

        public string Description
        {
            get { return _description; }
            set { SetNotifyingProperty(ref _description, value); }
        }

        public string HTMLContent
        {
            get { return _htmlContent; }
            set { SetNotifyingProperty(ref _htmlContent, value); }
        }

        public bool IsSystem
        {
            get { return _isSystem; }
            set { SetNotifyingProperty(ref _isSystem, value); }
        }


        /// <summary>
        /// Empty constructor to set values in the sttributes
        /// </summary>
        public AdTemplateTagDOType()
        {
        }

        /// <summary>
        /// Instantiates the attributes with the initial values. Exception is thrown if user input is not valid
        /// </summary>
        public AdTemplateTagDOType(string tagName, string description, string htmlContent, bool isSystem)
        {
            // Checks run in this order and stop at the first failure. If both tagName and
            // description are blank, only the tag name error is raised. Null, empty and
            // whitespace-only text all count as blank.
            if (string.IsNullOrWhiteSpace(tagName))
            {
                throw new ArgumentNullException("Tag name is required");
            }

            if (string.IsNullOrWhiteSpace(description))
            {
                throw new ArgumentNullException("Tag description is required");
            }

            // System tags must carry no HTML and other tags must carry some. For example, isSystem
            // true with "<b>x</b>" throws, while isSystem true with "  " passes the check and
            // stores the whitespace as HTMLContent.
            if (isSystem)
            {
                if (!string.IsNullOrWhiteSpace(htmlContent))
                {
                    throw new ArgumentException("For system Tag, HTML content must be empty");
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(htmlContent))
                {
                    throw new ArgumentNullException("For non-system Tag, HTML content is required");
                }
            }


            // save inputs
            // ********************************************
            TagName = tagName;
            // Properties are assigned only after every check above has passed, and they go through
            // the normal setters. Those setters do not repeat the rules, so an object built with
            // the parameterless constructor, or changed afterwards, can hold combinations this
            // constructor rejects.
            Description = description;
            HTMLContent = htmlContent;
            IsSystem = isSystem;
        }//constructor
    }
}
