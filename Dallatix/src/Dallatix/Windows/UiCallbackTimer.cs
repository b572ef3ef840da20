using System;
using System.Threading.Tasks;

namespace Dallatix
{
	/// <summary>
	/// Runs an action after a delay through the given invoker (the form's InvokeOnMainThread), so
	/// that what was sent before it, such as the activity indicator, reaches the page first.
	/// </summary>
	internal static class UiCallbackTimer
	{
		public static void DelayExecution(double pSeconds, Action pAction, Action<Action> pInvoker)
		{
			Task.Delay(TimeSpan.FromSeconds(pSeconds)).ContinueWith(t => pInvoker(pAction));
		}
	}
}
