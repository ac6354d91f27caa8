/*
 * Wraps a delegate that receives payloads, plus an optional stop action. Process forwards each
 * payload to the delegate while it is set. Stop runs the stop action and then clears the delegate.
 */
using System;

namespace Org.Mule.Api.Devkit.Callback
{
	[Serializable]
	public class SourceCallback
	{
		private Action<object> OnJavaCallback;

		private Action OnStopAction;

		public SourceCallback (Action<object> onJavaCallback)
		{
			OnJavaCallback = onJavaCallback;
		}

		/// <summary>
		/// Does nothing when the delegate is null, whether it was passed as null or was cleared by
		/// Stop.
		/// </summary>
		public void Process (object payload)
		{
			if (OnJavaCallback != null) {
				OnJavaCallback (payload);
			}
		}

		/// <summary>
		/// Only one stop action is kept, so a second call replaces the first.
		/// </summary>
		public void OnStop (Action onStopAction)
		{
			OnStopAction = onStopAction;
		}

		private void Stop ()
		{
			if (OnStopAction != null) {
				OnStopAction ();
			}
			// The delegate is cleared after the stop action runs, so any later Process call is a
			// no-op.
			OnJavaCallback = null;
		}
	}
}
