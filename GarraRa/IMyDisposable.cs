/*
 * Extends IDisposable with a BeforeDispose event alongside the usual Dispose method.
 */
using System;

namespace GarraRa
	{
	public interface IMyDisposable : IDisposable
		{
		event EventHandler BeforeDispose;
		}
	}
