using Common.DataObject;
using Common.Model;
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Media.Imaging;

namespace DataObject
{
    /// <summary>
    /// Class PictureDOType.
    /// </summary>
    public class PictureDOType : BaseDOType
    {

        /// <summary>
        /// Gets or sets the picture identifier.
        /// </summary>
        /// <value>The picture identifier.</value>
        public long PictureID { get; set; }
        /// <summary>
        /// Gets or sets the name of the local computer.
        /// </summary>
        /// <value>The name of the local computer.</value>
        public string LocalComputerName { get; set; }
        /// <summary>
        /// Gets or sets the local path.
        /// </summary>
        /// <value>The local path.</value>
        public string LocalPath { get; set; }
        /// <summary>
        /// Gets or sets the uploaded path.
        /// </summary>
        /// <value>The uploaded path.</value>
        public string UploadedPath { get; set; }
        /// <summary>
        /// Gets or sets the ebay uploaded path.
        /// </summary>
        /// <value>The ebay uploaded path.</value>
        public string eBayUploadedPath { get; set; }
        /// <summary>
        /// Gets or sets the picture source.
        /// </summary>
        /// <value>The picture source.</value>
        public string PictureSource { get; set; }
        /// <summary>
        /// Gets or sets the use by date.
        /// </summary>
        /// <value>The use by date.</value>
        public DateTime? UseByDate { get; set; }
        /// <summary>
        /// Gets or sets the date uploaded.
        /// </summary>
        /// <value>The date uploaded.</value>
        public DateTime? DateUploaded { get; set; }
        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        /// <value>The creation date.</value>
        public DateTime? CreationDate { get; set; }
        /// <summary>
        /// Gets or sets the last modification date.
        /// </summary>
        /// <value>The last modification date.</value>
        public DateTime? LastModificationDate { get; set; }
        /// <summary>
        /// Gets or sets the picture title.
        /// </summary>
        /// <value>The picture title.</value>
        public string PictureTitle { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [re upload needed].
        /// </summary>
        /// <value><c>true</c> if [re upload needed]; otherwise, <c>false</c>.</value>
        public bool ReUploadNeeded { get; set; }
        /// <summary>
        /// Gets or sets Width of the local image.
        /// </summary>
        /// <value>Width of the local image.</value>
        public int LocalImageWidth { get; set; }
        /// <summary>
        /// Gets or sets the height of the local image.
        /// </summary>
        /// <value>The height of the local image.</value>
        public int LocalImageHeight { get; set; }
        /// <summary>
        /// Gets or sets the picture last modified on.
        /// </summary>
        /// <value>The picture last modified on.</value>
        public DateTime? PictureLastModifiedOn { get; set; }

        /// <summary>
        /// Gets or sets the upload time in secs.
        /// </summary>
        /// <value>The upload time in secs.</value>
        public decimal? UploadTimeInSecs { get; set; }

        /// <summary>
        /// Gets or sets the upload error message.
        /// </summary>
        /// <value>The upload error message.</value>
        public string UploadErrorMessage { get; set; }

        /// <summary>
        /// Initializes from data row.
        /// </summary>
        /// <param name="drPicture">The dr picture.</param>
        public void InitializeFromDataRow(DataRow drPicture)
        {
            // "as long?" gives null, and so 0, for DBNull and also for any column type other than
            // Int64, such as Int32.
            this.PictureID = (drPicture["PictureID"] as long?).GetValueOrDefault();
            this.LocalComputerName = drPicture["LocalComputerName"] as string;
            this.LocalPath = drPicture["LocalPath"] as string;
            this.UploadedPath = drPicture["UploadedPath"] as string;
            this.eBayUploadedPath = drPicture["eBayUploadedPath"] as string;
            this.PictureSource = drPicture["PictureSource"] as string;
            // Each nullable column is checked for DBNull first, since
            // Convert.ToDateTime(DBNull.Value) would throw. An unchecked null leaves the earlier
            // value in place instead of clearing it.
            if (drPicture["UseByDate"] != DBNull.Value) this.UseByDate = Convert.ToDateTime(drPicture["UseByDate"]);
            if (drPicture["DateUploaded"] != DBNull.Value) this.DateUploaded = Convert.ToDateTime(drPicture["DateUploaded"]);
            if (drPicture["CreationDate"] != DBNull.Value) this.CreationDate = Convert.ToDateTime(drPicture["CreationDate"]);
            if (drPicture["LastModificationDate"] != DBNull.Value) this.LastModificationDate = Convert.ToDateTime(drPicture["LastModificationDate"]);
            // The column is "Title", not "PictureTitle".
            this.PictureTitle = drPicture["Title"] as string;
            // Missing columns throw ArgumentException from the indexer, so the row must carry
            // every column named here.
            if (drPicture["ReUploadNeeded"] != DBNull.Value) this.ReUploadNeeded = Convert.ToBoolean(drPicture["ReUploadNeeded"]);
            if (drPicture["LocalImageWidth"] != DBNull.Value) this.LocalImageWidth = Convert.ToInt32(drPicture["LocalImageWidth"]);
            if (drPicture["LocalImageHeight"] != DBNull.Value) this.LocalImageHeight = Convert.ToInt32(drPicture["LocalImageHeight"]);
            if (drPicture["PictureLastModifiedOn"] != DBNull.Value) this.PictureLastModifiedOn = Convert.ToDateTime(drPicture["PictureLastModifiedOn"]);
            if (drPicture["UploadTimeInSecs"] != DBNull.Value) this.UploadTimeInSecs = Convert.ToDecimal(drPicture["UploadTimeInSecs"]);
            if (drPicture["UploadErrorMessage"] != DBNull.Value) this.UploadErrorMessage = Convert.ToString(drPicture["UploadErrorMessage"]);
        }

        /// <summary>
        /// Initializes using file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public void InitializeUsingFile(string filename)
        {
            // Records which machine the path belongs to, since LocalPath only means something on
            // that machine.
            this.LocalComputerName = Dns.GetHostName();
            this.LocalPath = filename;
            // Upload paths are cleared and ReUploadNeeded set, so a newly added file always counts
            // as not yet uploaded.
            this.UploadedPath = null;
            this.eBayUploadedPath = null;
            this.ReUploadNeeded = true;
            // CreationDate is always set, even when the file does not exist.
            this.CreationDate = DateTime.UtcNow;
            // A missing file leaves title, size and modified time as they were, with no error.
            if (File.Exists(filename))
            {
                this.PictureTitle = new FileInfo(filename).Name;

                int height, width;
                // The return value is ignored; a file that cannot be decoded gives 0 by 0.
                GetImageDimensions(filename, out height, out width);
                this.LocalImageWidth = width;
                this.LocalImageHeight = height;

                // UTC, to match CreationDate, so the two compare directly.
                this.PictureLastModifiedOn = File.GetLastWriteTimeUtc(filename);
            }
        }

        /// <summary>
        /// Gets the image dimensions.
        /// </summary>
        /// <param name="imagePath">The image path.</param>
        /// <param name="height">The height.</param>
        /// <param name="width">The width.</param>
        /// <returns><c>true</c> if file is valid and loaded, <c>false</c> otherwise.</returns>
        public static bool GetImageDimensions(string imagePath, out int height, out int width)
        {
            // Set before the try so both out values are 0 on any failure.
            height = width = 0;
            try
            {
                // new Uri needs an absolute path or URI; a relative path throws and returns false.
                Uri frameURI = new Uri(imagePath);
                // OnLoad reads the image fully at once, so the file is not held open after the
                // call.
                var bitmapSource = BitmapDecoder.Create(frameURI, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                // Only the first frame is measured; for multi-frame images other frames may
                // differ.
                var bitmapFrame = bitmapSource.Frames[0];

                height = bitmapFrame.PixelHeight;
                width = bitmapFrame.PixelWidth;

                return true;
            }
            catch (Exception)
            {
                // Every exception is turned into false, whether from a bad path, a missing file or
                // an unsupported format.
                return false;
            }
        }
    }
}
