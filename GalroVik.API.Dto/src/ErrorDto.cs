/*
 * Error reply carrying a trace id, a numeric status code and message text.
 */
namespace GalroVik.API.Dto
{
    public class ErrorDto
    {
        public string TraceId { get; set; }
        public int StatusCode { get; set; }
        public string Message { get; set; }
    }
}
