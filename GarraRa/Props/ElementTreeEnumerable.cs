/*
 * Lazily yields an element and all of its descendants in depth-first pre-order, without recursion.
 * A stack holds one child enumerator for each level being walked. After an element is yielded, the
 * walk goes down to its first child. If there is none, it advances the nearest ancestor enumerator
 * that has more children and pops the exhausted ones. A null source yields nothing.
 */
using System.Collections;
using System.Collections.Generic;

namespace GarraRa.Props
{
    public class ElementTreeEnumerable : IEnumerable<IElement>
    {
        IElement m_source;

        public ElementTreeEnumerable(IElement source)
        {
            m_source = source;
        }

        #region IEnumerable<IElement> Members

        public IEnumerator<IElement> GetEnumerator()
        {
            Stack<IEnumerator<IElement>> stack = new Stack<IEnumerator<IElement>>();

            IElement e = m_source;
            while (e != null)
            {
                yield return e;

                IEnumerator<IElement> ie = e.Properties.Children.GetEnumerator();
                if (ie.MoveNext())
                {
                    stack.Push(ie);
                    e = ie.Current;
                }
                else
                {
                    // Example: root R with children A (which has child B) and C yields R, A, B, C.
                    // After B, A's enumerator is exhausted and popped, and R's enumerator then
                    // gives C.
                    while (true)
                    {
                        if (stack.Count == 0)
                            yield break;

                        ie = stack.Peek();

                        if (ie.MoveNext())
                        {
                            e = ie.Current;
                            break;
                        }

                        stack.Pop();
                    }
                }
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
