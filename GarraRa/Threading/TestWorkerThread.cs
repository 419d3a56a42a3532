/*
 * Simulates work lasting about the given seconds in 100 ms steps, stopping early when Canceled and
 * reporting progress from 0 to 1.
 */
using System;
using System.Threading;

namespace GarraRa.Threading {
	public class TestWorkerThread : WorkerThread {

		private int m_loopCount;

		public TestWorkerThread(float seconds) {
			m_loopCount = (int)Math.Round(seconds * 10);
		}

		protected override void Run() {
			for(int i = 0; i < m_loopCount; i++) {
				if(Canceled) {
					return;
				}

				DoSomething();

				// With a single step, progress is set to 1 directly, avoiding division by zero.
				CurrentProgress = m_loopCount > 1 ? (float)i / (m_loopCount - 1) : 1;
			}
		}

		protected virtual void DoSomething() {
			Thread.Sleep(100);
		}

	} //TestWorkerThread

} //GarraRa.Threading
