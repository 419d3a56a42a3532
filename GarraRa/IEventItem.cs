/*
 * Contract for objects that announce their changes through a plain ItemChanged event.
 */
using System;

namespace GarraRa
	{
	public interface IEventItem
		{
		event EventHandler ItemChanged;
		}
	}
