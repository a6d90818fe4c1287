/*
 * Three result values, with Success at 0, followed by NotAvailable and Error.
 */
namespace SWorker
{
    public enum SocialWorkerResult
    {
        Success,
        NotAvailable,
        Error
    }
}
