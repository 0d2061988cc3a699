using System;

namespace SolmeLix.Utils
{
    /// <summary>
    /// Verifies the integrity of the parameters passed into a method.
    /// </summary>
    internal static class RequireThat
    {
        /// <summary>
        /// Verifies that the value is not null.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="value">The value to check.</param>
        /// <param name="parameterName">The name to display if the check fails.</param>
        /// <exception cref="ArgumentNullException">When the given value is null.</exception>
        public static void IsNotNull<T>(T value, string parameterName) where T : class
        {
            // Limited to reference types by the class constraint; parameterName becomes the
            // exception's ParamName.
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }
    }
}
