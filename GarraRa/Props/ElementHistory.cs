/*
 * Keeps a bounded back and forward history of elements. AddCurrent appends to the back list and
 * empties the forward stack. GoBack moves the current element onto the forward stack, and GoNext
 * moves it back. Each element in either collection is subscribed to its Properties.BeforeDispose
 * event with that collection's handler, which removes the element when it is disposed; every move
 * unsubscribes before resubscribing. All state is guarded by SyncRoot.
 */
using System;
using System.Collections.Generic;
using GarraRa.Media;

namespace GarraRa.Props {

	public class ElementHistory : MyDisposable {

		private int m_maxHistoryLength;

		/// <summary>
		/// Default capacity of 10 entries in the back list.
		/// </summary>
		public ElementHistory() : this(10) {
		}

		/// <summary>
		/// Visited elements, oldest first; the last node is the current element.
		/// </summary>
		private LinkedList<IElement> m_previous = new LinkedList<IElement>();

		/// <summary>
		/// Elements stepped back over; the top is the one GoNext returns.
		/// </summary>
		private Stack<IElement> m_next = new Stack<IElement>();

		private object m_syncRoot = new object();

		public ElementHistory(int maxHistoryLength) {
			m_maxHistoryLength = maxHistoryLength;
			m_previousElementDisposing = new EventHandler(PreviousElementDisposing);
			m_nextElementDisposing = new EventHandler(NextElementDisposing);
		}

		protected override void Dispose(bool disposing) {
			lock(SyncRoot) {
				Clear();
			}
		}

		/// <summary>
		/// Gets lock type for synchronizing access.
		/// </summary>
		/// <value>The type of the lock.</value>
		public object SyncRoot {
			get {
				return m_syncRoot;
			}
		}

		public bool HasPrevious {
			get {
				bool result;
				lock(SyncRoot) {
					// More than one entry is needed because the last one is the current element,
					// not a back target.
					result = m_previous.Count > 1;
				}
				return result;
			}
		}

		public bool HasNext {
			get {
				bool result;
				lock(SyncRoot) {
					result = m_next.Count > 0;
				}
				return result;
			}
		}

		public void Clear() {
			lock(SyncRoot) {
				IElement element;
				while(m_previous.Count > 0) {
					element = m_previous.Last.Value;
					m_previous.RemoveLast();
					UnregisterPreviousElement(element);
				}

				ClearNext();
			}
		}

		private void ClearNext() {
			lock(SyncRoot) {
				while(m_next.Count > 0) {
					UnregisterNextElement(m_next.Pop());
				}
			}
		}

		public IElement GoBack() {
			lock(SyncRoot) {
				if(m_previous.Count <= 1) {
					return null;
				}

				// With back list A,B,C, C moves to the forward stack, and B is returned and stays
				// current.
				var current = m_previous.Last.Value;
				UnregisterPreviousElement(current);
				m_previous.RemoveLast();

				RegisterNextElement(current);
				m_next.Push(current);

				var prev = m_previous.Last.Value;
				return prev;
			}
		}

		public IElement GoNext() {
			lock(SyncRoot) {
				if(m_next.Count == 0) {
					return null;
				}

				// Continuing that case, C returns to the end of the back list and becomes current
				// again.
				var nextFst = m_next.Pop();
				UnregisterNextElement(nextFst);

				RegisterPreviousElement(nextFst);
				m_previous.AddLast(nextFst);

				return nextFst;
			}
		}

		public void AddCurrent(IElement element) {
			lock(SyncRoot) {
				if(element == null) {
					return;
				}

				// Re-adding the current element is ignored, which also keeps the forward stack.
				if(m_previous.Count > 0 && ReferenceEquals(m_previous.Last.Value, element)) {
					return;
				}

				ClearNext();

				RegisterPreviousElement(element);
				m_previous.AddLast(element);

				// Trims the oldest entries first, unsubscribing each; with the default capacity,
				// an 11th element drops the first.
				while(m_previous.Count > m_maxHistoryLength) {
					UnregisterPreviousElement(m_previous.First.Value);
					m_previous.RemoveFirst();
				}
			}
		}

		#region Element disposition management

		private EventHandler m_previousElementDisposing;

		private EventHandler m_nextElementDisposing;

		private void RegisterPreviousElement(IElement element) {
			element.Properties.BeforeDispose += m_previousElementDisposing;
		}
		private void UnregisterPreviousElement(IElement element) {
			element.Properties.BeforeDispose -= m_previousElementDisposing;
		}

		private void RegisterNextElement(IElement element) {
			element.Properties.BeforeDispose += m_nextElementDisposing;
		}
		private void UnregisterNextElement(IElement element) {
			element.Properties.BeforeDispose -= m_nextElementDisposing;
		}

		private void PreviousElementDisposing(object sender, EventArgs e) {
			lock(SyncRoot) {
				// The sender is the element's ElementInfo, whose Owner is the element. Every
				// occurrence is removed because AddCurrent only blocks consecutive repeats, so
				// A,B,A is possible, and each occurrence holds its own subscription.
				var disposingElement = ((ElementInfo)sender).Owner;
				var node = m_previous.First;
				LinkedListNode<IElement> nextNode;
				while(node != null) {
					nextNode = node;
					// Advanced before Remove, which detaches the node from the list.
					node = node.Next;

					if(ReferenceEquals(nextNode.Value, disposingElement)) {
						UnregisterPreviousElement(disposingElement);
						m_previous.Remove(nextNode);
					}
				} //while
			} //lock
		}

		private void NextElementDisposing(object sender, EventArgs e) {
			lock(SyncRoot) {
				var disposingElement = ((ElementInfo)sender).Owner;
				// ToArray lists the top first, so reversing and pushing back rebuilds the stack in
				// its old order, minus the disposing element.
				var elements = m_next.ToArray();
				Array.Reverse(elements);
				m_next.Clear();

				foreach(var element in elements) {
					if(!ReferenceEquals(element, disposingElement)) {
						m_next.Push(element);
					} else {
						UnregisterNextElement(disposingElement);
					}
				}
			}
		}

		#endregion

	} //ElementHistory

} //GarraRa.Props
