// Stand-in for the native dialog plug-in: holds the open OS dialog until the host presses one of its buttons.
using System;

public class DialogManager
{
    private static DialogManager _instance;

    public static DialogManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DialogManager();
            }
            return _instance;
        }
    }

    private string _decideLabel = string.Empty;
    private string _cancelLabel = string.Empty;
    private string _closeLabel = string.Empty;
    private bool[] _answers;
    private Action<bool> _callback;

    // Title, message and button labels of the open dialog.
    public string Title;
    public string Message;
    public string[] Buttons = new string[0];
    public bool IsOpen;

    public void SetLabel(string decide, string cancel, string close)
    {
        _decideLabel = decide;
        _cancelLabel = cancel;
        _closeLabel = close;
    }

    // Shows the decide and cancel buttons; answers true for decide, false for cancel.
    public void ShowSelectDialog(string title, string message, Action<bool> callback)
    {
        Open(title, message, new string[] { _decideLabel, _cancelLabel }, new bool[] { true, false }, callback);
    }

    // Shows the close button; answers true when closed.
    public void ShowSubmitDialog(string title, string message, Action<bool> callback)
    {
        Open(title, message, new string[] { _closeLabel }, new bool[] { true }, callback);
    }

    // Closes the open dialog with the button that has this label and calls its callback.
    public bool Press(string label)
    {
        if (!IsOpen)
        {
            return false;
        }
        int index = Array.IndexOf(Buttons, label);
        if (index < 0)
        {
            return false;
        }

        bool answer = _answers[index];
        Action<bool> callback = _callback;
        IsOpen = false;
        Title = null;
        Message = null;
        Buttons = new string[0];
        _answers = null;
        _callback = null;

        if (callback != null)
        {
            callback(answer);
        }
        return true;
    }

    private void Open(string title, string message, string[] buttons, bool[] answers, Action<bool> callback)
    {
        Title = title;
        Message = message;
        Buttons = buttons;
        _answers = answers;
        _callback = callback;
        IsOpen = true;

        string line = "dialog: " + title + " | " + message;
        foreach (string button in buttons)
        {
            line += " [" + button + "]";
        }
        UnityEngine.Host.Report(line);
    }
}
