/*
 * Defines an exception that carries only a message, passed unchanged to Exception.
 */
using System;

public class PushwooshException : Exception {
	
	public PushwooshException(string message) : base(message) {
	}
}
