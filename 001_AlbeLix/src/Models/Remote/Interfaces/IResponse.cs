/*
 * Contract for a response that carries a customer-facing message and a separate general message.
 */
namespace AlbeLix.Models.Remote.Interfaces {
    public interface IResponse {
        string CustomerMessage { get; }
        string Message { get; }
    }
}
