using System.Collections.Generic;

namespace GarraRa.Props
{
    /// <summary>
    /// Weitere Hilfsmethoden für den Umgeng mit dem ChangeSupervisor
    /// </summary>
    public class ChangeSupervisorTools
    {
        /// <summary>
        /// Asks the first element whose Properties have a change supervisor to begin a change for
        /// the whole set, with the given undo text.
        /// </summary>
        public static IChangeInfo BeforeSetValue(IEnumerable<IElement> elements, string undoText)
        {
            IChangeSupervisor cs;
            foreach (IElement element in elements) {
                cs = element.Properties.ChangeSupervisor;
                if (cs != null) {
                    // Later supervisors are never asked; if no element has one, the method returns
                    // null.
                    return cs.RequestChangeBegin(elements, undoText);
                }
            }
            return null;
        }
    }
}
