/*
 * Declares two event delegate types with the same signature: a sender and StatusUpdateEventArgs.
 */
namespace Galvirel.Applications
{
    public delegate void LoadStatusUpdateEventHandler(object sender, Galvirel.Applications.StatusUpdateEventArgs e);
    public delegate void TempStatusTextEventHandler(object sender, Galvirel.Applications.StatusUpdateEventArgs e);
}
