/*
 * Wraps a one-argument Action as an ICallable, coercing the first argument to T and returning
 * null.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;

public class CallableAction<T> : ICallable
{
	private readonly Action<T> action;

	public CallableAction(Action<T> action)
	{
		this.action = action;
	}

	public object Call(object[] args)
	{
		this.action((T)RuntimeServices.Coerce(args[0], typeof(T)));
		return null;
	}
}
