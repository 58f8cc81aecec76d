using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace PritaDex
{
	/// <summary>
	/// Runs work on a worker thread and hands actions back to the main thread, where Unity's API may be
	/// used. The queue is emptied in the Update of a Loom object made on first use, on the main thread,
	/// and kept across scenes.
	/// </summary>
	public class Loom : MonoBehaviour
	{
		private static Loom _current;
		private static readonly List<Action> _queue = new List<Action>();

		public static void RunAsync(Action action)
		{
			if (!_current) {
				GameObject go = new GameObject("Loom");
				DontDestroyOnLoad(go);
				_current = go.AddComponent<Loom>();
			}
			ThreadPool.QueueUserWorkItem(state => action());
		}

		public static void QueueOnMainThread(Action action)
		{
			lock (_queue) {
				_queue.Add(action);
			}
		}

		void Update()
		{
			Action[] actions;
			lock (_queue) {
				actions = _queue.ToArray();
				_queue.Clear();
			}
			foreach (Action action in actions) {
				action();
			}
		}
	}
}
