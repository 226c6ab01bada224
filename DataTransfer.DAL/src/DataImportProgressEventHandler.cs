/*
 * Declares the handler signature used for per-row import progress events.
 */
namespace DataTransfer.DAL
{
    public delegate void DataImportEventHandler(object sender, DataImportProgressEventArgs dipEventArts);
}
