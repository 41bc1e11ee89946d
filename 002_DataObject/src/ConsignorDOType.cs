/*
 * Holds one consignor's ID, postal address, two phone numbers, two email addresses and a web page
 * as a data object. Every property setter goes through SetNotifyingProperty inherited from
 * Common.DataObject.BaseDOType, passing the backing field by reference together with the
 * property's name, so all assignments flow through that one helper rather than writing the field
 * directly.
 */
namespace DataObject
{
    public class ConsignorDOType : Common.DataObject.BaseDOType
    {
        #region Private Fields

        /// <summary>
        /// Backing fields are meant to be written only by the setters below; assigning a field
        /// directly bypasses SetNotifyingProperty.
        /// </summary>
        private long consignorId;

        private string consignorName;

        private string addressLine1;

        private string addressLine2;

        private string addressLine3;

        private string city;

        private string state;

        private string zipCode;

        private string country;

        private string tel01;

        private string tel02;

        private string email01;

        private string email02;

        private string webPage;


        #endregion Private Fields


        #region Public properties

        /// <summary>
        /// ConsignorID is the only numeric value; a newly built object reads zero until it is set.
        /// </summary>
        public long ConsignorID
        {
            get { return consignorId; }
            // The name is a string literal, not nameof, so renaming a property requires changing
            // the matching string in its setter as well.
            set { SetNotifyingProperty<long>(ref consignorId, value, "ConsignorID"); }
        }

        public string ConsignorName
        {
            get { return consignorName; }
            set { SetNotifyingProperty<string>(ref consignorName, value, "ConsignorName"); }
        }

        public string AddressLine1
        {
            get { return addressLine1; }
            set { SetNotifyingProperty<string>(ref addressLine1, value, "AddressLine1"); }
        }

        public string AddressLine2
        {
            get { return addressLine2; }
            set { SetNotifyingProperty<string>(ref addressLine2, value, "AddressLine2"); }
        }

        /// <summary>
        /// The address has three free-form lines plus separate city, state, zip and country
        /// strings, none of which is format-checked here.
        /// </summary>
        public string AddressLine3
        {
            get { return addressLine3; }
            set { SetNotifyingProperty<string>(ref addressLine3, value, "AddressLine3"); }
        }

        public string City
        {
            get { return city; }
            set { SetNotifyingProperty<string>(ref city, value, "City"); }
        }

        public string State
        {
            get { return state; }
            set { SetNotifyingProperty<string>(ref state, value, "State"); }
        }

        public string ZipCode
        {
            get { return zipCode; }
            set { SetNotifyingProperty<string>(ref zipCode, value, "ZipCode"); }
        }

        public string Country
        {
            get { return country; }
            set { SetNotifyingProperty<string>(ref country, value, "Country"); }
        }

        /// <summary>
        /// The 01 and 02 phone and email slots are independent; nothing here orders or validates
        /// them.
        /// </summary>
        public string Tel01
        {
            get { return tel01; }
            set { SetNotifyingProperty<string>(ref tel01, value, "Tel01"); }
        }

        public string Tel02
        {
            get { return tel02; }
            set { SetNotifyingProperty<string>(ref tel02, value, "Tel02"); }
        }

        public string Email01
        {
            get { return email01; }
            set { SetNotifyingProperty<string>(ref email01, value, "Email01"); }
        }

        public string Email02
        {
            get { return email02; }
            set { SetNotifyingProperty<string>(ref email02, value, "Email02"); }
        }

        public string WebPage
        {
            get { return webPage; }
            set { SetNotifyingProperty<string>(ref webPage, value, "WebPage"); }
        }


        #endregion
    }
}
