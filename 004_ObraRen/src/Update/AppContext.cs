/*
 * A process-wide, settable MAC string; nothing here assigns it.
 */
namespace Update
{
    public static class AppContext
    {
        public static string Mac { get; set; }
    }
}
