using System.Windows.Media;

namespace ab {
	/// <summary>
	/// Tooltip information for ribbon item.
	/// </summary>
	internal partial class RibbonTooltipData
	{
		private string m_content;
        /// <summary>
        /// Extended content
        /// </summary>
		private string m_ExpendedContent;
        /// <summary>
        /// Extended image
        /// </summary>
        private System.Windows.Media.ImageSource m_expendedImage;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="content">The tooltip content.</param>
        /// <param name="expendedConent">The extended content for extension tooltip.</param>
		/// <param name="image">The image in the extended tooltip.</param>
		public RibbonTooltipData(string content, string expendedConent, System.Windows.Media.ImageSource image)
		{
            m_content = content;
            m_ExpendedContent = expendedConent;
            m_expendedImage = image;
		}
        /// <summary>
        /// The content of tooltip.
        /// </summary>
		public string Content
		{
            get
            {
                return m_content;
            }
			set
			{
                m_content = value;
			}
		}
        /// <summary>
        /// The extended content for extension tooltip.
        /// </summary>
        public string ExpendedContent
        {
            get
            {
                return m_ExpendedContent;
            }
            set
            {
                m_ExpendedContent = value;
            }
        }
        /// <summary>
        /// The extended image for extension tooltip.
        /// </summary>
        public ImageSource ExpendedImage
        {
            get
            {
                return m_expendedImage;
            }
            set
            {
                m_expendedImage = value;
            }
        }
	}
}
