// Stand-in for the Unity engine's coroutine types: Coroutine and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Coroutine {
		internal readonly MonoBehaviour owner;
		internal readonly string method;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		double until;
		Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string method) { this.owner = owner; this.method = method; stack.Push(root); }

		// Runs to the next yield that waits: null (or any other value) waits a frame, WaitForSeconds by game time,
		// a Coroutine until it ends; a nested IEnumerator runs inside this one.
		internal void Resume() {
			while (!done && stack.Count > 0) {
				if (Time.timeAsDouble < until || (waitFor != null && !waitFor.done)) return;
				until = 0;
				waitFor = null;
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); } catch (Exception x) { Debug.LogException(x); done = true; return; }
				if (!more) { stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				if (y is Coroutine c) { waitFor = c; continue; }
				if (y is WaitForSeconds w) until = Time.timeAsDouble + w.seconds;
				return;
			}
			done = true;
		}
	}

	public sealed class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}
}
