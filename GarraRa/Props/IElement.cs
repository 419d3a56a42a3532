/*
 * An element is comparable, disposable, and exposes its information through Properties.
 */
namespace GarraRa.Props
{
    using System;

    public interface IElement : IComparable, IDisposable
    {
        ElementInfo Properties { get; }
    }
}
