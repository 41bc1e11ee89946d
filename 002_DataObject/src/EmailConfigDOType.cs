namespace DataObject
{
    /// <summary>
    /// Class EmailConfigDOType.
    /// </summary>
    public class EmailConfigDOType
    {
        /// <summary>
        /// The SMTP server name
        /// </summary>
        private string smtpServerName;
        /// <summary>
        /// The SMTP server port
        /// </summary>
        private string smtpServerPort;
        /// <summary>
        /// The SMTP user name
        /// </summary>
        private string smtpUserName;
        /// <summary>
        /// The SMTP password
        /// </summary>
        private string smtpPassword;
        /// <summary>
        /// The use SSL
        /// </summary>
        private bool useSSL;
        /// <summary>
        /// The SMTP from
        /// </summary>
        private string smtpFrom;

        /// <summary>
        /// Gets or sets the name of the server.
        /// </summary>
        /// <value>The name of the server.</value>
        public string ServerName
        {
            // Plain get/set with no change notice, so a bound screen only sees a new value if it
            // reads the property again.
            get { return this.smtpServerName; }
            set { this.smtpServerName = value; }
        }

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        /// <value>The port.</value>
        public string Port
        {
            // Port is held as text; nothing here checks that it is a number or within range, so
            // the code that sends mail has to parse it.
            get { return this.smtpServerPort; }
            set { this.smtpServerPort = value; }
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName
        {
            get { return this.smtpUserName; }
            set { this.smtpUserName = value; }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password
        {
            // The password is stored and returned as given, with no encoding done in this class.
            get { return this.smtpPassword; }
            set { this.smtpPassword = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use SSL].
        /// </summary>
        /// <value><c>true</c> if [use SSL]; otherwise, <c>false</c>.</value>
        public bool UseSSL
        {
            // Defaults to false, so a new instance sends without SSL unless this is set.
            get { return this.useSSL; }
            set { this.useSSL = value; }
        }

        /// <summary>
        /// Gets or sets from.
        /// </summary>
        /// <value>From.</value>
        public string From
        {
            // No check is done here; null or an empty string is passed on as it stands.
            get { return this.smtpFrom; }
            set { this.smtpFrom = value; }
        }
    }
}
