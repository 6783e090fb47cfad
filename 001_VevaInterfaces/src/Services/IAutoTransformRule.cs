namespace VevaInterfaces.Services
{
    using System;

    /// <summary>
    /// Represents a rule for automatic transformation between tuples of types.
    /// </summary>
    public interface IAutoTransformRule
    {
        Type SrcType { get; }

        /// <summary>
        /// Transform and TransformBack are meant to be inverses of each other.
        /// </summary>
        object Transform(object value);

        object TransformBack(object value);
    }
}
