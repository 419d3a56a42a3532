/*
 * Selection contract: read the selected IElement items, select a given set, and an event
 * signalling selection changes.
 */
namespace GarraRa.UI
{
    using System;
    using System.Collections.Generic;
    using GarraRa.Props;

    public interface IElementSelector
    {
        event EventHandler SelectedElementsChanged;

        IEnumerable<IElement> GetSelectedElements();

        void SelectElements(IEnumerable<IElement> elements);
    }
}
