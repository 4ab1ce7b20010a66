/*
 * Holds a notification's title id, message id and action code, set by the constructor and
 * replaceable through setters.
 */
namespace dravafen.hand.ui.win;

public class Notification
{
    public enum ACTION_CODE
    {
        NONE,
        CLOSE
    }

    private string titleId;
    private string messageId;
    /// <summary>
    /// Plain int, not ACTION_CODE, so any value is accepted; NONE is 0 and CLOSE is 1.
    /// </summary>
    private int actionCode;

    public string TitleId
    {
        get { return titleId; }
        set { titleId = value; }
    }

    public string MessageId
    {
        get { return messageId; }
        set { messageId = value; }
    }

    public int ActionCode
    {
        get { return actionCode; }
        set { actionCode = value; }
    }

    public Notification(string title, string message, int action)
    {
        TitleId = title;
        MessageId = message;
        ActionCode = action;
    }
    
}
