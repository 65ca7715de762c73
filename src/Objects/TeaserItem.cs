using System;

namespace SyriRen.Objects
{
    /// <summary>
    /// A Teaser Item
    /// </summary>
    /// <remarks></remarks>
    [Serializable()]
    public class TeaserItem
    {
        /// <summary>
        /// Gets / Sets the title of the teaser
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        /// <summary>
        /// Every text field starts as an empty string, so an unset property reads as "" rather than
        /// null. The setters do no checks, so an assigned null is kept.
        /// </summary>
        private string title = "";

        /// <summary>
        /// Gets / Sets the description
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        private string description = "";

        /// <summary>
        /// Gets / Sets a description of the price
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public string PriceDescription
        {
            get { return priceDescription; }
            set { priceDescription = value; }
        }
        private string priceDescription = "";

        /// <summary>
        /// Gets the description without any html tags
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public string DescriptionCleaned
        {
            // Worked out from the current description on every read and never stored, so it always
            // follows later changes to Description.
            get { return LORLAZO_NewLibrary.Common.DirsTools.StringFunctions.CleanContent(description, true); }
        }

        /// <summary>
        /// Gets / Sets the picture url
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public string Picture
        {
            get { return picture; }
            set { picture = value; }
        }
        private string picture = "";

        /// <summary>
        /// Gets / Sets the target url
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        private string url = "";

        /// <summary>
        /// Gets / Sets the target of the teaser (_blank by default)
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public string Target
        {
            get { return target; }
            set { target = value; }
        }

        /// <summary>
        /// By default the teaser link opens in a new browsing context. Set Target to change this.
        /// </summary>
        private string target = "_blank";
    }
}
