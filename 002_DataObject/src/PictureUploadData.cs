using System;

namespace DataObject
{
    /// <summary>
    /// Represents a row in the "PictureUploadTable" 
    /// </summary>
    public class PictureUploadData
    {
        // ********************************************
        //
        // Pls dont add notifying property here. Once the
        // program is shipped, we cannot go back here
        //
        // ********************************************

        public long PictureID { get; set; }

        /// <summary>
        /// These are plain auto-properties. Setting them raises no change notification, unlike the
        /// BaseDOType classes.
        /// </summary>
        public string LocalPath { get; set; }

        public string UploadedPath { get; set; }

        public string PictureSource { get; set; }

        /// <summary>
        /// All of the dates and the upload time stay null until the matching event has occurred.
        /// </summary>
        public DateTime? UseByDate { get; set; }

        public DateTime? DateUploaded { get; set; }

        public DateTime? PictureLastModifiedOn { get; set; }

        public decimal? UploadTimeInSecs { get; set; }

        public string UploadErrorMessage { get; set; }
    }
}
