using Common.DataObject;
using Common.Model;
using eBayAPIManager.ebaySvc;
using System;
using System.ComponentModel;
using System.Linq;

namespace DataObject
{
    /// <summary>
    /// Class FitmentDOType.
    /// </summary>
    public class FitmentDOType : BaseDOType
    {
        /// <summary>
        /// The year
        /// </summary>
        private string _year;
        /// <summary>
        /// The make
        /// </summary>
        private string _make;
        /// <summary>
        /// The model
        /// </summary>
        private string _model;
        /// <summary>
        /// The trim
        /// </summary>
        private string _trim;
        /// <summary>
        /// The engine
        /// </summary>
        private string _engine;
        /// <summary>
        /// The fitment comments
        /// </summary>
        private string _fitmentComments;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is in use.
        /// </summary>
        /// <value><c>true</c> if this instance is in use; otherwise, <c>false</c>.</value>
        public bool IsInUse { get; set; }

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="fitmentProperty">The fitment property.</param>
        /// <returns>System.String.</returns>
        public string GetProperty(FitmentProperty fitmentProperty)
        {
            // An unrecognised property yields null, the same as an unset field, so callers cannot
            // tell the two apart.
            if (fitmentProperty == FitmentProperty.Year) return _year;
            else if (fitmentProperty == FitmentProperty.Make) return _make;
            else if (fitmentProperty == FitmentProperty.Model) return _model;
            else if (fitmentProperty == FitmentProperty.Trim) return _trim;
            else if (fitmentProperty == FitmentProperty.Engine) return _engine;
            else if (fitmentProperty == FitmentProperty.FitmentComments) return _fitmentComments;
            else return null;
        }

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="fitmentProperty">The fitment property.</param>
        /// <param name="propertyValue">The property value.</param>
        public void SetProperty(FitmentProperty fitmentProperty, string propertyValue)
        {
            // An unrecognised property is ignored silently. Fields set here raise no change
            // notice.
            if (fitmentProperty == FitmentProperty.Year) _year = propertyValue;
            else if (fitmentProperty == FitmentProperty.Make) _make = propertyValue;
            else if (fitmentProperty == FitmentProperty.Model) _model = propertyValue;
            else if (fitmentProperty == FitmentProperty.Trim) _trim = propertyValue;
            else if (fitmentProperty == FitmentProperty.Engine) _engine = propertyValue;
            else if (fitmentProperty == FitmentProperty.FitmentComments) _fitmentComments = propertyValue;
        }

        /// <summary>
        /// Duplicates from.
        /// </summary>
        /// <param name="fitmentDataObject">The fitment data object.</param>
        /// <returns>FitmentDOType.</returns>
        public static FitmentDOType DuplicateFrom(FitmentDOType fitmentDataObject)
        {
            // IsInUse is not copied, so the clone always starts with it false.
            FitmentDOType fitmentDataObjectClone = new FitmentDOType();

            // The six values are copied as string references; the strings are immutable, so the
            // clone never shares changeable state with the source.
            fitmentDataObjectClone.SetProperty(FitmentProperty.Year, fitmentDataObject.GetProperty(FitmentProperty.Year));
            fitmentDataObjectClone.SetProperty(FitmentProperty.Make, fitmentDataObject.GetProperty(FitmentProperty.Make));
            fitmentDataObjectClone.SetProperty(FitmentProperty.Model, fitmentDataObject.GetProperty(FitmentProperty.Model));
            fitmentDataObjectClone.SetProperty(FitmentProperty.Trim, fitmentDataObject.GetProperty(FitmentProperty.Trim));
            fitmentDataObjectClone.SetProperty(FitmentProperty.Engine, fitmentDataObject.GetProperty(FitmentProperty.Engine));
            fitmentDataObjectClone.SetProperty(FitmentProperty.FitmentComments, fitmentDataObject.GetProperty(FitmentProperty.FitmentComments));

            // A null source throws NullReferenceException on the first GetProperty call.
            return fitmentDataObjectClone;
        }
    }
}
