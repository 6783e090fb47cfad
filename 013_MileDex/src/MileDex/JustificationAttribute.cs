using System;

namespace MileDex
{
    /// <summary>
    /// Why a member exists although nothing in the code seems to need it.
    /// </summary>
    public enum Reason
    {
        /// <summary>
        /// A serializer needs it.
        /// </summary>
        Serialization
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class JustificationAttribute : Attribute
    {
        public JustificationAttribute(Reason reason)
        {
            Reason = reason;
        }

        public Reason Reason { get; }
    }
}
