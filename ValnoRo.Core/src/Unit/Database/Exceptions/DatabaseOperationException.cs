/*
 * Wraps an exception from a database call in one exception type with a fixed message, keeping the
 * original as InnerException.
 */
using System;

namespace ValnoRo.Core.Unit.Database.Exceptions
{
    public class DatabaseOperationException : Exception
    {
        public DatabaseOperationException(Exception innerException) 
            :   base("Database exception level", innerException)
        {
        }
    }
}
