using System;

namespace Norvator.Common.Data
{
    /// <summary>
    /// Attribute class for elements that need to be extrapolcated
    /// </summary>
    public class ExtrapolateAttribute : Attribute
    {
        /// <summary>
        /// Gets the extrapolation rate
        /// </summary>
        public DataTypes Rate { get; private set; }

        /// <summary>
        /// Fully parameterized constructor.
        /// </summary>
        /// <param name="rate">Initializer for the Rate property.</param>
        public ExtrapolateAttribute(DataTypes rate)
        {
            this.Rate = rate;
        }
    }
}
