/*
 * Stages of a board from its opening show to the end of the level.
 */
public enum BoardStatus
{
    bsShowing,
    bsPlaying,
    bsCompletedWaitFinish,
    bsCompleted,
    bsNotCompleted
}
