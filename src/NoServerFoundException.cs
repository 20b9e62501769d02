/*
 * Exception type with the usual constructors: none, a message, a message with an inner exception,
 * and serialization data.
 */
using System.Runtime.Serialization;
using System;

public class NoServerFoundException : Exception {

	public NoServerFoundException() : base() {
		
	}
	
	public NoServerFoundException(string message) : base(message) {

	}
	public NoServerFoundException(string message, System.Exception inner) : base (message, inner) {
		
	}
	protected NoServerFoundException(SerializationInfo info, StreamingContext context) {
		
	}
}
