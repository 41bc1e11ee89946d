using System;

namespace Common
{
    /// <summary>
    /// Checks that stop a job when what it relies on does not hold.
    /// </summary>
    public static class Ensure
    {
        /// <summary>
        /// Throws InvalidOperationException with the message when the condition is false.
        /// </summary>
        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
            {
                throw new InvalidOperationException(message);
            }
        }
    }
}
