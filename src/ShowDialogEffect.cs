/*
 * How a dialog appears and leaves.
 */
public enum ShowDialogEffect
{
    Fade,
    CanvasGroup,
    Move
}
