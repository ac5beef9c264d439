/*
 * Collects callbacks from any thread into one delegate and runs them on Unity's main thread each
 * Update.
 */
using System;
using UnityEngine;

	public class InvokePump : MonoBehaviour
	{
		private static InvokePump _instance;

		public static InvokePump Instance => _instance;

		private System.Action _callbacks;
		private object _lock = new object();

		void Awake()
		{
			_instance = this;
		}
		
		public void Invoke(Action callback)
		{
			lock (_lock)
			{
				_callbacks += callback;
			}
		}

		// runs the queued callbacks on the main thread, once each
		void Update()
		{
			System.Action callbacks;
			lock (_lock)
			{
				// Taking and clearing under the lock lets callbacks run unlocked and queue more
				// for next frame.
				callbacks = _callbacks;
				_callbacks = null;
			}
			callbacks?.Invoke();
		}
	}
