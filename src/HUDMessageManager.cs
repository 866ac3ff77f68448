/*
 * Global first-in, first-out queue of HUD message strings; QueueMessage appends to the end.
 */
using System.Collections.Generic;

public static class HUDMessageManager
{
    public static readonly Queue<string> messages = new Queue<string>();

    public static void QueueMessage(string message)
    {
        messages.Enqueue(message);
    }
}
