/*
 * Set when Escape or Return triggered the top dialog's button this frame.
 */
public static class ReturnEscapeEvent
{
    public static bool EscapePressed;
    public static bool OkPressed;
}
