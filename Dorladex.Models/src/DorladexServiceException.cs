/*
 * Exception that carries a service error code alongside its message; the ServiceError constructor
 * forwards that error's Code and Message.
 */
using System;
namespace Dorladex.Models
{	
	public class DorladexServiceException : Exception
	{
		private readonly string code;

        public DorladexServiceException(ServiceError error) :
            this(error.Code, error.Message)
        {
        }

        public DorladexServiceException(string code, string message) : base(message)
        {
            this.code = code;
        }
		
		public string Code
		{ 
			get { return code; } 
		}
	}
}
