// Stand-in for the native dialog plugin: prints the dialog with its labels and keeps its callback until
// the player answers it.
using System;

public class DialogManager
{
	public static readonly DialogManager Instance = new DialogManager();
	string decideLabel = "Yes";
	string cancelLabel = "No";
	Action<bool> pending;

	public void SetLabel(string decide, string cancel, string close)
	{
		decideLabel = decide;
		cancelLabel = cancel;
	}

	public void ShowSelectDialog(string title, string message, Action<bool> callback)
	{
		pending = callback;
		Console.WriteLine("[dialog] " + title + ": " + message + " [" + decideLabel + "] [" + cancelLabel + "]");
	}

	/// <summary>
	/// A press on the open dialog's decide (true) or cancel (false) button.
	/// </summary>
	public void Answer(bool decide)
	{
		Action<bool> callback = pending;
		pending = null;
		callback?.Invoke(decide);
	}
}
