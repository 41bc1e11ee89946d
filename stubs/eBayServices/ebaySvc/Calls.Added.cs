// Stand-in for the part of eBay's Trading API proxy (eBaySvc.wsdl) that Calls.cs lacks: the main
// payload of GetMyMessagesResponseType, the messages, with the members of a message that the
// headers and the details carry.
using System;
using System.Xml.Serialization;

namespace eBayAPIManager.ebaySvc
{
    public partial class GetMyMessagesResponseType
    {
        [XmlArrayItem("Message", IsNullable = false)]
        public MyMessagesMessageType[] Messages { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class MyMessagesMessageType
    {
        public string Sender { get; set; }

        public string RecipientUserID { get; set; }

        public string Subject { get; set; }

        public string MessageID { get; set; }

        public string Text { get; set; }

        public DateTime ReceiveDate { get; set; }
        [XmlIgnore] public bool ReceiveDateSpecified { get; set; }

        public string ItemID { get; set; }
    }
}
