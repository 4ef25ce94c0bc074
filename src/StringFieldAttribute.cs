using System;

namespace Core
{
    /// <summary>
    /// Additional attribute for <see cref="String"/> field that defines DB column type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class StringFieldAttribute : Attribute
    {
        /// <summary>
        /// True - database column type is TEXT, False - database column type is VARCHAR.
        /// </summary>
        public bool IsText { get; set; }
        /// <summary>
        /// Length of VARCHAR column.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Creates new instance of <see cref="StringFieldAttribute"/>.
        /// </summary>
        /// <param name="value">True - database column type is TEXT, False - database column type is VARCHAR.</param>
        public StringFieldAttribute(bool value)
        {
            // A VARCHAR length of 255 is kept even when IsText is true, so Length is meaningful
            // only when IsText is false.
            IsText = value;
            Length = 255;
        }
        /// <summary>
        /// Creates new instance of <see cref="StringFieldAttribute"/>.
        /// </summary>
        /// <param name="length">Length of VARCHAR column.</param>
        public StringFieldAttribute(int length)
        {
            // Choosing a length always implies a VARCHAR column.
            IsText = false;
            Length = length;
        }
    }
}
