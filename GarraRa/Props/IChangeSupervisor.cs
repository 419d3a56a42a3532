/*
 * Declares requesting a described change over elements and rejecting the change permit.
 */
namespace GarraRa.Props
{
    using System.Collections.Generic;

    public interface IChangeSupervisor

    {
        IChangeInfo RequestChangeBegin(IEnumerable<IElement> elements, string changeText);

        void RejectChangePermit();
    }
}
