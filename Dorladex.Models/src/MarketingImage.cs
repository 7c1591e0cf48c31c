/*
 * Holds an image as a URL plus optional raw bytes, and raises a change notification only when a
 * value really differs. Data compares array contents rather than references. Merge copies both
 * values from another image inside a change tracker and reports whether anything changed. Clone
 * fills a blank instance through Merge, then swaps the shared array reference for the result of
 * ArrayUtility.ClonePrimitive.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    public class MarketingImage : Model, IMergeable<MarketingImage>, ICloneable<MarketingImage>
    {
        #region Fields

        private string url;
        private byte[] data;

        #endregion

        #region Constructors

        public MarketingImage()
        {
        }

        #endregion

        #region Public Properties

        public byte[] Data
        {
            get { return data; }
            set
            {
                // Arrays are compared by content, so assigning a different array with the same
                // bytes leaves the field unchanged and raises no notification.
                if (!AreEqual(data, value))
                {
                    data = value;
                    OnPropertyChanged("Data");
                }
            }
        }

        public string Url
        {
            get { return url; }
            set
            {
                if (url != value)
                {
                    url = value;
                    OnPropertyChanged("Url");
                }
            }
        }

        #endregion

        #region Public Methods

        public MarketingImage Clone()
        {
            var clone = new MarketingImage();
            clone.Merge(this);
            // Merge left clone.data pointing at the source's array. This line writes the field
            // directly, bypassing the Data setter, so no change notification is raised for the
            // swap.
            clone.data = ArrayUtility.ClonePrimitive(clone.data);
            return clone;
        }

        #endregion

        #region IMergeable<MarketingImage> Members

        public bool Merge(MarketingImage image)
        {
            // The result is read from the tracker's ChangeCount after both setters run. The image
            // argument must not be null.
            using (var tracker = GetTracker())
            {
                Data = image.Data;
                Url = image.Url;

                return tracker.ChangeCount > 0;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Two arrays are equal when they are the same reference (both null included) or have equal
        /// length and equal bytes at every index. For example, {1,2} and {1,2} are equal, while
        /// {1,2} and {1,3} differ at index 1.
        /// </summary>
        private static bool AreEqual(byte[] image1, byte[] image2)
        {
            if (image1 == image2) return true;
            if (image1 == null) return false;
            if (image2 == null) return false;
            if (image1.Length != image2.Length) return false;

            for (int i = 0, l = image1.Length; i < l; i++)
            {
                if (image1[i] != image2[i]) return false;
            }

            return true;
        }

        #endregion
    }
}
