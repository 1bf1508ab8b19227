/*
 * Defines three status values, IDLE, PROCESS and ABORT, with no behaviour attached.
 */
namespace Athena2
{
    public enum ProcessStatus
    {
        IDLE,
        PROCESS,
        ABORT
    }
}
