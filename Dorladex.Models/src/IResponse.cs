/*
 * Shape shared by service responses: an error plus log text, a log name and a trace id.
 */
namespace Dorladex.Models
{
    public interface IResponse
    {
        ServiceError Error { get; set; }
        string ServiceLogs { get; set; }
        string ServiceLogsName { get; set; }

        string ServiceTraceId { get; set; }
    }
}
